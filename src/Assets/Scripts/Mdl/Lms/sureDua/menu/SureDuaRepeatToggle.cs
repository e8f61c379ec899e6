/*
 * Flips a repeat flag on each button click, shows the matching icon and localized label, and
 * reports the new value through onChange.
 */
using System;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.sureDua.menu
{
	public class SureDuaRepeatToggle : MonoBehaviour
	{
		public Image repeatIcon;
		public Image linearIcon;
		public Text label;
		public bool repeatOn = false;
		public Action<bool> onChange;
		public Button btnComp;
		// Start is called before the first frame update
		void Start()
		{
			btnComp.onClick.AddListener(ClickAction);
			// The label and icons are first set from the inspector value of repeatOn.
			UpdateLabel();
		}

		public void ClickAction()
		{
			repeatOn = !repeatOn;
			// The label and icons update before listeners run, so listeners see the view already
			// in its new state.
			UpdateLabel();
			onChange?.Invoke(repeatOn);
		}

		void UpdateLabel()
		{
			if (!repeatOn) {
				label.text = LangDm.TLcl("siradan_oku", "Sıradan Oku");
				repeatIcon.gameObject.SetActive(false);
				linearIcon.gameObject.SetActive(true);
			} else {
				label.text = LangDm.TLcl("tekrarli_oku", "Tekrarlı Oku");
				repeatIcon.gameObject.SetActive(true);
				linearIcon.gameObject.SetActive(false);
			}
		}
	}
}
