/*
 * Builds the sure/dua menu scene. It makes one list per chapter set, copies each list as a page
 * into a horizontal scroll snap, and shows the portrait canvas or the landscape holder depending
 * on screen shape. SetSceneDm drives the build, and Start and OnDestroy add and remove the
 * size-change handlers. Clicking an item in either copy fires a content-play command for the
 * chapter's first or second content, depending on the play mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Mdl.Lms.lmsComp;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Common.Core;
using Lms.Dm;
using Tayx.Graphy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Mdl.Lms.sureDua.menu
{
	public class SureDuaMenuScene : MonoBehaviour, IScene {
		public RectTransform surelerHolder;
		public RectTransform dualarHolder;
		public RectTransform asirlerHolder;
		public SureDuaMenuListItemView listItemPrefab;
		public HorizontalScrollSnap horizontalScroll;
		public LmsSharedAssetsProvider sharedAssetsProvider;	
		public Canvas potraitCanvas;
		public GameObject landSpaceHolder;
		public List<SureDuaMenuListItemView> viewList;
		void Start() {
			
			SizeChangeHandler.RegisterOrientationEvent(OnOrientationChange);
			SizeChangeHandler.RegisterResolutionEvent(OnResolutionChange);

		}

		/// <summary>
		/// Unregistering here stops the size-change handlers from calling into this scene after it
		/// is destroyed.
		/// </summary>
		void OnDestroy() {
			SizeChangeHandler.UnregisterOrientationEvent(OnOrientationChange);
			SizeChangeHandler.UnregisterResolutionEvent(OnResolutionChange);
		}

		private void OnResolutionChange(Vector2 obj)
		{
			// Width greater than height counts as landscape, so a square screen is treated as
			// portrait.
			if (obj.x > obj.y) {
				potraitCanvas.gameObject.SetActive(false);
				landSpaceHolder.gameObject.SetActive(true);
			} else {
				potraitCanvas.gameObject.SetActive(true);
				landSpaceHolder.gameObject.SetActive(false);
			}
		}

		private void OnOrientationChange(ScreenOrientation val)
		{
			
			if (val == ScreenOrientation.Portrait || val == ScreenOrientation.PortraitUpsideDown) {
				potraitCanvas.gameObject.SetActive(true);
				landSpaceHolder.gameObject.SetActive(false);
			} else {
				potraitCanvas.gameObject.SetActive(false);
				landSpaceHolder.gameObject.SetActive(true);
			}
		}

		public void SetSceneDm(SceneResDm sceneDm) {
			var treeDm = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();
			viewList = new List<SureDuaMenuListItemView>();
			// The template stays inactive, and each clone is activated on its own.
			listItemPrefab.gameObject.SetActive(false);
			
			BuildList(treeDm.sureler,surelerHolder);
			BuildList(treeDm.dualar,dualarHolder);
			BuildList(treeDm.asirler,asirlerHolder);

			// Applies the layout once from the current screen size rather than waiting for a
			// change event.
			OnResolutionChange(new Vector2(Screen.width,Screen.height));
		}

		private void BuildList(List<LmsContentChapter> dmList,RectTransform holder)
		{
			var content = holder.FindChildByRecursive("Content");
			if (content==null) {
				Debug.LogError("scroll content bulunamadı");
				return;
			}
			
			foreach (var chapterDm in dmList) {
				
				var view = Object.Instantiate(listItemPrefab, content, false);
				view.gameObject.SetActive(true);
				view.InitView(chapterDm);
				view.GetComponent<Button>().onClick.AddListener(()=>OnBtnClick(view));
				// Names are running counts across all three lists (0_btn, 1_btn, and so on).
				// AddHorizontalPage relies on their uniqueness to map cloned items back to the
				// originals.
				view.name = $"{viewList.Count}_btn";
				viewList.Add(view);
			}

			// The page is cloned after the items are added, so the clone contains them.
			AddHorizontalPage(holder);
		}

		void OnBtnClick(SureDuaMenuListItemView view)
		{
			var target = 0;
			var treeDm = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();

			// Meal plays content 1. Every other mode starts from content 0, which matches the
			// first entry each mode puts in the tree's linear list.
			if (treeDm.playMode==SureDuaPlayMode.Meal) {
				target = 1;
			}
			var contentKey = view.model.contentList[target].sceneNode.key;
			
			Debug.Log($"______________________________ index  : {target}   :  {contentKey}");
			Facade.ins.Fire(new ContentPlayCommand() {chapterName = view.model.Name,contentName = contentKey});
			
		}

		private void AddHorizontalPage(RectTransform holder)
		{
			// The holder is cloned under a new full-stretch RectTransform with 22-unit side
			// insets, and that wrapper becomes a scroll page.
			var go = new GameObject();
			go.AddComponent<RectTransform>();
			var surelerClone1 = (RectTransform)Object.Instantiate(holder, go.transform, false);
			var rt = surelerClone1.transform as RectTransform;
			rt.anchorMin = new Vector2(0,0);
			rt.anchorMax = new Vector2(1,1);
			rt.offsetMin = new Vector2(22, 0);
			rt.offsetMax = new Vector2(-22, 0);
			horizontalScroll.AddChild(go);

			var childArray = rt.transform.GetComponentsInChildren<SureDuaMenuListItemView>();
			foreach (var item in childArray) {
				// Instantiating the holder keeps the child names, so each copy finds its original
				// by name and its click reports the original view. SingleOrDefault needs those
				// names to be unique.
				var refView = viewList.SingleOrDefault(x => x.name == item.gameObject.name);
				item.GetComponent<Button>().onClick.AddListener(()=>OnBtnClick(refView));
			}
		}

		


		public void OpenDownPanel() {
			// The provider always returns a mediator, creating one on first use, so this call
			// shows the download panel.
			sharedAssetsProvider.videoDownMed?.ShowView();
		}
		
		public void DestroyScene() { }

		public GameObject GetGameObject() {
			return gameObject;
		}

		public SceneResDm GetSceneResDm() {
			return null;
		}
	}
}
