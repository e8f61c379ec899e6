/*
 * Cycles a button through the three play modes, updates its localized label, and reports each
 * choice through onChange. SetMode syncs the toggle from outside without raising onChange.
 */
using App.Dm;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Common.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.sureDua.menu
{
	public class SureDuaPlayModeToggle : MonoBehaviour
	{
		public System.Action<SureDuaPlayMode> onChange;
		public Text label;
		
		public Button btnComp;
		private int currIndex = 0;
		public SureDuaPlayMode currMode;
		void Start()
		{
			btnComp.onClick.AddListener(OnBtnClick);
			// The inspector-set mode seeds the index that clicks advance from.
			currIndex = (int) currMode;
			UpdateLabel();
		}

		private void OnBtnClick()
		{
			// The index wraps 0, 1, 2, 0, so the modes must be the enum values 0 to 2. From 2, the
			// next click gives 0.
			currIndex++;
			if (currIndex==3) {
				currIndex = 0;
			}
			var dm = (SureDuaPlayMode) currIndex;


			currMode = dm;
			
			onChange?.Invoke(dm);

			UpdateLabel();
		}


		public void SetMode(SureDuaPlayMode playMode)
		{
			// currIndex is not changed here, so the next click advances from the index set in
			// Start or by the last click.
			if (currMode != playMode) {
				currMode = playMode;
				UpdateLabel();
			}
		}

		void UpdateLabel()
		{
			var lb = "";

			// Any value outside the three modes leaves the label empty.
			switch (currMode) {
				case SureDuaPlayMode.Quran:
					lb = LangDm.TLcl("arapca","Arapça");
					break;
				case SureDuaPlayMode.Meal:
					lb = LangDm.TLcl("meal","Meal");
					break;
				case SureDuaPlayMode.QuranMeal:
					lb = LangDm.TLcl("quran_meal","Arapça+Meal");
					break;
			}

			label.text = lb;
		}
	}
}
