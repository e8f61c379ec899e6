/*
 * Scene node that, once given its scene data, resolves its content node from the shared
 * LmsDataService. When the chapter has a sound file, it builds a subtitle-based timeline for this
 * scene and hands it to the TimeLineMediator. Update then calls CheckTime on that mediator every
 * frame once it exists. DestroyScene, run from OnDestroy, drops the content and mediator list
 * references, and after that GetSceneResDm can no longer be used.
 */
using App.EvneMex;
using App.Core;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.timelineUI;
using Assets.Scripts.Mdl.Lms.Services;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lms.Dm;
using Lms.Dm.TimelineDm;
using System.Linq;
using Assets.Scripts.App.Comp.SceneComp;

namespace Assets.Scripts.Mdl.Lms.IB.core
{
    /// <summary>
    /// IB sceneNode
    /// </summary>
    public class IBSceneNode : MonoBehaviour, IScene
    {

        public List<SceneMediatorDm> medList;

        private LmsContentNode _contentDm;


        TimeLineMediator _timelineMed;

        public int foo = 0;

        void Awake()
        {
            

        }

        public void DestroyScene()
        {
            this._contentDm = null;
            this.medList = null;
        }

        public SceneResDm GetSceneResDm()
        {
            return this._contentDm.sceneNode;
        }

        public void SetSceneDm(SceneResDm sceneDm)
        {
         
           var dataModel = LmsDataService.ins;

            if (dataModel.currChapter == null)
            {
                dataModel.InitLmsDm(sceneDm);
            }
          var chapter = dataModel.currChapter;
          this._contentDm = chapter.GetContentDm(sceneDm);

            var audioDm = chapter.ChapterParams().GetSoundFile();

            var clip = this._contentDm.sceneNode;

            // Without a sound file no timeline is built. _timelineMed then stays null and Update
            // does nothing.
            bool hasSoundFile = audioDm != null;

            if(hasSoundFile)
            {
                var audioFile = audioDm.Value;
                var subtitle = ResManager.ins.LoadAsset<TextAsset>(chapter.ChapterParams().GetSubtitleFile().Value);
                // Single throws unless exactly one scene timeline parsed from the subtitle text
                // has this scene's key, so the subtitle file must list each scene exactly once.
                var timeline = new ChapterTimeline(subtitle.text).sceneTimelineList.Single(x => x.sceneKey == sceneDm.key);
                this._timelineMed = global::App.EvneMex.Facade.ins.GetMediator<TimeLineMediator>();
                this._timelineMed.ShowView();
                this._timelineMed.InitTimeline(timeline, audioFile);
            }
        }

       
        private void OnTimelineCompleted()
        {        

        }


        // Update is called once per frame
        void Update()
        {
            if (this._timelineMed != null)
            {
                this._timelineMed.CheckTime();
            }
          
        }

        void OnDestroy()
        {
            this.DestroyScene();
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }
    }
}
