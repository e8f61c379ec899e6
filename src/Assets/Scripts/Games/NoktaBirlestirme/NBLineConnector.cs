/*
 * Draws a rubber-band line from a start point toward the player's finger. Once SetViews has
 * supplied both point views, each frame with a touch rewrites the line renderer's two points: the
 * start view's anchored position and the first touch converted into this object's rect space
 * through cam.
 */
using Assets.Scripts.Games.Common.Core;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
namespace Assets.Scripts.Games.NoktaBirlestirme
{
    public class NBLineConnector : AbstractGameObject
    {
        public UILineRenderer lineDrawer;
        public NBPointView startView;
        public NBPointView endView;
        public bool allowDraw = false;
        private RectTransform rectTr;
        public Camera cam;
        public void SetViews(NBPointView startView, NBPointView endView)
        {
            this.startView = startView;
            this.endView = endView;
            
        }


        // Start is called before the first frame update
        protected override void Start()
        {
            base.Start();
            // Cached here because Update converts touch positions into this rect's local space.
            rectTr = this.transform as RectTransform;
        }

        // Update is called once per frame
        protected override void Update()
        {
            if (startView && endView && Input.touches.Count() > 0)
            {
                RectTransform startPoint = this.startView.transform as RectTransform;
                Vector2 startPos = startPoint.anchoredPosition;
                Vector2 touchPosition = Input.GetTouch(0).position;
                Vector2 pos;
                // When the touch cannot be mapped into the rect, the frame is skipped and the
                // previous line stays on screen.
                bool success = RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTr, touchPosition, cam, out pos);
                if (!success)
                {
                    Debug.Log("dısarida ");
                    return;
                }
                lineDrawer.Points = new Vector2[] { startPos, pos };
            }
        }
    }
}
