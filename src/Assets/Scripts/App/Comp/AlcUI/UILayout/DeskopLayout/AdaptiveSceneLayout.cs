/*
 * On desktop devices only, keeps the front camera's viewport and a UI holder fitted to a scaled
 * background frame. Start asks a BgSizeModel whether the device is a desktop. If it is and bgView
 * is unset, Start instantiates a background prefab under this transform as a world-space canvas
 * drawn by rearCamera. Otherwise the front camera gets the full screen. On desktop, each Update
 * lets the model detect size changes. On a change, it notifies IAdaptiveScene scenes through
 * SceneMediator, then applies the viewport and scale.
 */
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Core;
using UnityEngine;

namespace Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout
{
    public class AdaptiveSceneLayout : MonoBehaviour
    {
        public Camera rearCamera;
        public Camera frontCamera;
        public DeskopBackView bgView;
        BgSizeModel sizeModel;
        bool deskopModeActive;
        public GameObject uiHolder;
        void Start()
        {
            sizeModel = new BgSizeModel();
            var isDeskop = sizeModel.IsDeskop();

            // Decided once at Start and not rechecked later.
            deskopModeActive = isDeskop;
            if (deskopModeActive)
            {
                if (bgView == null)
                {
                    var prefab = ResourcesHelper.LoadDeskopPrefab<DeskopBackView>("MasallarDeskopBg");
                    // worldPositionStays true keeps the prefab's world placement when it is
                    // parented here.
                    var inst = Instantiate(prefab, transform, true);
                    bgView = inst;
                    var canvas = bgView.GetComponent<Canvas>();
                    canvas.renderMode = RenderMode.WorldSpace;
                    canvas.worldCamera = rearCamera;
                }
            }
            else
            {
                frontCamera.rect = new Rect(0, 0, 1, 1);
            }
        }

        void CalculateSizes()
        {

        }

        void Update()
        {
            if (deskopModeActive)
            {
                // Resize only sets needLayoutUpdate when the screen width or height changed since
                // its last check.
                sizeModel.Resize();
                if (sizeModel.needLayoutUpdate == true)
                {
                    // Scenes receive the model before the camera, background and anchors are
                    // updated in this frame.
                    SceneMediator.ins.SceneAction<IAdaptiveScene>((x) =>
                    {
                        x.Resize(sizeModel);
                    });
                    Debug.Log("update isemi yapılsdfa dsf asdfa sdz va sdvfa dzsfv dvxdffsg dfs dfg sdfg sdfgsdg sdfvgsdfg");
                    // Clearing the flag makes following frames skip this block until the next size
                    // change.
                    sizeModel.needLayoutUpdate = false;
                    var port = sizeModel.GetFrontCameraViewPort();
                    frontCamera.rect = port;
                    bgView.ScaleView(sizeModel.scale);
                    if (uiHolder != null)
                    {
                        var rectTransform = uiHolder.GetComponent<RectTransform>();
                        // The viewport is normalized from 0 to 1, so it can be used directly as
                        // anchors and spans the same fractions as the camera rect.
                        rectTransform.anchorMin = new Vector2(port.xMin, port.yMin);
                        rectTransform.anchorMax = new Vector2(port.xMax, port.yMax);
                    }
                }
            }
        }
        private void OnDrawGizmosSelected()
        {
            Vector3 localSpaceA = frontCamera.ViewportToScreenPoint(new Vector3(0.4f, 0.4f, frontCamera.nearClipPlane));
            Vector3 worldSpace = frontCamera.ScreenToWorldPoint(localSpaceA);
            Vector3 localSpaceB = new Vector3(localSpaceA.x + 4, localSpaceA.y + 4, localSpaceA.z);
            Gizmos.color = Color.yellow;
        }
    }
}
