/*
 * Drives the slingshot. PutNextCannonball picks the first child ball not disposed and tweens it to
 * the rest point. Dragging moves the ball to the pointer while keeping it on the allowed side of
 * the fire point, and mouse-up fires it with launchPower. The two band line renderers are redrawn
 * to the ball after each move and hidden after firing. Every mouse handler acts only while a ball
 * is loaded and not launched, and SapanGameManager.Instance supplies the sounds.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.Sapan
{
    public class Sapan : MonoBehaviour
    {
        public float launchPower = 100;

        /// <summary>
        /// Found under the Sapan_left and Sapan_right children in Awake; point 1 of each follows
        /// the ball.
        /// </summary>
        private LineRenderer leftSapanLastik;
        private LineRenderer rightSapanLastik;
        /// <summary>
        /// Public, but Awake overwrites it with the SapanFirePoint child; the drag direction is
        /// measured from it.
        /// </summary>
        public Transform sapanFiringPos;
        private Transform defaultPosCannonballToFire;
        private Vector2 touchPos;

        private float deltaX, deltaY;

        private Camera camRef;
        /// <summary>
        /// The last ball position that passed the drag check; the ball snaps back here when the
        /// pointer crosses to the disallowed side.
        /// </summary>
        private Vector3 lastAllowedDragPosition;

        /// <summary>
        /// Stays set after firing; it changes only when PutNextCannonball finds a ball that is not
        /// disposed.
        /// </summary>
        private Cannonball cannonballToFire;

        void Awake()
        {
            if (!camRef)
            {
                camRef = global::App.EvneMex.SceneMediator.ins.sceneCompManager.GetFrontCamera();
            }

            sapanFiringPos = transform.Find("SapanFirePoint");
            defaultPosCannonballToFire = transform.Find("DefaultPosCannonballToFire");
            leftSapanLastik = transform.Find("Sapan_left").GetComponentInChildren<LineRenderer>(true);
            rightSapanLastik = transform.Find("Sapan_right").GetComponentInChildren<LineRenderer>(true);
        }

        void Update()
        {
        }

        private void OnMouseDown()
        {
            if (cannonballToFire != null && cannonballToFire.launched == false)
            {
                deltaX = camRef.ScreenToWorldPoint(Input.mousePosition).x - transform.position.x;
                deltaY = camRef.ScreenToWorldPoint(Input.mousePosition).y - transform.position.y;
                lastAllowedDragPosition = cannonballToFire.transform.position;
                ShowLastikAttachedToBall();
                SapanGameManager.Instance.PlaySFX(SapanGameManager.SapanSFX.SapanStretch);
            }
        }

        private void OnMouseDrag()
        {
            if (cannonballToFire != null && cannonballToFire.launched == false)
            {
                touchPos = camRef.ScreenToWorldPoint(Input.mousePosition);

                // Unit vector from the pointer to the fire point. An x of at least 0.1 needs the
                // pointer to the left of the fire point: a pointer 2 units left and 2 below gives
                // x ≈ 0.71 and is accepted, while a pointer directly below gives 0 and is
                // rejected.
                Vector2 p = (sapanFiringPos.position - new Vector3(touchPos.x, touchPos.y)).normalized;

                if (p.x >= 0.1)
                {
                    cannonballToFire.transform.position = new Vector2(touchPos.x, touchPos.y);
                    lastAllowedDragPosition = cannonballToFire.transform.position;
                    ShowLastikAttachedToBall();
                }
                else
                {
                    cannonballToFire.transform.position = lastAllowedDragPosition;
                    ShowLastikAttachedToBall();

                }
            }

        }

        private void ShowLastikAttachedToBall()
        {
            if (cannonballToFire != null && cannonballToFire.launched == false)
            {
                leftSapanLastik.enabled = true;
                rightSapanLastik.enabled = true;

                // Point 1 is set to the ball's offset from each band's own transform.
                leftSapanLastik.SetPosition(1, cannonballToFire.transform.position - leftSapanLastik.transform.position);
                rightSapanLastik.SetPosition(1, cannonballToFire.transform.position - rightSapanLastik.transform.position);
            }
        }

        void OnDrawGizmos()
        {
        }

        private void OnMouseUp()
        {
            if (cannonballToFire != null && cannonballToFire.launched == false)
            {
                // Fire receives this component's launchPower, not the manager's field of the same
                // name.
                cannonballToFire.Fire(launchPower);
                leftSapanLastik.enabled = false;
                rightSapanLastik.enabled = false;
                SapanGameManager.Instance.PlaySFX(SapanGameManager.SapanSFX.SapanRelease);
            }
        }

        #region LIFE CYCLE

        public void PutNextCannonball()
        {
            // Searches active children in hierarchy order and keeps the first ball not disposed;
            // if none remains, cannonballToFire keeps its previous value.
            foreach (Cannonball c in GetComponentsInChildren<Cannonball>())
            {
                if (c.disposed == false)
                {
                    cannonballToFire = c;

                    break;
                }
            }
            if (cannonballToFire != null)
            {
                // Tweens the ball to the rest point over 1 s and draws the bands to it when the
                // move completes.
                cannonballToFire.transform.DOMove(defaultPosCannonballToFire.position, 1.0f).OnComplete(() => ShowLastikAttachedToBall());

            }
        }


        #endregion
    }
}
