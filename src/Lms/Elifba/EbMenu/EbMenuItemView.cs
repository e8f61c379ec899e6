/*
 * Fills one lesson menu row from its chapter: the title and number, a progress sprite, a bookmark
 * when it is the last lesson visited for its group, and a lock overlay when the chapter isn't
 * accessible.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;

namespace Lms.Elifba.EbMenu
{
	public class EbMenuItemView : MonoBehaviour
	{
		 public Sprite startImg_1_ref;
	    public Sprite startImg_2_ref;
	    public Sprite startImg_3_ref;

		public Image startBgImg;
		public Text label, numLabel;	
		public RectTransform bookmarkRect;
		public bool isLastVisitedItem;
		public RectTransform lockLayer;

		public void InitView(int index, LmsContentChapter model,string groupKey)
		{
			label.text = model.groupDm.title;
			numLabel.text = index.ToString();
			var ratio = model.chapterRegDm.GetChunkProgress();
			// The highest threshold reached wins, so a ratio of 0.7 selects the second sprite;
			// under 0.3 the prefab's sprite is left as it is.
			if (ratio >= 0.9f)
			{
				startBgImg.sprite = startImg_3_ref;
			}else if (ratio >= 0.6f)
			{
				startBgImg.sprite = startImg_2_ref;
			}else if (ratio >= .3)
			{
				startBgImg.sprite = startImg_1_ref;
			}

			// && binds before ||, so each group key is checked only against its own cookie field;
			// any other key clears the bookmark.
			if (groupKey == "elifba" && CookieHelper.appCookie.lastVisitedEbLesson == model.groupDm.name
			 || groupKey == "tecvid" && CookieHelper.appCookie.lastVisitedTcLesson == model.groupDm.name)
			{
				bookmarkRect.gameObject.SetActive(true);
				isLastVisitedItem = true;
			}
			else
			{
				bookmarkRect.gameObject.SetActive(false);
				isLastVisitedItem = false;
			}

			if (lockLayer)
			{
				
				if (model.accessibleMode == AccessibleMode.Accessible)
				{
					lockLayer.gameObject.SetActive(false);
				}
				else
				{
					lockLayer.gameObject.SetActive(true);
				}
				
			}
		}
	}
}
