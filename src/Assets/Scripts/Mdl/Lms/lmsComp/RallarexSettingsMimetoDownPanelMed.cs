/*
 * Shows the settings window's download panel and holds back work until the panel's show animation
 * finishes. ShowView asks the settings mediator to show the panel and subscribes to the view's
 * show-complete event. When that event fires, the handler takes the VideoDownloadPanelMed from the
 * current sub-panel, shows it and runs any queued action. DownloadSceneContent queues the download
 * this way.
 */
using System;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.SettingsWindow;
using Common.Core;

namespace Assets.Scripts.Mdl.Lms.lmsComp
{
	public class RallarexSettingsMimetoDownPanelMed : SmObject
	{
		private RallarexSettingsWindowMed _med;
		private Action onDownloadCompleted = null;
		private Action<Exception> onError = null;


	
		private VideoDownloadPanelMed targetMed;

		private Action readyWaitingAct = null;
	
		public RallarexSettingsMimetoDownPanelMed()
		{
			_med = Facade.ins.GetMediator<RallarexSettingsWindowMed>();
		}


		public void DownloadSceneContent(Action onVideoDownloaded, Action<Exception> onDownloadError)
		{
			ShowView();
			// targetMed is read when the lambda runs, after the animation handler has assigned it,
			// not when the lambda is built.
			readyWaitingAct = () => targetMed.DownloadSceneContent(onVideoDownloaded,onDownloadError);
		}


		public void HideView()
		{
		
			_med.HideView();
		}

		public void ShowView()
		{			
			var lessonDm = LmsDataService.ins.treeDm.groupDm;
			
			_med.ShowAndActivateMimetoDownloadPanel();
		
		
			_med.GetView().OnShowAnimComplete += _view_OnShowAnimComplete;
		}

		private void _view_OnShowAnimComplete()
		{
			var view = _med.GetView();

			// Unsubscribing first means each ShowView subscription handles exactly one animation
			// completion.
			view.OnShowAnimComplete -= _view_OnShowAnimComplete;
		
			targetMed = view.subPanelManager.currPanel.GetComponent<VideoDownloadPanelMed>();
		
			targetMed.ShowView();
			readyWaitingAct?.Invoke();
			// Clearing the action means a queued download runs once, even if the panel is shown
			// again later.
			readyWaitingAct = null;

		}
	}
}
