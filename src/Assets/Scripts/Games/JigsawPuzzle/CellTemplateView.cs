/*
 * Holds the inside and outside edge sprites, four edge images and a default 200 by 200 cell size
 * for one puzzle cell; Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.JigsawPuzzle {
    public class CellTemplateView : MonoBehaviour {


        public Sprite insidePrefab;
        public Sprite outsidePrefab;
        public Image edgeImgLeft;
        public Image edgeImgRight;
        public Image edgeImgTop;
        public Image edgeImgBottom;

        public float cellWidth = 200;
        public float cellHeight = 200;

        void Start() {
            
        }
    }
}
