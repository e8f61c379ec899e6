/*
 * Builds a pool of candidate words that fit the grid and are not yet placed, and hands them out at
 * random without repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SpSearchSession
    {
        public List<SPWordText> sourceWords;
        public SpSearchSession(List<SPWordText> _sourceWords, List<SPWordEntity> excludeList)
        {
            // On a 7 by 7 grid the strict row test limits words to at most 6 letters, so a
            // 7-letter word is left out.
            var excludeIds = excludeList.Select(x => x.wordText.orderIndex).ToList();
            sourceWords = _sourceWords.Where(
                x => x.text.Length <= SearchPuzzleDm.colNum && x.text.Length < SearchPuzzleDm.rowNum && !excludeIds.Contains(x.orderIndex)).ToList();
        }

        public SPWordText PickRandom()
        {
            var c1 = sourceWords.Count;
            var rnd = Random.Range(0, c1);
            var res = sourceWords[rnd];
            // Removing the pick stops later calls on this session from returning it again.
            sourceWords.RemoveAt(rnd);
            return res;
        }
    }
}
