/*
 * Builds a 3 by 3 grid of background cells under this object and swaps each cell's placeholder for
 * a high-resolution sprite once that cell comes into camera view. InitGrid must run first: it
 * creates the post bundle and the cells, then links each map button to the cells its collider
 * overlaps, which needs the cells to exist. Pinch, swipe and the bundle's ready event all restart
 * one shared visibility coroutine held in updateCor, so at most one pass runs at a time.
 * WillDestroy stops that work and unsubscribes from the bundle.
 */
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.EvneMex.ResDownloader;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Mdl.DeskopUpdate;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu
{
    public class MapBgGrid : MonoBehaviour
    {
        public CameraPanAndZoom panner;
        /// <summary>
        /// Indexed [row, column]; InitGrid fills it, and it is null before that.
        /// </summary>
        public MapBgGridCell[,] cells;


        public MapBgGridCell cellPrefab;
        public const int rowCount = 3, colCount = 3, cellCount = 9;
        /// <summary>
        /// Orthographic size below which cells load big sprites; InitGrid sets it to half of the
        /// panner's wordSizeHeight.
        /// </summary>
        float wordCheckLimitSize;

        private Coroutine updateCor;
        public SpriteRenderer coverImg;
        public List<MapMenuButton> mapButtons;
        private PostBundleDownloader postBundle;
        private bool isBigScreen;
        public MapMenuLinkButton[] linkButtons;

        private void Awake()
        {
        }

        void Start()
        {
        }

        /// <summary>
        /// Estimates the screen diagonal in inches from pixels and dpi. Example: 1920x1080 at 320
        /// dpi gives 6 by 3.375 inches, a diagonal of about 6.88, so it returns true. A dpi of 0
        /// means unknown and returns false before any division.
        /// </summary>
        public static bool IsTablet()
        {
            if (Screen.dpi == 0) return false;
            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            float size = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
            Debug.Log("Getting device inches: " + size);
            return (size > 6.5f);
        }

        public void InitGrid(BundleResDm bnle)
        {
            isBigScreen = (Application.platform == RuntimePlatform.WindowsEditor ||
                           Application.platform == RuntimePlatform.WindowsEditor ||
                           Application.platform == RuntimePlatform.OSXEditor || IsTablet());

            // From here on isBigScreen is true, so the camera-size check in the visibility pass
            // does not limit loading, and the first pass starts right away below.
            isBigScreen = true;

            // The cover image is destroyed and the field cleared, so a second InitGrid call skips
            // this step.
            if (coverImg != null)
            {
                Destroy(coverImg.gameObject);
                coverImg = null;
            }

            // Subscribing to onReady lets the grid rerun the visibility pass and the version check
            // when the bundle finishes.
            postBundle = PostBundleDownloader.CreateInstance(bnle);
            postBundle.onReady += OnGridBundleReady;
            wordCheckLimitSize = panner.wordSizeHeight * 0.5f;
            Debug.Log(string.Format("wordChecKLimitSize : {0}", wordCheckLimitSize));

            // Cell index runs row by row: row i, column j gets i * 3 + j, which SetBigSprite(int)
            // reverses.
            cells = new MapBgGridCell[rowCount, colCount];
            int index = 0;
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    var go = Instantiate(cellPrefab, transform, false);
                    cells[i, j] = go;
                    go.InitCell(i, j, index);
                    go.name = "cell_" + index;
                    index++;
                }
            }


            // Must follow cell creation, because FindF2UChilds tests each button against cells[j,
            // k].boundingBox.
            SetF2UParents();
            if (isBigScreen)
            {
                UpdateCellsVisibility();
            }

            StartCoroutine(CheckLangMapImages());
        }

        /// <summary>
        /// Waits in 0.3 second steps until the shared "map_f2u_sheet" bundle is ready, then runs
        /// HideAction on the HideOtherMapItem of every active and enabled map button.
        /// </summary>
        IEnumerator CheckLangMapImages()
        {
            yield return new WaitForSeconds(0.3f);

            var bndle = PostBundleDownloader.map["map_f2u_sheet"];
            while (bndle.currState != PostBundleState.Ready)
            {
                yield return new WaitForSeconds(0.3f);
            }

            foreach (var button in mapButtons)
            {
                if (button.isActiveAndEnabled)
                {
                    var hider = button.GetComponent<HideOtherMapItem>();
                    if (hider)
                    {
                        hider.HideAction();
                    }
                }
            }
        }

        void SetF2UParents()
        {
            // The list is reset before FindF2UChilds appends to it, so repeated calls don't
            // duplicate buttons.
            mapButtons = new List<MapMenuButton>();

            var parent = transform.parent.Find("AnimasyonHolder");
            var oyunHolder = parent.Find("Oyun");
            var egitimHolder = parent.Find("Egitim");
            var linkHolder = parent.Find("digerleri");

            List<Transform> containerList = new List<Transform>();

            var containers = FindF2UChilds(oyunHolder, true);
            var containers2 = FindF2UChilds(egitimHolder, true);

            linkButtons = linkHolder.GetComponentsInChildren<MapMenuLinkButton>(true);

            containerList.AddRange(containers);
            containerList.AddRange(containers2);
        }


        /// <summary>
        /// Prepares every direct child of target as a map button: it hides the child's children
        /// until MakeVisibleOnce, activates the child itself, runs InitButton and adds the button
        /// to the refFU2List of every cell its collider bounds intersect. A button on a cell border
        /// can land in two or more cells, and each of those cells reveals it.
        /// </summary>
        Transform[] FindF2UChilds(Transform target, bool isMapButton)
        {
            int count = target.childCount;
            var result = new Transform[count];

            for (int i = 0; i < count; i++)
            {
                var child = target.GetChild(i);
                var fu2 = child.GetComponent<MapMenuButton>();
                child.SetActivateAllChilds(false);
                child.gameObject.SetActive(true);
                mapButtons.Add(fu2);
                fu2.InitButton();
                result[i] = child;
                for (int j = 0; j < rowCount; j++)
                {
                    for (int k = 0; k < colCount; k++)
                    {
                        var cell = cells[j, k];
                        if (cell.boundingBox.Intersects(fu2._collider.bounds))
                        {
                            cell.refFU2List.Add(fu2);
                        }
                    }
                }
            }

            return result;
        }

        public void OnPinch(float oldDis, float newDis)
        {
            UpdateCellsVisibility();
        }

        /// <summary>
        /// Stopping the previous coroutine first keeps a single pass alive, and the newest camera
        /// position wins.
        /// </summary>
        void UpdateCellsVisibility()
        {
            if (updateCor != null)
            {
                StopCoroutine(updateCor);
            }

            updateCor = StartCoroutine(UpdateCellsVisiblityAction());
        }

        IEnumerator UpdateCellsVisiblityAction()
        {
            if (!postBundle || cells == null)
            {
                yield return new WaitForEndOfFrame();
            }

            // Only the first pass triggers the download; the 1.2 second wait gives it a head start
            // before polling every frame.
            if (postBundle.currState == PostBundleState.Uninitialized)
            {
                yield return new WaitForEndOfFrame();
                postBundle.PrepareBundle();
                yield return new WaitForSeconds(1.2f);
            }

            while (postBundle.currState != PostBundleState.Ready)
            {
                yield return new WaitForEndOfFrame();
            }

            var cam = panner.cam;

            // Cells load only when the camera is zoomed in below wordCheckLimitSize, or on a big
            // screen.
            if (cam.orthographicSize < wordCheckLimitSize || isBigScreen)
            {
                var camPos = cam.transform.position;
                // Builds the camera view rectangle in world units at z 0. Example:
                // orthographicSize 5 on 1920x1080 gives a half width of 5 * 1920 / 1080 ≈ 8.89, so
                // the box is about 17.78 by 10, centred on the camera.
                var camWidth = cam.orthographicSize * Screen.width / Screen.height;
                var camRenderRegion = new Vector3(camWidth * 2, cam.orthographicSize * 2, 0);
                camRenderRegion.z = camPos.z = 0;
                var camBounds = new Bounds(camPos, camRenderRegion);

                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        var cell = cells[i, j];
                        // Cells that already have their big sprite are skipped, so each cell loads
                        // at most once through this loop.
                        if (!cell.bigRenderer.sprite)
                        {
                            bool hasAction = false;
                            if (camBounds.Intersects(cell.boundingBox))
                            {
                                SetBigSprite(cell);
                                hasAction = true;
                            }

                            // The half-second pause after each load spreads sprite loading over
                            // time instead of loading everything in one burst.
                            if (hasAction)
                            {
                                yield return new WaitForSeconds(0.5f);
                            }
                        }
                    }
                }
            }

            // Clearing the handle marks that no pass is running.
            updateCor = null;
        }

        public void OnSwipe(Vector2 pos)
        {
            UpdateCellsVisibility();
        }


        /// <summary>
        /// Maps a flat index back to row and column: index 7 gives row 2, column 1.
        /// </summary>
        public void SetBigSprite(int index)
        {
            var rowNum = index / 3;
            var colNum = index % 3;
            var cell = cells[rowNum, colNum];
            SetBigSprite(cell);
        }

        void SetBigSprite(MapBgGridCell cell)
        {
            // The asset name is built from the cell index, so cell 4 loads "P4_xl".
            var name = "P" + cell.index + "_xl";
            var sprite = postBundle.LoadAsset<Sprite>(name);
            cell.SetBigSprite(sprite);
        }


        /// <summary>
        /// Runs when the grid's post bundle is ready. It refreshes the visible cells, then asks for
        /// a version check and, on the Windows player or editor, runs the desktop patch check once
        /// that check completes.
        /// </summary>
        void OnGridBundleReady()
        {
            Debug.Log("grid postbundle hazır");            
            UpdateCellsVisibility();
            ResVersionController.instance.ExclusiveTriggerCheckVersion(() =>
            {
                Debug.Log("complete invoked");
                if (Application.platform == RuntimePlatform.WindowsPlayer ||
                    Application.platform == RuntimePlatform.WindowsEditor
                )
                {
                    var deskopChecker = new DeskopPatchChecker();
                    deskopChecker.Check();
                }
            });
        }

        /// <summary>
        /// Clears the coroutine handle, stops all of the grid's coroutines and removes the onReady
        /// handler, so the bundle no longer calls into this grid.
        /// </summary>
        public void WillDestroy()
        {
            updateCor = null;
            StopAllCoroutines();

            if (postBundle != null)
            {
                postBundle.onReady -= OnGridBundleReady;
            }
        }
    }
}
