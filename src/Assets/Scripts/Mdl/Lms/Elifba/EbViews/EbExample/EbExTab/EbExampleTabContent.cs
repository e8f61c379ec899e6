/*
 * Content panel for one tab. InitContent stores the group model, which Start copies into the label
 * text and background color. Show and Hide fade the CanvasGroup over 0.5 seconds and tell the
 * linked button to scale, so btn must be assigned before either is called. Hide deactivates the
 * object when its fade ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;
using DG.Tweening;

using Lms.Elifba;

namespace Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbExTab
{
	public class EbExampleTabContent : MonoBehaviour
	{
		public int index;
		public Text label;
		public Image bgImg;
		internal EbExampleTabButton btn;
		public CanvasGroup cg;
		public EbExampleGroupModel model;
		Tweener _tween;

		public void InitContent(EbExampleGroupModel _model)
		{
			this.model = _model;
		}

		void Start()
		{
			if (model != null)
			{
				label.text = model.text;
				bgImg.color = model.color;
			}
		}

		internal void Hide()
		{
			KillTween();
			btn.ContentWillHide();
			_tween = cg.DOFade(0f, 0.5f).OnComplete(() =>
			{
				this.gameObject.SetActive(false);
			});
		}

		/// <summary>
		/// Kill(false) does not complete the tween, so a Show that interrupts a Hide stops the
		/// Hide's OnComplete from deactivating the object.
		/// </summary>
		void KillTween()
		{
			if (_tween != null && _tween.IsActive() && _tween.IsPlaying())
			{
				_tween.Kill(false);
			}
		}

		internal void Show()
		{
			KillTween();
			btn.ContentWillShow();
			_tween = cg.DOFade(1f, 0.5f).OnComplete(() =>
			{
				
			});
		}
	}
}
