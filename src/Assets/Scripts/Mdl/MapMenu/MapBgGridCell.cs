/*
 * Represents one tile of the 3 by 3 background. InitCell places it by row and column, and
 * SetBigSprite swaps the small placeholder for the high-resolution sprite, reveals the map buttons
 * linked to the tile and, on PC, starts random animations among them.
 */
using System.Collections;
using System.Collections.Generic;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.MapMenu
{
    public class MapBgGridCell : MonoBehaviour
    {
        private const float cellWidth = 25.6f;
        private const float cellHeight = 14.4f;
        private static Vector3 cellSize = new Vector3(cellWidth, cellHeight, 0);

        public SpriteRenderer smallRenderer, bigRenderer;
        private int rowNum;
        private int colNum;
        public int index;
        public List<MapMenuButton> refFU2List;

        /// <summary>
        /// World-space rectangle of 25.6 by 14.4 centred on the cell, used for camera and button
        /// overlap tests.
        /// </summary>
        public Bounds boundingBox
        {
            get { return new Bounds(new Vector3(transform.position.x, transform.position.y, 0), cellSize); }
        }

        void Start()
        {
        }

        public void InitCell(int rowNum, int colNum, int index)
        {
            refFU2List = new List<MapMenuButton>();
            this.rowNum = rowNum;
            this.colNum = colNum;
            this.index = index;
            // The centre cell (1, 1) sits at the local origin, and row 0, column 0 goes to (-25.6,
            // 14.4), so rows run downward.
            float width = (this.colNum - 1) * cellWidth;
            float height = (-this.rowNum + 1) * cellHeight;
            transform.localPosition = new Vector3(width, height, 0);
        }

        public void SetBigSprite(Sprite bigSprite)
        {
            bigRenderer.sprite = bigSprite;
            smallRenderer.sprite = null;
            smallRenderer.gameObject.SetActive(false);

            foreach (var fu2 in refFU2List)
            {
                fu2.MakeVisibleOnce();
            }

            if (AlcConfig.isPc && refFU2List != null && refFU2List.Count > 0)
            {
                StartCoroutine(PlayF2URandomly());
            }
        }

        /// <summary>
        /// Waits a whole 1, 2 or 3 seconds, then every 1 to 5 seconds starts the animations of one
        /// random linked button; the loop ends only when Unity stops the cell's coroutines.
        /// </summary>
        IEnumerator PlayF2URandomly()
        {
            yield return new WaitForSeconds(Random.Range(1, 4));
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(1f, 5f));

                var index = Random.Range(0, refFU2List.Count);
                index = Mathf.Clamp(index, 0, refFU2List.Count - 1);
                refFU2List[index].BeginAnimations();
            }
        }
    }
}
