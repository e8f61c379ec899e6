/*
 * One letter of a placed word or a filler cell, with its cell, its place in the word and the
 * word's id.
 */
using UnityEngine;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SpLetterEntity
    {
        public int orderIndex;
        public char letter;
        public int wordId;
        public int rowIndex;
        public int colIndex;
    }
}
