/*
 * Each frame, places this rect above the check image. The image's displayed height is derived from
 * its rect width and the sprite texture's aspect ratio, and this rect's y is set to that height
 * plus the image's y plus offY.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

using Lms.Elifba;

namespace Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbPostitParts
{
	public class EbPostitFixedSpot : MonoBehaviour
	{
		public RectTransform rectTr;
		public RectTransform checkImgRect;
		public Image checkImg;
		public float offY = 15;

		void Update()
		{
			if (checkImgRect && checkImg.sprite)
			{
				var size = checkImgRect.rect.size;
				var rectW = checkImgRect.rect.size.x;
				var txWidth = checkImg.sprite.texture.width;
				var txHeight = checkImg.sprite.texture.height;
				// Example: a width of 100 with a 200x300 texture gives 150; with posY 20 and offY
				// 15, newY is 185.
				var rectH = rectW * txHeight / txWidth;

				var posY = checkImgRect.anchoredPosition.y;
				var newY = rectH + posY + offY;

				var anchP = this.rectTr.anchoredPosition;
				anchP.y = newY;
				this.rectTr.anchoredPosition = anchP;

			}
		}
	}
}
