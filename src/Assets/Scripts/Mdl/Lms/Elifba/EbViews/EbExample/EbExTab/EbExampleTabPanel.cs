/*
 * Builds and switches the tabs of an example page. InitPanel creates one content and button pair
 * per group from prefabs and wires each click to OnTabBtnClick with that tab's index. A switch
 * hides the current content, shows the new content and highlights the grid buttons in its group. A
 * switch from a button click also plays the group's sound and moves the page view's selection.
 * OnExButtonClick works the other way, switching to the tab of a clicked grid button's first
 * group, without sound.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using Lms.Elifba;
using Lms.Elifba.EbExample;

using Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbPostitParts;
using Lms.Elifba.EbParts.EbExampleButtons;

namespace Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbExTab
{
	public class EbExampleTabPanel : MonoBehaviour
	{
		public List<EbExampleTabContent> tabContents;
		public List<EbExampleTabButton> tabButtonList;

		public RectTransform contentHolder;
		public RectTransform tabButonsHolder;
		public RectTransform mainRect;

		public EbExampleTabContent visibleContent;

		public EbExampleTabContent contentPrefab;
		public EbExampleTabButton btnPrefab;

		/// <summary>
		/// Keeps the prefabs inactive; clones copy that state, so AddTab activates buttons
		/// explicitly and only the first content.
		/// </summary>
		void Awake()
		{
			contentPrefab.gameObject.SetActive(false);		
			btnPrefab.gameObject.SetActive(false);		
		}

		void Start()
		{
		}

		public void InitPanel(EbExamplePanelModel parentModel)
		{
			tabContents = new List<EbExampleTabContent>();
			tabButtonList = new List<EbExampleTabButton>();

			foreach(var mdl in parentModel.groupList)
			{
				AddTab(mdl);
			}
		}

		public void AddTab(EbExampleGroupModel contentModel)
		{
			// The index is the count before adding, so tabContents and tabButtonList stay aligned
			// index by index.
			var index = this.tabButtonList.Count;

			var content = Instantiate<EbExampleTabContent>(contentPrefab, contentHolder, false);
			content.index = index;
			content.InitContent(contentModel);
			this.tabContents.Add(content);

			var button = Instantiate<EbExampleTabButton>(btnPrefab, tabButonsHolder, false);
			content.btn = button;
			button.InitButton(index, contentModel);
			button.gameObject.SetActive(true);
			this.tabButtonList.Add(button);

			// Only the first tab is activated. It is not stored in visibleContent; the first
			// switch to another tab hides it.
			if (index == 0)
			{
				content.gameObject.SetActive(true);
			}

			// The lambda captures this call's local index, so each button switches to its own tab.
			button.button.onClick.AddListener(
				() =>
				{
					this.OnTabBtnClick(index, true);
				}
			);
		}

		void OnTabBtnClick(int index, bool triggerSound = false)
		{
			var tab = this.tabContents[index];
			var btn = this.tabButtonList[index];

			// hide visibleContent
			if (visibleContent)
			{
				visibleContent.Hide();
			}
			else if (tabContents[0] != tab)
			{
				tabContents[0].Hide();
			}

			// show next selected content
			this.visibleContent = tab;
			this.visibleContent.gameObject.SetActive(true);
			this.visibleContent.Show();
			HiglightButtons(tab.model);

			// play sound
			// assuming page view & model present
			
			if(!string.IsNullOrEmpty(tab.model.soundName)  & triggerSound)
			{
				var view = ElifbaPageManagerScene.instance.currentPageView as EbExamplePageView;
				
				if (view.soundPlayer.player.isPlaying)
				{
					view.soundPlayer.player.Pause();
				}

				Debug.Log("tab id " + tab.model.id);

				// When no button belongs to the group, the index is -1.
				var firstMatch = view.model.exampleModel.buttonVmList.Where(x => x.groups.Contains(tab.model.id)).FirstOrDefault();
				var firstIndex = firstMatch != null ? firstMatch.index : -1;
				if (firstIndex > -1)
				{
					view.UpdateSelectedItemWithoutSoundTrigger(firstIndex);
				}

				view.soundPlayer.player.Play(tab.model.soundName);

				if (firstIndex > -1)
				{
					// The stored index is one below the match, for example 2 when the first
					// matching button has index 3.
					var exIndex = firstIndex - 1;
					EbExamplePageView.currentExIndex = exIndex;
					view.soundPlayer.player.currIndex = exIndex;
				}

			}
			
		}

		/// <summary>
		/// Selects every grid button whose groups include the group id and deselects all the
		/// others, including buttons with null groups.
		/// </summary>
		void HiglightButtons(global::Lms.Elifba.EbExampleGroupModel groupDm)
		{
			var view = ElifbaPageManagerScene.instance.currentPageView as global::Lms.Elifba.EbExample.EbExamplePageView;
			var gridView = view.gridView;
			var m = view.model;
			foreach (var gridButton in gridView.buttonList)
			{
				if (gridButton.model.groups != null && gridButton.model.groups.Contains(groupDm.id))
				{
					gridButton.GroupSelectAction(groupDm);
				}
				else
				{
					gridButton.GroupDeSelectAction();
				}
			}
		}


		// trigger tab switch by action of exButton clicking
		public void OnExButtonClick(List<EbExampleBaseButton> buttonList, EbExampleBaseButton btn)
		{
			// Only the first group of the clicked button is used. SingleOrDefault throws if two
			// tabs share that id, and no switch happens when the tab is already visible.
			if (btn.model.groups != null && btn.model.groups.Count() > 0)
			{
				var firstGroupID = btn.model.groups.First();
				var selectedTab = this.tabContents.SingleOrDefault(x => x.model.id == firstGroupID);

				if (selectedTab)
				{
					var grModel = selectedTab.model;
					if (this.visibleContent != selectedTab)
					{
						this.OnTabBtnClick(selectedTab.index);
					}
				}
			}

		}

	}
}
