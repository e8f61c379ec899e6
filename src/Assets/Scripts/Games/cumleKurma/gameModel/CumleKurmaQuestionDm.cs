/*
 * Holds one question and turns its text into word pieces and display strings. Single spaces
 * separate pieces, and '_' or '#' inside a piece become spaces.
 */
using Assets.Scripts.Common.Extensions;
using Common.Extensions;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Games.cumleKurma.gameModel
{
    [Serializable]
    public class CumleKurmaQuestionDm
    {
        public string questionText;

        public string description;

        public string owner;

        public string catName { get; set; }

        public int diff { get; set; }

        public List<CumleKurmaWordDm> GetWords()
        {

            // Splitting on single spaces means two spaces in a row give an empty piece. Each piece
            // keeps its position as index.
            var ws = this.questionText.Trim().Split(' ');

            var obs = new List<CumleKurmaWordDm>();
            for (int i = 0; i < ws.Length; i++)
            {
                // For example, "a_b" becomes "a b", while "#_#" becomes three spaces that the last
                // Replace removes, leaving an empty word.
                var txt = ws[i].Trim().Replace("_"," ").Replace("#"," ").Replace("   ","") ;
                var wdm = new CumleKurmaWordDm(txt, i);
                obs.Add(wdm);
            }
            return obs;
        }

        public string GetFullQuestionText()
        {
            return this.questionText.Replace("_", " ").Replace("#", " ");
        }

        public string GetNormalizedDescText()
        {
            return this.description.Replace("_", " ").Replace("#", " ");
        }

        public bool HasOwner()
        {
            // An owner of one character counts as absent.
            return !string.IsNullOrEmpty(this.owner) && this.owner.Length>1;
        }

        public bool HasDesc()
        {
            if (string.IsNullOrEmpty(this.description))
                return false;
            // A description of four characters or fewer counts as absent.
            return this.description.Length > 4;
        }
    }

    public class CumleKurmaWordDm
    {
        public string word;
        public int index;
        public string checkWord;
        public CumleKurmaWordDm(string word, int index)
        {
            this.word = word;
            this.index = index;
            this.checkWord = word.ToLowerInvariant().Trim().Replace("#","");
        }
    }
}
