/*
 * Builds one user's group list as a coroutine. It hides both row prefabs and creates a CGReg for
 * this user. Then it adds one LMS row per LMS group, each waiting a frame first and wired to
 * parentComp.OpenSubList. Finally it moves the game section title below those rows and adds one
 * game row per game group.
 */
using System.Collections;
using App.EvneMex;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects
{
    public class RwCgListView : MonoBehaviour
    {
        public RectTransform           holder;
        public RWLmsListItemView       lmsListItemPrefab;
        public RwGameListItemView      gameListItemPrefab;
        public RewardWindowListManager parentComp;

        public IEnumerator InitCgList(AlcCookies appData, RegModelHolder regData)
        {
            lmsListItemPrefab.gameObject.SetActive(false);
            gameListItemPrefab.gameObject.SetActive(false);
            // The holder must contain a child named "game_titleItem". It is hidden while the LMS
            // rows are added, so it does not sit above them.
            var gameTitle = holder.Find("game_titleItem");

            gameTitle.gameObject.SetActive(false);
            var userReg = new CGReg(regData, appData.userId);
           
            var sceneTreeDm = ResManager.ins.dm.sceneTree;
            var lmsGroups   = sceneTreeDm.GetAllLmsGroups();
            var gameGroups  = sceneTreeDm.GetAllGameGroups();

            foreach (var itemDm in lmsGroups)
            {
                // Each LMS row loads its group's content tree in InitView, so waiting a frame per
                // row spreads that work out.
                yield return new WaitForEndOfFrame();
                var listItemView = Instantiate(lmsListItemPrefab, holder, false);
                listItemView.gameObject.SetActive(true);
                // listItemView is declared inside the loop, so each click handler opens its own
                // row.
                listItemView.GetComponent<Button>().onClick.AddListener(() =>
                {
                    parentComp.OpenSubList(listItemView);
                });
                var lmsReg = userReg.GetLmsReg(itemDm.name);
                listItemView.InitView(itemDm, lmsReg);
            }
            gameTitle.gameObject.SetActive(true);
            // Making the title the last child places it after every LMS row, and the game rows
            // added next follow it.
            gameTitle.SetSiblingIndex(holder.childCount - 1);
            
            // Game rows are all created in the same frame, with no wait between them.
            foreach (var itemDm in gameGroups)
            {
                var cardListItem  = Instantiate(gameListItemPrefab, holder, false);
                cardListItem.gameObject.SetActive(true);
                var gameReg = userReg.GetGameReg(itemDm.name);
                cardListItem.InitView(itemDm, gameReg);
            }
        }
    }
}
