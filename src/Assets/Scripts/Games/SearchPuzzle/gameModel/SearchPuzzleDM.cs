/*
 * Holds the puzzle's word list and builds a grid from it. InitDm publishes this object through the
 * static instance that word entities use to reach gridDm, so it has to run before GenerateGrid.
 * GenerateGrid replaces the grid through Reset, then repeatedly draws a random unplaced word and
 * asks the grid to place it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SearchPuzzleDm
    {
        /// <summary>
        /// Grid size shared by the model, the word filter and the view; 7 by 7 gives 49 cells.
        /// </summary>
        public static int rowNum = 7;

        public static int colNum = 7;
        public List<SPWordText> words;
        public List<SPWordText> selectedWords;
        public SpSearchSession spSession;
        public SearchPuzzleGridDm gridDm;
        public static SearchPuzzleDm instance;
        public SearchPuzzleDm()
        {
            words = new List<SPWordText>();
        }

        public void InitDm()
        {
            instance = this;
        }

        public void Reset()
        {
            selectedWords = new List<SPWordText>();
            gridDm = new SearchPuzzleGridDm();
        }
        public void GenerateGrid()
        {
            Reset();
            
            SPWordEntity res = null;
            var failed = 0;
            // Each of the 100 rounds keeps placing words while the last attempt returned an
            // entity; the first null from TryPush ends the round and the next round starts trying
            // again.
            for (var iteratee = 0; iteratee < 100; iteratee++)
            {
                res = PushRandomWord();
                while (res != null)
                {
                    res = PushRandomWord();
                    Debug.Log("iteratee " + iteratee);
                    failed++;
                }
            }

            Debug.Log("entityler generate edildi");

            return;
        }

        public SPWordEntity PushRandomWord()
        {
            // A fresh session on every call excludes the words already in entityList, so a placed
            // word is not drawn again.
            spSession = new SpSearchSession(words, gridDm.entityList);
            var word = PickUniqRandom();
            return gridDm.TryPush(word);
        }


        /// <summary>
        ///sessiondan bi word seçen method
        /// </summary>
        /// <returns></returns>
        SPWordText PickUniqRandom()
        {
            return spSession.PickRandom();
        }
    }

}
