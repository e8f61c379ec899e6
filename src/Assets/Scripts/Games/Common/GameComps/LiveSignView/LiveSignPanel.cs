/*
 * Shows a row of life icons and removes them from the last one backwards. InitItems clears any
 * earlier icons, clones prefabView into container once per life and queues a 0.75 s scale-up for
 * each in a single sequence. PickLive hides the icon at currIndex and moves one step left,
 * returning false once none remain.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.Utils.Display;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.LiveSignView
{
    public class LiveSignPanel : MonoBehaviour
    {
        public Image healthBar;
        public int remainingLive;
        public LiveSignView prefabView;
        public GameObject container;
        public int totalLive = 7;

        List<LiveSignView> viewList;

        public int currIndex = 0;

        public void Start()
        {
            // The template stays hidden; InitItems activates each clone.
            prefabView.gameObject.SetActive(false);
        }

        public void InitItems(int totalLiveCount)
        {
            // Points at the last icon, so lives are taken from right to left.
            currIndex = totalLiveCount - 1;

            if (viewList!=null)
            {
                ViewListUtils.ClearViewList(viewList);
            }

            totalLive = totalLiveCount;
            viewList = new List<LiveSignView>();

            var sequence = DOTween.Sequence();
            for (var i = 0; i < totalLive; i++)
            {
                var newLive = Instantiate(this.prefabView, container.transform, false);
                newLive.gameObject.SetActive(true);
                viewList.Add(newLive);

                newLive.transform.localScale = new Vector3(0f, 0f, 0f);

                sequence.Append(newLive.transform.DOScale(1f,0.75f));

                if (i < (totalLive - 1))
                {
                    sequence.AppendInterval(-0.6f);
                }
            }
        }

        public bool PickLive()
        {
            // Example with 3 lives: the first three calls hide indexes 2, 1 and 0 and return true;
            // the fourth call returns false.
            if(currIndex >= 0)
            {
                viewList[currIndex].HideSign();
                currIndex--;

                return true;
            }

            return false;
        }
    }
}
