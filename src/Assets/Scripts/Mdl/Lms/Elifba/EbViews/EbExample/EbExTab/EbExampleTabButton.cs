/*
 * Button for one example-group tab. InitButton stores the tab's index and group color and sets the
 * title only when the model has one. Start later paints colorImage with the stored color, so
 * InitButton must run before Start. ContentWillShow and ContentWillHide scale the wrapper
 * vertically to 1.4 or back to 1 over 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;
using DG.Tweening;

using Lms.Elifba;

namespace Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbExTab
{
	public class EbExampleTabButton : MonoBehaviour
	{
		public Button button;
		public RectTransform rect;
		public int index;
		public Color color;
		public Image colorImage;
		public RectTransform wrapperRect;
		public Text titleLabel;

		void Start()
		{
			colorImage.color = color;
		}

		internal void ContentWillHide()
		{
			wrapperRect.DOScaleY(1f, 0.1f);
		}

		internal void ContentWillShow()
		{
			wrapperRect.DOScaleY(1.4f, 0.1f);
		}

		internal void InitButton(int index, EbExampleGroupModel contentModel)
		{
			this.index = index;
			this.color = contentModel.color;

			// edit label if opt
			if (titleLabel && !string.IsNullOrEmpty(contentModel.title))
			{
				titleLabel.text = contentModel.title;
			}
		}
	}
}
