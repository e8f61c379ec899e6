/*
 * Counts the balls left in a round and shows the count in a label after every change; InitStockUI
 * sets it, PopBall spends one and PushBall adds some.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.KarTopu.playObjects {
    public class KartopuBallStockUI : MonoBehaviour {
        public int ballCount;
        public TextMeshProUGUI label;

        void Awake() {
            
        }
        void Start() {
           
        }

        public void PopBall() {
            // There is no lower bound here; the scene checks for a count below 1.
            ballCount--;
            label.text = ballCount.ToString();
        }

        public void PushBall(int val = 1) {
            ballCount += val;
            label.text = ballCount.ToString();
        }

        public void InitStockUI(int ballCount) {
            this.ballCount = ballCount;
            this.label.text = ballCount.ToString();
        }
    }
}
