/*
 * Converts between maze image pixel coordinates and world positions on the maze sprite, reached
 * through LabirentGameScene.instance, so it works only while a scene instance exists. Pixel values
 * are scaled by IMG_SCALE and the section scale, divided by the sprite's pixels per unit and added
 * to the sprite's position minus half its bounds. The As3 variants measure y from the image top
 * and flip it against IMG_HEIGHT; the others measure y from the lower edge.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using Assets.Scripts.Games.Labirent;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Games.Labirent.LabirentUI;
using Assets.Scripts.Games.Labirent.PlayObjects;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Labirent
{
    public class LbrCordinateUtils
    {
        public const float IMG_WIDTH = 840;
        public const float IMG_HEIGHT = 630;
        public const float IMG_SCALE = 1.46f;
        public const int PPU = 100;

        public static Vector2 PixelToWordPoint(Vector2 point)
        {
            Debug.Log("orjinal pozisyon ::::::::::::::::::::: " + point.x + "   :  " + point.y);
            float ppu = mainSprite.sprite.pixelsPerUnit;
            // Example with section scale 1 and 100 pixels per unit: point (100, 200) becomes (146,
            // 292), then (1.46, 2.92) world units.
            var pos = new Vector2(point.x, point.y) * IMG_SCALE * LabirentGameSection.labirentGameScale;

            pos /= ppu;

            float spC = Screen.height / 2;
            float vSize = cam.orthographicSize;

            var sss = cam.WorldToScreenPoint(mainSprite.transform.position);
            float wsmX = mainSprite.bounds.size.x;
            float wsmY = mainSprite.bounds.size.y;

            Vector2 final = (Vector2)mainSprite.transform.position - new Vector2(wsmX / 2, wsmY / 2) + pos;
            Debug.Log("ppı                ppu pp uı :    " + mainSprite.sprite.pixelsPerUnit);
            
            return final;
        }

        public static Vector2 As3PointToWordPoint(Vector2 point)
        {
            Debug.Log("orjinal pozisyon ::::::::::::::::::::: " + point.x + "   :  " + point.y);
            float ppu = mainSprite.sprite.pixelsPerUnit;
            // Flipping y turns a top-based 130 into 630 − 130 = 500 from the lower edge.
            var pos = new Vector2(point.x, IMG_HEIGHT - point.y) * IMG_SCALE * LabirentGameSection.labirentGameScale;

            pos /= ppu;
            
            var camWsp = cam.WorldToScreenPoint(mainSprite.transform.position);
            float wsmX = mainSprite.bounds.size.x;
            float wsmY = mainSprite.bounds.size.y;

            Vector2 final = (Vector2)mainSprite.transform.position - new Vector2(wsmX / 2, wsmY / 2) + pos;
            Debug.Log("ppı                ppu pp uı :    " + mainSprite.sprite.pixelsPerUnit);

            return final;
        }


        /// <summary>
        /// Inverse of As3PointToWordPoint: converts to lower-edge pixels, then flips y back to
        /// top-based.
        /// </summary>
        public static Vector2 GetWordToAS3PixelPosition(Vector3 pos)
        {
            Vector2 result = GetWordToPixelPosition(pos);
            result.y = IMG_HEIGHT - result.y;
            return result;
        }

        public static Vector2 GetWordToPixelPosition(Vector3 pos)
        {
            float ppu = mainSprite.sprite.pixelsPerUnit;
            float wsmX = mainSprite.bounds.size.x;
            float wsmY = mainSprite.bounds.size.y;
            Vector3 i1 = mainSprite.transform.position - new Vector3(wsmX / 2, wsmY / 2);
            // Inverse of the scaling above: a world offset of (1.46, 2.92) from the corner returns
            // (100, 200) at section scale 1; z is dropped when the result is used as a Vector2.
            return (pos - i1) / (IMG_SCALE * LabirentGameSection.labirentGameScale) * ppu;
        }

        public static Camera cam { get { return LabirentGameScene.instance.cam; } }
        public static SpriteRenderer mainSprite { get { return LabirentGameScene.instance.maze.mazeImg; } }
    }
}
