/*
 * Tracks the current scene and its root objects. SceneDidLoad records the new SceneResDm.
 * SetSceneRootCache, which depends on that record, then binds the scene's main node and component
 * manager, adding default ones where the scene supplies none, raises onSceneInitialized and sets
 * up reward views. SceneWillBeUnload tears the main node and component manager down. Other code
 * reaches the mediator through the static ins to find scene components or create child views.
 */
using System;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using App.Core;
using UnityEngine.SceneManagement;
using Object = System.Object;


namespace App.EvneMex
{
    public class SceneMediator  : ISingletion
    {
        public static SceneMediator ins;

        public SceneResDm currentSceneDm { get; private set; }

        private ISceneCompManager _sceneCompManager;
        public IScene currMainNode;

        public ISceneCompManager sceneCompManager
        {
            get => _sceneCompManager;
            internal set
            {
                // Assigning a new manager destroys the previous one first.
                if (_sceneCompManager != null)
                {
                    _sceneCompManager.Destroy();
                }
                _sceneCompManager = value;
            }
        }
        public Scene loadedScene ;
        public IAsyncSceneListener asynSceneListener;

        public event Action<IScene> onSceneInitialized = (a) => { };

        public SceneMediator()
        {
            
        }
        
        public void Initialize()
        {
            // Only the first instance to initialize becomes ins; later ones leave it unchanged.
            if (ins == null)
            {
                ins = this;
            }
        }

        public void SceneAction<T>(Action<T> func)
        {
          var activeScene = SceneManager.GetActiveScene();

           // func runs only when the active scene has a component of type T; otherwise nothing
           // happens.
           var rootComp = activeScene.GetSceneComp<T>();
           if (rootComp != null)
           {
               func(rootComp);
           }
        }
        
      
       
        
        internal static void DestroyView(DSWindow view)
        {
            SceneMediator.ins.sceneCompManager.DestroyView<DSWindow>(view);
        }

        public void SceneDidInitialized()
        {
           
        }

        public void SceneDidLoad(SceneResDm sceneDm)
        {
            var prevScreen = currentSceneDm; 
            currentSceneDm = sceneDm;
            // The navigation listener receives both the new scene and the one it replaces, which
            // is null on the first load.
            GroupNav.GroupNavListener.DidSceneChange(sceneDm,prevScreen);
        }

        public GameObject GetGameObject()
        {
           return  this.currMainNode.GetGameObject();
        }

        public void SceneWillBeUnload(SceneResDm sceneDm)
        {
            if (this.currMainNode != null)
            {
                this.currMainNode.DestroyScene();
            }
            if (this.sceneCompManager != null)
            {
                this.sceneCompManager.Destroy();
            }
        }

        public void SetSceneRootCache(SceneRootCache rootObjectCache)
        {
            // This must follow SceneDidLoad, because the Unity scene is looked up by the name in
            // currentSceneDm.
            SetLoadedScene();
            
            

            currMainNode = rootObjectCache.mainSceneNode;
            this.sceneCompManager= rootObjectCache.compManager;
            // The cast to UnityEngine.Object brings in Unity's overloaded equality, so a destroyed
            // component also counts as missing. In that case a default CompManager is added as a
            // child of the main node.
            if(this.sceneCompManager == null || this.sceneCompManager as UnityEngine.Object ==null)
            {
                var defaultCompManager  = currMainNode.GetGameObject().AddComponentAsChild<CompManager>("default_comp_manager");
                this.sceneCompManager = defaultCompManager;

            }
            if (currMainNode is IAsyncSceneListener)
            {
                this.asynSceneListener = currMainNode as IAsyncSceneListener;
            }
            
            
            // The component manager and the main node both receive the scene record before
            // listeners are told the scene is initialized.
            this.sceneCompManager.Initialize(this.currentSceneDm);
            this.currMainNode.SetSceneDm(this.currentSceneDm);

            
           
            
            // A listener that is missing or destroyed is replaced by an AsyncSceneListenerBase
            // added as a child of the main node.
            if (this.asynSceneListener == null || this.asynSceneListener as UnityEngine.Object == null)
            { 
                this.asynSceneListener=   currMainNode.AddComponentAsChild<AsyncSceneListenerBase>("scene_load_listener");
            }
            // Subscribers receive the main node, and reward views are initialized only after them.
            this.onSceneInitialized?.Invoke(currMainNode);
            RewardService.ins.InitRewardViews();
        }
        

        private void SetLoadedScene()
        {
            var scene = SceneManager.GetSceneByName(this.currentSceneDm.name);
            this.loadedScene = scene;
        }

 
        public T GetSceneRootObject<T>()
        {
            return this.loadedScene.GetSceneComp<T>();
        }

        public T GetOrCreateChildComponent<T>() where T: Component, IViewNode
        {
            return this._sceneCompManager.GetOrCreateView<T>();
        }
        
        public void Destroy()
        {
            // Clearing onSceneInitialized drops all subscribers; the null-conditional invoke keeps
            // a later call from failing on it.
            ins = null;
            currentSceneDm  = null;
            currMainNode = null;
            asynSceneListener= null;
            onSceneInitialized = null;
        }
    }
}
