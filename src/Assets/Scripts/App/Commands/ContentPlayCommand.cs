/*
 * Starts an LMS content item. It resolves the chapter and content node in LmsDataService, then
 * asks the collective bundle downloader to prepare the content's scene. Once that download reports
 * no error, it fires a SceneCommand to load the scene. The handler returns whatever
 * PrepareDownloader returns, because the scene load happens later inside the completion callback.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Lms;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using System;
using UnityEngine;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload;
namespace Assets.Scripts.App.Commands
{
    public class ContentPlayCommand : ICommand
    {
        public String chapterName;
        public String contentName;

        public class Handler : HandlerBase, IHandler<ContentPlayCommand>
        {
            public object Handle(ContentPlayCommand command)
            {
                var lms = LmsDataService.ins;
                String chapterName = command.chapterName;
                LmsContentChapter chapter = null;
                LmsContentNode content = null;
                // With no chapter name, the chapter is looked up from the content name and made
                // current. Otherwise SetChapter resolves the chapter by name and returns it.
                if (String.IsNullOrEmpty(chapterName))
                {
                    chapter = lms.treeDm.FindContentChapter(command.contentName);
                    lms.SetChapter(chapter);
                }
                else
                {
                    chapter = lms.SetChapter(chapterName);
                }


                string sceneNameToOpen = "";
                Debug.Log("chapter  : " + chapterName);
                SceneResDm startScene = null;
               
                // With no content name, the next node comes from PopContentNode and its screen key
                // names the scene. Otherwise the node is read from the chapter by content name and
                // set as current. In both cases the node's sceneNode is the scene that is
                // downloaded and later loaded.
                if (String.IsNullOrEmpty(command.contentName))
                {
                    content = lms.PopContentNode();
                    sceneNameToOpen = content.GetScreenKey();
                    startScene = content.sceneNode;
                }
                else
                {
                    sceneNameToOpen = command.contentName;
                    content = chapter.GetContentDm(sceneNameToOpen);
                    lms.SetContentNode(content);
                    startScene = content.sceneNode;
                }

                Debug.Log("scene   : " + sceneNameToOpen);
   
                // Runs when the bundle download finishes. On error the scene is not loaded and the
                // result is only logged as a warning.
                Action<BDCompleteResult> completeAction = (_state) =>
                {
              
                    if (_state.IsError()==false)
                    {
                        Facade.ins.Fire(new SceneCommand { sceneDmRef=startScene, action = SceneAction.LoadLmsContent});
                    }
                    else
                    {
                        Debug.LogWarning("BDCompleteResult : " + _state);
                    }
                };
                var res = CollectiveBundleDownloader.instance.PrepareDownloader(startScene, completeAction);
                Debug.Log("req Res : " + res);
                return res;

            }
            public void Initialize()
            {

            }

            public override void Destroy()
            {

            }

        }
    }
}
