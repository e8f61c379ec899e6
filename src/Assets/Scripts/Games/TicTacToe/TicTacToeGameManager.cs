using UnityEngine;

namespace Assets.Scripts.Games.TicTacToe
{
    /// <summary>
    /// Holds the chosen difficulty of the tic-tac-toe game. The settings panel reads diff to
    /// disable the current choice and reports a new one through OnDiffChanged.
    /// </summary>
    public class TicTacToeGameManager : MonoBehaviour
    {
        public int diff = 1;

        public void OnDiffChanged(int diffNo)
        {
            diff = diffNo;
        }
    }
}
