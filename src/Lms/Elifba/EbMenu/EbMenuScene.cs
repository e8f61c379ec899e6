/*
 * Builds the elifba and tecvid lesson lists from the LMS tree, one row per chapter of each set,
 * and scrolls each list to its bookmarked row. Clicking a row records it as last visited for its
 * group and fires ContentPlayCommand; when the chapter isn't accessible, it runs IAPDialogTrigger
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using Lms.Elifba.EbParts;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lms.Elifba.EbMenu
{
	public class EBMenuScene : MonoBehaviour, IScene
	{
		public EbMenuItemView menuItemPrefab;

		public RectTransform ebRectHolder, tcRectHolder;


		public void SetSceneDm(SceneResDm sceneDm)
		{
			StartCoroutine(BuildListMenu("elifba", ebRectHolder));
			StartCoroutine(BuildListMenu("tecvid", tcRectHolder));
			// Each coroutine clones all its rows before its first yield, so the clones copy the
			// prefab while it is still active; it is hidden only afterwards.
			menuItemPrefab.gameObject.SetActive(false);
		}

		private IEnumerator BuildListMenu(string groupKey, RectTransform rectHolder)
		{
			var tree = LmsDataService.ins.treeDm;
			var chapters = tree.groupDm.childGroups;
			var chaptersBySetName = tree.GetChaptersBySetName(groupKey);
			var itemIndex = 1;
			EbMenuItemView snapToView = null;
			foreach (var item in chaptersBySetName)
			{
				var menuItem = Instantiate(menuItemPrefab, rectHolder, false);
				menuItem.InitView(itemIndex, item,groupKey);
				// The foreach variable is fresh on each iteration, so each listener keeps its own
				// chapter.
				menuItem.GetComponent<UnityEngine.UI.Button>().onClick
					.AddListener(() => { BtnClickAction(item, groupKey); });
				
				if (menuItem.isLastVisitedItem)
				{
					snapToView = menuItem;
				}
				itemIndex++;
			}

			// Waiting a frame lets the layout place the rows before the list scrolls to one of
			// them.
			yield return new WaitForEndOfFrame();
			if (snapToView)
			{
				var comp = rectHolder.parent.parent.GetComponent<ExExampleGridScrollRect>();
				var targetTransform = snapToView.transform as RectTransform;
				comp.OnItemSelected(targetTransform);
			}
		}

		private void BtnClickAction(LmsContentChapter item,string groupKey)
		{
			// In the editor, locked chapters open too.
			if (item.accessibleMode == AccessibleMode.Accessible || UnityEngine.Application.isEditor)
			{
				var strList = item.Name;
				if (groupKey == "elifba")
				{
					CookieHelper.appCookie.lastVisitedEbLesson = strList;
				}
				else
				{
					CookieHelper.appCookie.lastVisitedTcLesson = strList;
				}

				Facade.ins.Fire<ContentPlayCommand>(new ContentPlayCommand {chapterName = strList});
			}
			else
			{
				var dialogTrigger = new IAPDialogTrigger(() => { }, () => { });
				dialogTrigger.LmsContentTriggerAction();
			}
		}


		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public SceneResDm GetSceneResDm()
		{
			return null;
		}

		public void DestroyScene()
		{
		}
	}
}
