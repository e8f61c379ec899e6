/*
 * Acts as the application's central facade. Initialize publishes the instance through the static
 * ins, registers a handler for each of six command types, and then registers the scene mediators.
 * One of those mediators is built from a MessageBoxView prefab. Scene transitions reach it in two
 * halves, SceneWillUnload before the old scene goes and SceneDidLoad after the new one arrives,
 * and each passes the scene record on to the mediator container or to SceneMediator. Destroy tears
 * down the base facade before clearing ins.
 */
using System.Collections.Generic;
using App.Comp;
using App.Core;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.timelineUI;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.Reward;
using Assets.Scripts.Mdl.SettingsWindow;
using UnityEngine;

namespace App.EvneMex
{
    public class Facade : FenbetoFacade,ISingletion
    {
        public Facade(List<GameObject> _prefabs) : base(_prefabs)
        {
        }
        
        public static Facade ins { get; private set; }


        public void Initialize()
        {
            // Set first, so ins is already available when each handler and mediator below is
            // registered.
            ins = this; 

            this.RegisterHandler<SceneCommand.SceneChangeHandler, SceneCommand>(true, true);
            this.RegisterHandler<LmsStartCommand.Handler, LmsStartCommand>(true, true);
            this.RegisterHandler<GameStartCommand.Handler, GameStartCommand>(true, true);
            this.RegisterHandler<ContentPlayCommand.Handler, ContentPlayCommand>(true, true);
            this.RegisterHandler<BackButtonCommand.Handler, BackButtonCommand>(true, true);
            this.RegisterHandler<RestartCommand.Handler, RestartCommand>(true, true);
            
            InitPrefabMediators();
            
        }

        void InitPrefabMediators()
        {
            // Only the message box mediator receives a prefab, looked up from the list given to
            // the constructor; the others are registered with null.
            medContainer.RegisterMed(new MusicBoxMediator(),null);
            medContainer.RegisterMed(new MessageBoxMed(),GetPrefab<MessageBoxView>());
            medContainer.RegisterMed(new RallarexSettingsWindowMed(),null);
            medContainer.RegisterMed(new LmsNavMediator(),null);
            medContainer.RegisterMed(new TimeLineMediator(),null);
        }
 
        
        
          
         public void SceneWillUnload(SceneResDm sceneDm)
        {
            // The mediator container is told first, then SceneMediator destroys the current main
            // node and component manager.
            medContainer.SceneWillUnload(sceneDm);
            SceneMediator.ins.SceneWillBeUnload(sceneDm);
        }

        internal void SceneDidLoad(SceneResDm currSceneDm)
        {
            var sceneMediator = SceneMediator.ins;
            var sceneType = currSceneDm.GetSceneType();
            
            // Only LMS video, game and activity scenes update the LMS content screen, by scene
            // key, and this happens before SceneMediator records the new scene as current.
            if (sceneType == Dm.SceneType.LmsContentVideo || sceneType == Dm.SceneType.LmsGame || sceneType == Dm.SceneType.LmsContentActivity)
            {
                LmsDataService.ins.SetContentScreen(currSceneDm.key);
            }
 
            sceneMediator.SceneDidLoad(currSceneDm);
        } 

        public override void Destroy()
        {
            base.Destroy(); 
            ins = null;
        }
    }
}
