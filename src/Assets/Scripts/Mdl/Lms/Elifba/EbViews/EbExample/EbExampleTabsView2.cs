/*
 * Logs the screen position of each pointer click on its object; Start, Awake and OnClick have
 * empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample
{
	public class EbExampleTabsView2 : MonoBehaviour, IPointerClickHandler
	{
		public RectTransform rectTr;

		void Start()
		{
		}	

		void OnClick()
		{
		}


		void Awake()
		{
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			Debug.Log(eventData.position);
		}
	}
}
