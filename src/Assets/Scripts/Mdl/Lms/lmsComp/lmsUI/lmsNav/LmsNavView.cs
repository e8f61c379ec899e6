/*
 * Holds the navigation bar's four buttons for LmsNavMediator to wire up. It reports ready
 * immediately, and its destroy hook does nothing.
 */
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.FenbetoMvc.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav
{
	public class LmsNavView : MonoBehaviour, IMedView, IViewNode
	{
		public Button prevButton;
		public Button nextButton;
		public Button homeButton;
		public Button listButton;

		public void DestroyView() { }

		public bool ViewReady() {
			return true;
		}

		#region Unity

		void Awake() {

		}
#endregion
	}
}
