/*
 * On each click on its 2D collider, shakes the object's position with DOTween using the
 * inspector-set duration, strength, vibrato, randomness and fade-out.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Common.FenbetoTween.DoExt.ClickAndPlayTweens
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DoExShapePosition : MonoBehaviour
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
            // The false argument is the snapping flag, so positions are not rounded to whole
            // units.
            this.transform.DOShakePosition(duration, strength, vibrato, randomness, false, fadeOut);
        }
    }
}
