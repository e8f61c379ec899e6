/*
 * Holds the maze image, which is only read, and a transparent cover texture, which is only drawn
 * on. Pixels are classified by comparing the maze texture with the stage's path, start and end
 * colors. Flood-fill regions are seeded at the stage's start and end points on the cover. The
 * calls must run in order: SetSprite sets the maze and creates the cover, then InitMazeView stores
 * stageData and builds the regions. Classification and region filling all depend on stageData and
 * the cover.
 */
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Labirent.LabirentModel;
using FENBETO.PixelWorks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LabirentMazeView : MonoBehaviour
    {
        public FloodFillRegion startRegion;
        public FloodFillRegion endRegion;
        public SpriteRenderer mazeImg;
        public SpriteRenderer coverImg;
        private LabirentStageDm stageData;
        /// <summary>
        /// Records the most recent pixel that CheckPixel(x, y) rejected. The move controller reads
        /// it to place hit effects.
        /// </summary>
        public LbrPoint lastObstaclePoint;

        void Start()
        {

        }
        private void Awake()
        {
        }

        public void InitPixelRegions()
        {
            // The stage y is flipped against 630 to get a texture row, because texture rows count
            // up from the bottom. For example, startY 30 becomes row 600.
            startRegion = new FloodFillRegion(mazeImg.sprite.texture, coverImg.sprite.texture, Color.red, stageData.startX, 630 - stageData.startY);
            endRegion = new FloodFillRegion(mazeImg.sprite.texture, coverImg.sprite.texture, Color.red, stageData.endX, 630 - stageData.endY);
        }

        GameObject coverObj;
        public void SetSprite(Sprite sourceSprite)
        {
            // Destroys the old cover first, so only one overlay exists after a sprite change.
            if (coverObj)
                Destroy(coverObj);
            mazeImg.sprite = sourceSprite;


            CreateCover();
        }

        private void CreateCover()
        {
            var sourceSprite = mazeImg.sprite;
            coverObj = new GameObject("cover_holder");
            // The cover shares the maze's parent and local position so it lies exactly over the
            // maze. It draws at sorting order 34 and is shown only inside a sprite mask.
            coverObj.transform.SetParent(this.transform.parent);
            coverObj.transform.localPosition = this.transform.localPosition;
            coverImg = coverObj.AddComponent<SpriteRenderer>();
            coverImg.sortingOrder = 34;
            coverImg.transform.localScale = new Vector3(1, 1, 1);
            // The new texture is maze-sized, ARGB32 and has no mipmaps. It is filled fully
            // transparent, and the pixels reach the GPU with the Apply call below.
            var newTex = new Texture2D(sourceSprite.texture.width, sourceSprite.texture.height, TextureFormat.ARGB32, false);
            Color transParent = Color.clear;
            int amountToFill = newTex.width * newTex.height;
            Color[] newPixels = new Color[amountToFill];
            for (int i = 0; i < amountToFill; i++)
            {
                newPixels[i] = transParent;
            }
            newTex.SetPixels(newPixels);


            coverImg.sprite = Sprite.Create(newTex, new Rect(Vector2.zero, new Vector2(sourceSprite.texture.width, sourceSprite.texture.height)), Vector2.one * 0.5f);
            coverImg.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            newTex.Apply();
        }

        /// <summary>
        /// Writes every buffered pixel and then uploads the texture once, instead of once per
        /// pixel.
        /// </summary>
        internal void SetPixelBuffer(PwPixelBuffer buffer)
        {
            var coverSrtite = coverImg.sprite;
            var sp = coverSrtite.texture;
            foreach (var item in buffer.buffer)
            {
                sp.SetPixel(item.x, item.y, item.color);
            }

            sp.Apply();
        }

        public void FillStartSign()
        {
            startRegion.FloodFill();
        }

        public PixelCheckRes CheckPathColor(Vector2 vec)
        {
            return CheckPixel((int)vec.x, (int)vec.y);
        }

        /// <summary>
        /// The path test is tolerant. It sums the absolute RGB differences, ignores alpha, and
        /// accepts a sum below 0.1, so 0.03 + 0.03 + 0.03 = 0.09 counts as path. Start and end use
        /// Color ==, which only tolerates tiny differences. The path test runs first, so a pixel
        /// close to both counts as path.
        /// </summary>
        public PixelCheckRes IsWalidPixel(int x, int y)
        {
            var color = mazeImg.sprite.texture.GetPixel(x, y);
            var pathClr = stageData.pathColor;
            var c = Mathf.Abs(color.r - pathClr.r) + Mathf.Abs(color.g - pathClr.g) + Mathf.Abs(color.b - pathClr.b);
            if (c < .1)
            {
                return PixelCheckRes.Path;
            }
            else if (color == stageData.startColor)
            {
                return PixelCheckRes.Start;
            }
            else if (color == stageData.endColor)
            {
                return PixelCheckRes.End;
            }
            else
            {
                return PixelCheckRes.Nothing;
            }
        }

        private bool CheckPixel(Vector2 vec, Color color)
        {
            return CheckPixel((int)vec.x, (int)vec.y, color);
        }

        public bool CheckPixel(int x, int y, Color color)
        {
            if (mazeImg.sprite.texture.GetPixel(x, y) == color)
                return true;
            return false;
        }

        internal void Restart()
        {
        }

        public bool CheckPixel(int x, int y, Color color1, Color color2)
        {
            var pixelCol = mazeImg.sprite.texture.GetPixel(x, y);
            if (pixelCol == color1 || pixelCol == color2)
                return true;
            return false;
        }
        /// <summary>
        /// Unlike IsWalidPixel, the path test here also uses ==. A rejected pixel is stored in
        /// lastObstaclePoint.
        /// </summary>
        public PixelCheckRes CheckPixel(int x, int y)
        {
            var pixelCol = mazeImg.sprite.texture.GetPixel(x, y);
            if (pixelCol == stageData.pathColor)
            {
                return PixelCheckRes.Path;
            }
            else if (pixelCol == stageData.startColor)
            {
                return PixelCheckRes.Start;
            }
            else if (pixelCol == stageData.endColor)
            {
                return PixelCheckRes.End;
            }

            lastObstaclePoint = new LbrPoint(x, y);

            return PixelCheckRes.Nothing;
        }

        /// <summary>
        /// Pass apply false to batch many writes, then call Apply once.
        /// </summary>
        public void SetPixel(Vector2 pixelPos, Color color, bool apply = true)
        {
            var coverSrtite = coverImg.sprite;


            var sp = coverSrtite.texture;
            sp.SetPixel((int)pixelPos.x, (int)pixelPos.y, color);
            if (apply)
            {
                sp.Apply();
            }
        }

        /// <summary>
        /// Needs coverImg to have a sprite already, since InitPixelRegions reads its texture.
        /// </summary>
        internal void InitMazeView(LabirentStageDm stageData)
        {
            Debug.LogWarning("hiiiiiiiiiiiiiiiii");
            this.stageData = stageData;


            InitPixelRegions();
        }

        /// <summary>
        /// Waits 0.1 s before building the flood-fill regions.
        /// </summary>
        System.Collections.IEnumerator BeginPixelProcess()
        {
            yield return new WaitForSeconds(0.1f);
            InitPixelRegions();
            Debug.Log(Time.time + " ikinci wait time sonuna geldi .");
        }

        /// <summary>
        /// Scans every maze pixel and marks each exact path-color pixel magenta on the cover. It
        /// then rebuilds both regions with magenta and flood-fills them.
        /// </summary>
        public void FindPathsRegion()
        {
            var pathColor = stageData.pathColor;
            List<LbrPoint> pixp = new List<LbrPoint>();

            var cTex = coverImg.sprite.texture;
            var tex = mazeImg.sprite.texture;
            Color[] pixels = tex.GetPixels();
            var len = pixels.Length;
            var beginTime = Time.time;



            Debug.Log("path işlemine basladi");

            int y = 0;
            int x = 0;
            var width = tex.width;

            for (int i = 0; i < len; i++)
            {
                if (pixels[i] == pathColor)
                {
                    // GetPixels is row-major from the bottom row, so for example index width × 3 +
                    // 5 maps to x 5, y 3.
                    y = i / width;
                    x = i % width;
                    cTex.SetPixel(x, y, Color.magenta);
                    pixp.Add(new LbrPoint(x, y));
                }
            }


            cTex.Apply();

            var rqTime = Time.time - beginTime;


            startRegion = new FloodFillRegion(mazeImg.sprite.texture, coverImg.sprite.texture, Color.magenta, stageData.startX, 630 - stageData.startY);
            endRegion = new FloodFillRegion(mazeImg.sprite.texture, coverImg.sprite.texture, Color.magenta, stageData.endX, 630 - stageData.endY);


            startRegion.FloodFill();
            endRegion.FloodFill();


            Debug.Log(pixp.Count + " : path işlemi sonlandı : " + rqTime);
        }

        public void ExportCoverTexure()
        {

            StartCoroutine(UploadCoverPNG());
        }

        /// <summary>
        /// Waits for the end of the frame, encodes the cover texture as PNG, and writes it under
        /// the project-relative paths folder as the stage image name plus "_path.png".
        /// </summary>
        private IEnumerator UploadCoverPNG()
        {
            // We should only read the screen buffer after rendering is complete
            yield return new WaitForEndOfFrame();

            // Encode texture into PNG
            byte[] bytes = coverImg.sprite.texture.EncodeToPNG();

            LabirentGameScene.instance.sceneDm.GetBundle("game_labirent");
            string fileName = stageData.stageImg + "_path.png";
            var path = "Assets/Data/BundleData/" + "Games/Labirent/paths/" + fileName;
            Debug.Log("pathsss : " + path);
            System.IO.File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Uploads any pending cover writes, such as those made by SetPixel with apply false.
        /// </summary>
        public void Apply()
        {
            coverImg.sprite.texture.Apply();
        }
    }
}
