/*
 * Holds the string constant GAMES for code that refers to this name.
 */
using UnityEngine;

namespace App.Dm
{
    public class CGNames
    {
        public const string GAMES = "games";
    }

}
