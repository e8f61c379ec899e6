/*
 * On each click on its 2D collider, shakes the object's rotation with DOTween using the
 * inspector-set duration, strength, vibrato, randomness and fade-out.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Common.FenbetoTween.DoExt.ClickAndPlayTweens
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DoExShakeRotation : MonoBehaviour
    {
        public float duration = 1f;
        public float strength = 0.44f;
        public int vibrato = 3;
        public float randomness = 100;
        public bool fadeOut = true;

        // Start is called before the first frame update
        void Start()
        {

        }

        void OnMouseDown()
        {
            // Nothing stops an earlier shake, so rapid clicks start overlapping tweens.
            this.transform.DOShakeRotation(duration, strength, vibrato, randomness, fadeOut);
        }
    }
}
