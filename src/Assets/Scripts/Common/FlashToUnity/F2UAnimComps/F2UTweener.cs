/*
 * Shakes this object's scale through DOTween on request and drops its animator reference when
 * destroyed.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    public class F2UTweener : MonoBehaviour
    {
        public float st_a = 0.44f;
        public int vibra = 3;
        public float rand = 104;

        public F2UAnimator target;
        public bool fade;

        public void TweenShake()
        {
            // One-second shake with strength 0.44, vibrato 3, randomness 104 and fade-out enabled.
            transform.DOShakeScale(1 , 0.44f , 3 , 104 , true);
        }
        private void OnDestroy()
        {
             
            target = null;
        }
    }
}
