/*
 * Fades the off icon out over 0.4 seconds when selected and back in when deselected, using
 * DOTween.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Assets.Scripts.Mdl.Lms.Elifba.EbPaging.PagingUI
{
	public class EbToggleHelperComp : MonoBehaviour
	{
		public Image offIcon;

		public void OnSelect(bool state)
		{
			if(state)
				this.offIcon.DOFade(0f, 0.4f);
			else
				this.offIcon.DOFade(1f, 0.4f);
		}
	}
}
