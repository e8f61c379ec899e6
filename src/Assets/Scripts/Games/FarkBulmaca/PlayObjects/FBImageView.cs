/*
 * Shows one of the two pictures: the puzzle sprite on its own Image, plus one FarkBulPartImgView
 * per current part under partsHolder. SetModel rebuilds those part views for a stage, and
 * PartFoundAction adds a circle mark over a found part. OnZoomerTab turns a tap into either a part
 * click or a wrong click on FarkBulPlayScene.ins.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.FarkBulmaca.FBModel;
using FENBETO.PixelWorks;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.FarkBulmaca.PlayObjects
{
    public class FBImageView : MonoBehaviour
    {
        public RectTransform partsHolder;
        public Image targetImg;
        private Button btn;
        /// <summary>
        /// Chooses which parts this panel draws: a part is visible here when its showInIndex equals
        /// this value.
        /// </summary>
        public int orderIndex = 0;
        public List<FarkBulPartImgView> partViewList;


        public SmUIMoveZoom zoomer;
        void Awake()
        {
            targetImg = GetComponent<Image>();
        }

        void Start()
        {
        }

        private void OnClick()
        {
            FarkBulPlayScene.ins.OnWrongClick();
        }

        public void SetModel(FarkBulStageDm stageDm, Sprite emptySprite, Sprite filledSprite)
        {
            // Clear runs first, so the previous round's views are removed before the new ones are
            // built.
            Clear();

            targetImg.sprite = emptySprite;
            // Every visible part patch is cropped from this texture.
            var fillTexture = filledSprite.texture;
            partViewList = new List<FarkBulPartImgView>();
            var stageParts = stageDm.currentParts;
            int i = 0;
            foreach (var item in stageParts)
            {
                FarkBulPartImgView partView;
                var itemGo = new GameObject($"part_view_{item.index}", typeof(FarkBulPartImgView));
                itemGo.transform.SetParent(partsHolder);
                partView = itemGo.GetComponent<FarkBulPartImgView>();
                // Parts not drawn here are still created, only transparent, so taps on this panel
                // can still hit their rectangles.
                bool isActive = item.showInIndex == orderIndex;
                partView.InitView(item, fillTexture, isActive);
                partViewList.Add(partView);
                i++;
            }

        }

        private void Clear()
        {
            if (partViewList != null)
                ViewListUtils.ClearViewList(partViewList);
            // Detaching also removes the circle marks added by PartFoundAction, which are not in
            // partViewList.
            partsHolder.transform.DetachChildren();
        }

        public void PartFoundAction(FarkBulPartImgView partView, FBCircleSignView circleSignPrefab)
        {
            var signView = Instantiate(circleSignPrefab, partsHolder.transform, false);
            var signRect = signView.GetComponent<RectTransform>();
            var partSize = partView.rectTr.sizeDelta;
            // The mark is a square on the part's longer side, shifted by half the part size from
            // the part's bottom-left pivot to its centre; a 40 by 60 part at (100, 200) gets a 60
            // by 60 mark at (120, 230).
            var maxLenth = Mathf.Max(partSize.x, partSize.y);
            signRect.sizeDelta = new Vector2(maxLenth, maxLenth);
            var offSetX = partSize.x / 2f;
            var offSetY = partSize.y / 2f;
            signRect.localPosition = (Vector2)partView.rectTr.localPosition + new Vector2(offSetX, offSetY);
        }

        public void OnZoomerTab(Vector2 pos)
        {
            if (FarkBulPlayScene.ins.gameEnd)
                return;
            // Uses the zoomer's last tap position, not pos.
            var screenPoint = zoomer.lastTabScreenPosition;

            // Taps outside the picture are ignored and cost nothing.
            if (!RectTransformUtility.RectangleContainsScreenPoint(targetImg.rectTransform, screenPoint, zoomer.targetCam))
                return;

            foreach (var item in partViewList)
            {
                // The first part whose rectangle holds the tap wins, and the return stops a tap on
                // an already found part from counting as a miss.
                if (RectTransformUtility.RectangleContainsScreenPoint(item.rectTr, screenPoint, zoomer.targetCam))
                {
                    item.OnPartClick();
                    return;
                }

            }
            FarkBulPlayScene.ins.OnWrongClick();
        }

    }
}
