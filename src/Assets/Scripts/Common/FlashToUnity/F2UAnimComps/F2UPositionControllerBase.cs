/*
 * Base for per-frame position controllers, one per GameObject; F2UAnimator calls UpdatePosition
 * after each drawn frame, and here that call does nothing.
 */
using Assets.Scripts.Common.FlashToUnity.F2UDm;
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    [DisallowMultipleComponent]
    public class F2UPositionControllerBase : MonoBehaviour, IF2UAnimComponent
    {
        protected Vector3 initialPosition;

        public virtual void UpdatePosition(F2UFrame frame)
        {

        }
    }
}
