/*
 * Holds a reference to the tab panel; InitManager has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbExTab
{
	public class EbExampleTabManager : MonoBehaviour
	{
		public EbExampleTabPanel tabPanel;

		public void InitManager()
		{
			
		}
	}
}
