/*
 * InitGrid slices sourceSprite's texture into tile sprites laid out on a grid, then hooks the
 * panner's touch start, touch end and swipe events to OnUserInteraction, which turns each tile on
 * or off by testing its extents against the camera viewport. dynamicAllocationFlag gates that
 * culling, and the on-screen button in OnGUI switches between culling and keeping every tile
 * active. cells is null until InitGrid runs, and both OnUserInteraction and the toggle read it.
 */
using System.IO;
using App.EvneMex;
using FENBETO.PixelWorks;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
    /// <summary>
    /// Cuts the source texture into 128-pixel tiles and shows only the tiles that overlap
    /// the camera viewport.
    /// </summary>
    public class AlcMapGrid : MonoBehaviour
    {
        public bool dynamicAllocationFlag = true;

        public Sprite sourceSprite;
        public Tilemap tileRef;
        public Camera cam;
        public SpriteRenderer cellPrefab;
        private BundleResDm bundleDm;
        /// <summary>
        /// Indexed [column, row]: the first dimension has x_count entries and the second has
        /// y_count.
        /// </summary>
        private SpriteRenderer[,] cells;
        private CameraPanAndZoom panner;

        public void InitGrid(CameraPanAndZoom panner)
        {
            this.panner = panner;
            cam = panner.cam;

            var tex = sourceSprite.texture;
            var pwFactory = new PwPixelRegionFactory(tex);


            var textureSize = 128f; //palet büyüklüğü  
            // Partial tiles are dropped, so a 1000 by 600 texture gives 7 by 4 tiles (1000 / 128 =
            // 7.8, 600 / 128 = 4.7).
            int x_count = (int) (tex.width / textureSize);
            int y_count = (int) (tex.height / textureSize);

            // With 100 pixels per unit, a 1024 by 512 texture gives halfWidth 5.12,
            // matching_height 2.56 and a tile step (pivotChange) of 1.28, so tile (0, 0) is
            // centred at (-5.12, -2.56).
            var matching_width = tex.width / (float) sourceSprite.pixelsPerUnit;
            var matching_height = tex.height / (float) sourceSprite.pixelsPerUnit / 2;
            var halfWidth = matching_width / 2;
            var pivotChange = textureSize / sourceSprite.pixelsPerUnit;

            cells = new SpriteRenderer[x_count, y_count];

            for (int i = 0; i < x_count; i++)
            {
                for (int j = 0; j < y_count; j++)
                {
                    var go = Object.Instantiate(cellPrefab, transform, false);
                    cells[i, j] = go;
                    var smt = pwFactory.GetSubTexture((int) (i * textureSize), (int) (j * textureSize),
                        (int) textureSize, (int) textureSize);
                    // Each tile sprite uses a centre pivot, so the position computed below is the
                    // tile's centre.
                    var spr = Sprite.Create(smt, new Rect(0f, 0f, textureSize, textureSize), new Vector2(0.5f, 0.5f));
                    go.sprite = spr;
                    var px = i * pivotChange - halfWidth;
                    var py = j * pivotChange - matching_height;
                    go.transform.position = new Vector3(px, py, 111);
                    go.name = "cell_" + i + "_" + j;
                    Debug.Log(go.name);
                }
            }

            // The factory is cleared only after the last sub-texture has been cut.
            pwFactory.Clear();

            panner.onStartTouch.AddListener(OnTouchStart);
            panner.onEndTouch.AddListener(OnTouchEnd);


            panner.onSwipe.AddListener(OnUserInteraction);
            panner.onSwipe.AddListener(OnUserInteraction);
            // Runs culling once right away, so the first frame shows only the tiles in view.
            OnUserInteraction(Vector2.zero);
        }

        private void OnTouchEnd(Vector2 arg0)

        {
            OnUserInteraction(arg0);
        }

        private void OnTouchStart(Vector2 arg0)
        {
            OnUserInteraction(arg0);
        }

        internal void InitGrid()
        {
        }


        public void OnUserInteraction(Vector2 inputPos)
        {
            // When culling is off, tiles are left in whatever state they are in.
            if (!dynamicAllocationFlag) return;

            // maxY holds the bound of the first (column) dimension and maxX the bound of the
            // second, matching how x and y index cells.
            var maxY = cells.GetUpperBound(0);
            var maxX = cells.GetUpperBound(1);
            for (var x = cells.GetLowerBound(0); x <= maxY; x++)
            {
                for (var y = cells.GetLowerBound(1); y <= maxX; y++)
                {
                    var spr = cells[x, y];
                    // Viewport coordinates run from 0 to 1 across the view; z above 0 means the
                    // tile centre is in front of the camera.
                    var targetPoint = cam.WorldToViewportPoint(spr.transform.position);
                    // Extents are scaled by lossyScale, so parent scaling is reflected in the
                    // overlap test.
                    var ext = Vector3.Scale(spr.sprite.bounds.extents, spr.transform.lossyScale);
                    var minPoint = cam.WorldToViewportPoint(spr.transform.position - ext);
                    var maxPoint = cam.WorldToViewportPoint(spr.transform.position + ext);

                    // The test uses the tile extents, so a tile that only partly overlaps the view
                    // is shown.
                    if (
                        targetPoint.z > 0 &&
                        maxPoint.x > 0 && minPoint.x < 1f
                                          && maxPoint.y > 0 && minPoint.y < 1f
                    )
                    {
                        spr.gameObject.SetActive(true);
                    }
                    else
                    {
                        spr.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void OnGUI()
        {
            // Switching to static activates every tile; switching back reruns culling right away
            // for the current view.
            if (dynamicAllocationFlag && GUI.Button(new Rect(10, 10, 180, 40), "Static Hücre"))
            {
                dynamicAllocationFlag = false;
                var maxY = cells.GetUpperBound(0);
                var maxX = cells.GetUpperBound(1);
                for (var x = cells.GetLowerBound(0); x <= maxY; x++)
                {
                    for (var y = cells.GetLowerBound(1); y <= maxX; y++)
                    {
                        cells[x, y].gameObject.SetActive(true);
                    }
                }
            }
            else if (!dynamicAllocationFlag && GUI.Button(new Rect(10, 10, 180, 40), "Dinamik Hücre"))
            {
                dynamicAllocationFlag = true;
                OnUserInteraction(Vector2.zero);
            }
        }
    }
}
