/*
 * Creates one pagination toggle per menu page and links them to the scroll snap. The existing
 * firstItem stands for page 0, and count-1 clones are added next to it. Switching a toggle on
 * moves the snap view to that toggle's page.
 */
using App.EvneMex;
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Mdl.Reward.RewardViews;
using UnityEngine;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using DG.Tweening;
using DG.Tweening.Core;
using App.Dm;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class LeveMenuPaginationView:MonoBehaviour{
        public LevelPaginationToggle firstItem;
        private List<LevelPaginationToggle> viewList;
        public UnityEngine.UI.Extensions.ScrollSnapBase snapView;
        public void InitView(int count)
        {
            viewList = new List<LevelPaginationToggle>();
            viewList.Add(firstItem);
            // A count of 0 or 1 creates no clones, leaving only firstItem.
            for (int i = 0; i < count-1; i++)
            {
                LevelPaginationToggle comp = Instantiate(firstItem, this.transform, false);
                viewList.Add(comp);
            }

            int j = 0;
            foreach (var v in viewList)
            {
                // Each lambda captures its own copy of j. Capturing j directly would give every
                // listener the final value, equal to the toggle count.
                int local_tmp = j;
                v.onClick.AddListener((val) =>
                {
                    OnToggleClick(val, local_tmp);
                });
                j++;
            }

        }

        /// <summary>
        /// Clicks that leave the toggle off are ignored, so only switching it on changes the page.
        /// </summary>
        private void OnToggleClick(bool val, int index)
        {
            if (val)
            {
                snapView.GoToScreen(index);
            }
        }
    }
}
