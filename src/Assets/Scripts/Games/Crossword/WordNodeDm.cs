/*
 * Holds a crossword entry's word, its info text and its difficulty. ToString prints the word and
 * the difficulty joined by " - ".
 */
using UnityEngine;

namespace Assets.Scripts.Games.Crossword
{
    public class WordNodeDm
    {
        public string info;
        public string word;
        public WordDifficulty diff;

        public WordNodeDm(string word, string info, WordDifficulty diff)
        {
            this.info = info;
            this.word = word;
            this.diff = diff;
        }

        public override string ToString()
        {
            return word + " - " + diff.ToString();
        }
    }
}
