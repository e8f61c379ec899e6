/*
 * Fills the PC play-list menu with the three sure/dua chapter sets. If no such tree is loaded yet,
 * it initializes the LMS data for that content first. Clicking an item passes its chapter name to
 * the base class's click action. The download button, when assigned, opens the download panel, and
 * the title comes from the service's current tree group.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Assets.Scripts.Mdl.Media.Video.PlayList;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.sureDua.menu
{
	public class SureDuaPcMenuComp : MimetoPcPlayListComp
	{
		public RectTransform surelerHolder;
		public RectTransform dualarHolder;
		public RectTransform asirlerHolder;
		public SureDuaMenuListItemView listItemPrefab;
		public List<SureDuaMenuListItemView> viewList;
		public override void InitComp(global::App.EvneMex.SceneResDm sceneDm)
		{
			var treeDm = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();

			if (treeDm==null) {
				LmsDataService.ins.InitLmsDm(global::App.Dm.LmsName.surelerDualar);
				treeDm = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();
			}
		
			viewList = new List<SureDuaMenuListItemView>();
			listItemPrefab.gameObject.SetActive(false);
		
			BuildList(treeDm.sureler,surelerHolder);
			BuildList(treeDm.dualar,dualarHolder);
			BuildList(treeDm.asirler,asirlerHolder);
		
			
			// Unity's bool conversion treats an unassigned or destroyed button as false, so the
			// listener is skipped in that case.
			if (downButton) {
				downButton.onClick.AddListener(()=>downloadMed.ShowView());
			}
			
			titleLabel.text = LmsDataService.ins.treeDm.groupDm.title;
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
				// Names count up across all three lists, giving each item a unique name such as
				// 0_btn.
				view.name = $"{viewList.Count}_btn";
				viewList.Add(view);
			}
		}

		void OnBtnClick(SureDuaMenuListItemView view)
		{
			// Only the chapter name is passed on, so the handler behind clickAction chooses which
			// content to play.
			clickAction.Invoke(view.model.Name);
		}
	}
}
