/*
 * Builds the word list shown beside the grid. InitListView clears the previous items, clones the
 * prefab once per word entity in entityList order, and then hides the prefab. WordFoundAction
 * finds the item whose model is that exact entity and plays its found animation.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.cumleKurma.gameObjects;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using UnityEngine;

namespace Assets.Scripts.Games.SearchPuzzle.gameUI
{
    public class SpListView : MonoBehaviour
    {
        public SpListItemView itemPrefab;
        public RectTransform itemHolder;
        public List<SpListItemView> viewList;

        void Start()
        {
        }

        public void WordFoundAction(SPWordEntity wordEntity)
        {
            // Matches by reference. More than one match makes SingleOrDefault throw, and no match
            // gives null, on which the next line fails.
            var view = viewList.SingleOrDefault(x => x.model == wordEntity);
            view.EntityFoundAction();
        }

        public void InitListView(SearchPuzzleGridDm gridDm)
        {
            ViewListUtils.ClearViewList(viewList);
            viewList = new List<SpListItemView>();

            foreach (var entity in gridDm.entityList)
            {
                var view = Instantiate(itemPrefab, itemHolder, false);
                // Clones copy the prefab's active state, and the prefab is hidden after the first
                // build, so each clone is shown explicitly.
                view.gameObject.SetActive(true);
                view.InitItem(entity);
                viewList.Add(view);
            }

            itemPrefab.gameObject.SetActive(false);
        }
    }
}
