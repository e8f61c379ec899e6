/*
 * Turns a game's level list into pages of item view models, at most PAGE_ITEM_COUNT items per
 * page, in list order. Each item gets the regActive flag from the scene parameters.
 */
using System.Collections.Generic;
using App.EvneMex;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class LevelMenuDataProvider
    {
        public const int PAGE_ITEM_COUNT = 3;
        
        
        internal List<GameLevelMenuPageVM> Prepare(SceneResDm sceneDm, GameAbsDm data)
        {
            List<GameLevelMenuPageVM> itemVms = new List<GameLevelMenuPageVM>();
            var menuItemVmList = new List<GameLevelMenuItemVM>();
            var regActive = true;
            if (sceneDm.sceneParams != null)
            {
                // Without scene parameters, or without a "regActive" entry, registration stays
                // active.
                regActive = sceneDm.sceneParams.GetBoolValue("regActive",true);
                
            }
            
            var itemModelList = data.GetLevelItemModels();
            
            GameLevelMenuPageVM menuPageVM = new GameLevelMenuPageVM();
            // The first page is added before the loop, so zero levels still produce one empty
            // page.
            itemVms.Add(menuPageVM);
            
            for (int i = 0; i < itemModelList.Count; i++)
            {
                // A new page starts only when the current one is full, so the last page may be
                // partly filled. Example: 7 levels give pages of 3, 3 and 1.
                if(menuPageVM.items.Count == PAGE_ITEM_COUNT){
                    menuPageVM = new GameLevelMenuPageVM();
                    itemVms.Add(menuPageVM);
                }
                LevelItemModel itemModel = itemModelList[i];
                GameLevelMenuItemVM itemVm = new GameLevelMenuItemVM();
                itemVm.regActive = regActive;
                
                itemVm.model = itemModel;

                menuItemVmList.Add(itemVm);
                menuPageVM.items.Add(itemVm);
            }
            return itemVms;
        }
    }
}
