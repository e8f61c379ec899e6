/*
 * Mediates the LMS navigation bar. It wires the prev, next, home and list buttons to scene
 * commands and keeps the arrows in step with the current chapter's position. The view is
 * lazy-loaded from the Lms/Ui resource folder and is not single. Prev and next take a node from
 * the current chapter and fire a command that loads its screen. Home and list first tell the data
 * service about the exit, then fire commands that leave.
 */
using Assets.Scripts.App.Comp;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Lms.Services;
using App.EvneMex;
using App.Dm;
using Lms.Dm;
using UniRx;
using UnityEngine;
using IMediator = Assets.Scripts.Common.FenbetoMvc.Core.IMediator;

namespace Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav
{

	public class LmsNavMediator : PrefabMediator<LmsNavView>, IMediator {
		public const string NAME = "LmsNavView";
		public override bool IsSingle => false;

		public override bool LazyLoad => true;

		/// <summary>
		/// This flag is only read in OnViewCreated, so it must be set false before the view is
		/// created for home and list to start hidden.
		/// </summary>
		internal bool topUIActive = true;
		public LmsNavMediator():base("LmsNavView", ViewSetMethod.SceneOrResFolder) {
			resFolder = "Lms/Ui";
		}


		public LmsContentChapter currChapter => LmsDataService.ins.currChapter;

		public override void OnViewCreated()
		{
			base.OnViewCreated();

			// AddTo ties each click subscription to the view's GameObject, so the subscriptions
			// end when that object is destroyed.
			view.prevButton.OnClickAsObservable().Subscribe(_ => {
				PrevBtnAction();
			}).AddTo(view);
			view.nextButton.OnClickAsObservable().Subscribe(_ => {
				NextBtnAction();
			}).AddTo(view);
			view.homeButton.OnClickAsObservable().Subscribe(_ => {
				HomeBtnAction();
			}).AddTo(view);
			view.listButton.OnClickAsObservable().Subscribe(_ => {
				ListBtnAction();
			}).AddTo(view);
            
			// The arrows are set once from the chapter's position when the view appears.
			UpdateArrowsStations();

			if (!topUIActive) {
				HideTopUI();
			}
			
			Debug.Log($" _______________****delayed call seys _________________________________ ***  000 === ??? ---");
		}

		System.Collections.IEnumerator DelayedInit()
		{
			yield return new WaitForSeconds(0.5f);
			UpdateArrowsStations();
			Debug.Log($"delayed call seys _________________________________ ***  000 === ??? ---");
			
		}	
		void HomeBtnAction()
		{ 
			LmsDataService.ins.OnLmsExit();
			// The data service is notified before the command fires, so its exit handling runs
			// before the scene change begins.
			this.FireCommand<SceneCommand>(new SceneCommand(){action = SceneAction.BacktoMapMenu});
		} 
        
		void ListBtnAction() {
			LmsDataService.ins.OnChapterExit();
			this.FireCommand<SceneCommand>(new SceneCommand(){action = SceneAction.ExitLmsContent});
		}

		void PrevBtnAction() {
			Debug.Log($"prev action 33");
			// The node returned by the chapter supplies the screen key that the load command
			// opens. The arrows are not refreshed in this method.
			var targetDm = currChapter.ShiftContentNode();
			var nodeKey = targetDm.GetScreenKey();

			this.FireCommand<SceneCommand>(new SceneCommand(){sceneKey = nodeKey,action = SceneAction.LoadLmsContent});
		}

		void NextBtnAction() {
			Debug.Log($"next action 44");
			// The chapter returns the following node, and that node's screen key becomes the
			// target of the LoadLmsContent command.
			var nodeKey = currChapter.PopContentNode().GetScreenKey();
			
			
			this.FireCommand<SceneCommand>(new SceneCommand(){sceneKey = nodeKey,action = SceneAction.LoadLmsContent});
		}

		internal void HideTopUI()
		{
			view.homeButton.gameObject.SetActive(false);
			view.listButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides next at the chapter's end and prev at its beginning. Each arrow's GameObject is
		/// toggled, together with the enabled flag for next and the interactable flag for prev.
		/// </summary>
		public void UpdateArrowsStations() {

			if (currChapter.EndOfChapter()) {
				view.nextButton.enabled = false;
				view.nextButton.gameObject.SetActive(false);
			} else {
				view.nextButton.enabled = true;
				view.nextButton.gameObject.SetActive(true);
			}

			if (currChapter.BeginningOfChapter()) {
				view.prevButton.gameObject.SetActive(false);
				view.prevButton.interactable = false;
			} else {
				view.prevButton.gameObject.SetActive(true);
				view.prevButton.interactable = true;
			}
		}
	}
}
