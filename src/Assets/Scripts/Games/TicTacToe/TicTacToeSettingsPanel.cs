/*
 * Runs a difficulty picker for the game manager in a panel that slides in and out. InitPanel must
 * run first. It stores the manager, hides the panel, and wires each descendant of contentRect
 * whose name contains "diff_" to close the panel and pass its number to OnDiffChanged. Show
 * disables the button of the current difficulty and tweens in. Hide tweens out and deactivates on
 * completion. _isOpen stops either call from running twice in a row.
 */
using App.Dm;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using Common.Extensions;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.TicTacToe
{
	public class TicTacToeSettingsPanel : MonoBehaviour, IRallarexWindow, IViewNode
	{
		public Button mixCatBtn;

		public RectTransform rectTr;

		public RectTransform contentRect;

		private bool _isOpen;



		private TicTacToeGameManager gameRef;



		private List<Button> diffButtons;


		public bool IsOpen => _isOpen;

		void Start()
		{
		}

		public void InitPanel(TicTacToeGameManager gm)
		{
			gameRef = gm;
			diffButtons = new List<Button>();
			gameObject.SetActive(false);
			contentRect.gameObject.Descendants(x => x.name.IndexOf("diff_") > -1).ForEach(x =>
			{
				var b = x.GetComponent<Button>();
				if (b)
				{
					Debug.Log("name : " + b.name);
					// The number is the text after the first underscore, so "diff_3" gives 3. A
					// name like "diff_x" makes int.Parse throw, which ends the wiring loop.
					var diffNo = int.Parse(b.name.Split('_')[1]);
					b.onClick.AddListener(() =>
					{
						this.Hide();
						gameRef.OnDiffChanged(diffNo);
					});
				}
			});


		}

		public void Show(bool useTween = true)
		{
			if (_isOpen)
				return;
			_isOpen = true;
			gameObject.SetActive(true);
			SetHideShowPos();
			contentRect.gameObject.Descendants(x => x.name.Contains("diff_")).ForEach(x =>
			{
				var b = x.GetComponent<Button>();
				if (b)
				{
					// For example, with gameRef.diff 2 only "diff_2" is disabled, and the rest are
					// re-enabled.
					if (x.name == "diff_" + gameRef.diff)
					{
						b.interactable = false;
					}
					else
					{
						b.interactable = true;
					}
				}
			});


			// Starts from the hidden offset each time, so the panel always slides down from above
			// rather than from wherever the last tween left it. A hide still running is killed
			// first, so its completion does not deactivate the reopened panel.
			rectTr.DOKill();
			rectTr.DOAnchorPosY(hidePosY, showPosY, 1f).SetEase(Ease.OutBack);
		}

		/// <summary>
		/// These stay at their defaults until Show calls SetHideShowPos. Hide can't use them
		/// earlier because _isOpen is false until Show sets it.
		/// </summary>
		float showPosY = 0, hidePosY;
		void SetHideShowPos()
		{
			showPosY = -65f;
			hidePosY = 600;
		}

		public void Hide(bool useTween = true)
		{
			if (!_isOpen)
				return;
			_isOpen = false;
			rectTr.DOAnchorPosY(hidePosY, 1f).SetEase(Ease.OutBack).
				OnComplete(() =>
				{
					gameObject.SetActive(false);
				});
		}
	}
}
