/*
 * Holds the text field and audio source that TimeLineMediator drives. It reports ready
 * immediately, and its init and destroy hooks are empty.
 */
using Assets.Scripts.App.Comp;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.FenbetoMvc.Core;
using App.EvneMex;
using App.Dm;
using Lms.Dm;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.timelineUI
{
	public class LmsTimelineView : MonoBehaviour, IMedView, IViewNode
	{
		public Text textView;
		public AudioSource mp3Source;
		public void InitView()
		{
		}

		public bool ViewReady()
		{
			return true;
		}

		public void DestroyView()
		{
		
		}

	}
}
