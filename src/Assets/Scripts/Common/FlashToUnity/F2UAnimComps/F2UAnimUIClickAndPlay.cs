/*
 * On each UI pointer-down, starts its animator over from the start frame, looking up an
 * F2UAnimator on the same GameObject when none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    public class F2UAnimUIClickAndPlay : MonoBehaviour,IF2UAnimComponent, IPointerDownHandler
    {
        [HideInInspector]
        public F2UAnimator target;
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!target)
                target = GetComponent<F2UAnimator>();

            target.StartAnimation();
        }
    }
}
