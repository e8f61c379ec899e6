/*
 * Pulses a CanvasGroup's alpha from 0 to 1 and back, one full cycle every 2 / speed seconds.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class PinPonCanvasAlpha : MonoBehaviour
    {
        public CanvasGroup target;

        private float _t;

        public float speed = 1f;

        private void Update()
        {
            _t += Time.deltaTime * speed;
            target.alpha = Mathf.PingPong(_t, 1f);
        }
    }
}
