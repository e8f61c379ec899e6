/*
 * Scene-level IScene for an activity. SetSceneDm resolves this scene's content node from the
 * shared LmsDataService, starts the activity game found among its components, and shows the
 * navigation view with its top UI turned off. GetSceneResDm returns that content's scene node, so
 * it needs SetSceneDm to have run first. DestroyScene, also called from OnDestroy, clears the
 * content reference.
 */
using App.EvneMex;
using App.Core;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames.Core;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using Lms.Dm;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.IB.core
{
    /// <summary>
    /// sahne seviyesi IBActivty scripti
    /// </summary>
    public class IBActivtyScene : MonoBehaviour, IScene
    {
        private List<SceneMediatorDm> _medList;

        private LmsContentNode _contentDm;

        private BackgroundMusicPlayer bgPlayer;

        void Awake()
        {
          
        }

        public void DestroyScene()
        {
            this._contentDm = null;
        }

        public SceneResDm GetSceneResDm()
        {
            return this._contentDm.sceneNode;
        }

        public void SetSceneDm(SceneResDm sceneDm)
        {
            LmsDataService dataModel = LmsDataService.ins;
            // The chapter data is initialised from this scene only when no chapter is current yet.
            // Otherwise the existing chapter is reused.
            if (dataModel.currChapter == null)
            {
                dataModel.InitLmsDm(sceneDm);
            }
            var chapter = dataModel.currChapter;
            this._contentDm = chapter.GetContentDm(sceneDm);
            this.bgPlayer = GameObject.FindObjectOfType<BackgroundMusicPlayer>();

            // GetComponentInChildren searches this object and then its children, and only the
            // first IIBAGame it finds is started.
            IIBAGame game = this.gameObject.GetComponentInChildren<IIBAGame>();
            game.StartGame();

            LmsNavMediator med = global::App.EvneMex.Facade.ins.GetMediator<LmsNavMediator>();
            med.topUIActive = false;
            med.ShowView();
        }

        private void OnTimelineCompleted()
        {        

        }


        // Update is called once per frame
        void Update()
        {
              
        }


        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        void OnDestroy()
        {
            this.DestroyScene();
       
        }
    }
}
