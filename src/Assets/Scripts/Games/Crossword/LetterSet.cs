/*
 * Returns the letters for the current game language, read through CrosswordGameManager.Instance,
 * so that instance must be set first.
 */
namespace Assets.Scripts.Games.Crossword {
    using global::App.Dm;
    using UnityEngine;

    class LetterSet
    {
        static char[] letterSetTR = new[] { 
            'A','B','C','Ç','D','E','F','G','Ğ','H','I','İ','J','K','L',
            'M','N','O','Ö','P','R','S','Ş','T','U','Ü','V','Y','Z'
        };
        static char[] letterSetUZ = new[] { 
            'A','B','C','D','E','F','G','H','I','J','K','Q','L','M','N',
            'O','P','R','S','T','U','V','X','Y','Z','‘', '’' 
        };
        public static char[] letters {
            get {
                switch (CrosswordGameManager.Instance.gameLang) {
                    case RallarexLang.uz:
                        return letterSetUZ;
                    // Any language other than uz falls through to the Turkish set.
                    default:
                    case RallarexLang.tr:
                    return letterSetTR;
                }
            }
        }
    }
}
