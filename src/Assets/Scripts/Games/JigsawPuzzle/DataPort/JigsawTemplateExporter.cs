/*
 * On Start, divides the target sprite's texture into a rowCount by colCount grid. For each cell,
 * it asks PwPixelRegionFactory, with zero tolerance, for the region matching the pixel at the
 * cell's center. It turns that region into a white sprite and places it on a new scene object
 * named row_col.
 */
using FENBETO.PixelWorks;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.DataPort
{
    public class JigsawTemplateExporter : MonoBehaviour
    {
        public Sprite targetSprite;
        public int rowCount = 6;
        public int colCount = 8;

        Texture2D texture;
        int cellWidth;
        int cellHeight;
        public void Start()
        {
            texture = targetSprite.texture;
            // Integer division is used here. For example, a texture 805 wide with 8 columns gives
            // cells 100 wide, and the last 5 pixel columns are never sampled.
            cellWidth = this.texture.width / colCount;
            cellHeight = this.texture.height / rowCount;

            var outputDir = Path.Combine(Application.dataPath, "out");

            Debug.Log("text width " + this.texture.width);
            Debug.Log("cell width " + cellWidth);

            for (int row = 0; row < rowCount; row++)
            {
                for (int col = 0; col < this.colCount; col++)
                {
                    // A fresh factory is made for each cell and cleared after use.
                    var pixworks = new PwPixelRegionFactory(this.texture);
                    pixworks.tollerance = 0;

                    var left = col * cellWidth;
                    var top = row * cellHeight;
                    // The sample point is the cell's center, so each region is chosen by the color
                    // found there.
                    var pointX = left + cellWidth / 2;
                    var pointY = top + cellHeight / 2;

                    var region = pixworks.FindRegionByPointColor(pointX, pointY);
                    var sprite = PwRegionToBitmap.CreateSprite(region, Color.white);
                    var go = new GameObject(row + "_" + col, typeof(SpriteRenderer));

                    go.GetComponent<SpriteRenderer>().sprite = sprite;

                    pixworks.Clear();
                }
            }
        }

        private void OnGUI()
        {
        }
    }
}
