/*
 * Picks a random filler letter: from alphabeTr when LangDm.IsTr is set, otherwise from alphabetUz
 * for every other language.
 */
using App.Dm;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SpAlphabet
    {
        static string alphabeTr  = "ABCÇDEFGĞHIİJKLMNOÖPRSŞTUÜVWXYZ";
        static string alphabetUz = "ABCDEFGHIJKLMNOPQRSTUVXYZ";

        public static char GetRandomLetter()
        {
            string alphabet = null;

            if (LangDm.IsTr)
            {
                alphabet = alphabeTr;
            }
            else
            {
                alphabet = alphabetUz;
            }

            // Int Random.Range excludes its upper bound, so the index stays within the string.
            var len = Random.Range(0, alphabet.Length);
            return alphabet[len];
        }
    }
}
