/*
 * Restarts the assigned animator on a mouse press over its required 2D box collider; target must
 * be set.
 */
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class F2UClickAndPlay : MonoBehaviour, IF2UAnimComponent
    {
        [HideInInspector]
        public F2UAnimator target;

        void OnMouseDown()
        {
            target.StartAnimation();
        }
    }
}
