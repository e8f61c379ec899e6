/*
 * Base for both rackets. FixedUpdate calls the subclass's MoveRacket on every physics step unless
 * the PinponGameManager on the game object reports that the match has ended. ScoreReset zeroes
 * both the score and its on-screen text.
 */
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Pinpon
{
    public abstract class Raket : MonoBehaviour
    {
        public TextMeshProUGUI scoreText;
        public Text colliderScore;
        public int Score;
        public GameObject game;
        private void FixedUpdate()
        {
            if (game.GetComponent<PinponGameManager>().gameHasEnded == true)
            {
                return;
            }
            MoveRacket();
        }

        public abstract void MoveRacket();
        public abstract void ScoreYap();

        public void ScoreReset()
        {
            ((TMP_Text)scoreText).text = "0";
            Score = 0;
        }



    }
}
