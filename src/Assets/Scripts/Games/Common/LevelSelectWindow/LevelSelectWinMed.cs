/*
 * Opens the level-select window and passes a chosen level on to a listener. ShowWindow clones the
 * window prefab, splits the game model's levels into pages of six item view models, stores the
 * listener and shows the window; OnLevelSelect later forwards the choice and hides that window.
 */
using App.EvneMex;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Mdl.IAP;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.Common.LevelSelectWindow
{
    /// <summary>
    /// GmLevelSelectWindow için bazı bilgileri inject ediyor 
    /// </summary>
    public class LevelSelectWinMed : MonoBehaviour
    {
        public const int PAGE_ITEM_COUNT = 6;


        public GmLevelSelectWindow windowPrefab;

        public GmLevelSelectWindow windowViewRef;

        public LswListenerComp listenerComp;

        private void Awake()
        {

            // The prefab is deactivated here and each clone is activated in ShowWindow.
            windowPrefab.gameObject.SetActive(false);
        }

        // Start is called before the first frame update
        void Start()
        {
            
        }


        public void ShowWindow( LswListenerComp listenerComp, SceneResDm sceneDm , GameAbsDm gameDm)
        {
            windowViewRef =  Instantiate(windowPrefab);
            windowViewRef.gameObject.SetActive(true);
         
            List<GameLevelMenuPageVM> pageList = PrepareLevelList(sceneDm , gameDm);
           
            // The listener passed in replaces the one set on the component, and OnLevelSelect
            // calls it later.
            this.listenerComp = listenerComp;
            windowViewRef.Show(pageList);
        }

        public List<GameLevelMenuPageVM> PrepareLevelList( SceneResDm sceneDm, GameAbsDm data) {

            List<GameLevelMenuPageVM> pageList = new List<GameLevelMenuPageVM>();

            List<GameLevelMenuItemVM> menuItemList = new List<GameLevelMenuItemVM>();

            bool regActive = true;
            if (sceneDm.sceneParams != null)
            {
                // regActive defaults to true when there are no scene params; it is copied into
                // every item and controls the lock and star display.
                regActive = sceneDm.sceneParams.GetBoolValue("regActive", true);
            }
            List<LevelItemModel> models = data.GetLevelItemModels();
   

            // A first page is always added, so zero levels give one empty page; a new page starts
            // when the current one holds six items, so 13 levels give pages of 6, 6 and 1.
            GameLevelMenuPageVM curr = new GameLevelMenuPageVM();
            pageList.Add(curr);
            for (int i = 0; i < models.Count; i++)
            {
                if (curr.items.Count == PAGE_ITEM_COUNT)
                {
                    curr = new GameLevelMenuPageVM();
                    pageList.Add(curr);
                }
                var levelModel = models[i];

                var itemModel = new GameLevelMenuItemVM();
                itemModel.regActive = regActive;
                itemModel.model = levelModel;
                menuItemList.Add(itemModel);
                curr.items.Add(itemModel);


            }

            return pageList;
        }


        public void OnLevelSelect(LevelItemModel model)
        {
            listenerComp.OnLevelSelect(model);
            windowViewRef.Hide();
        }
    }

}
