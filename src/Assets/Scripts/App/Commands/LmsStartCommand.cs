/*
 * Starts an LMS by initializing its data for the command's name and preparing the bundles of the
 * LMS menu scene. The handler finds the menu scene in the LMS tree's group and passes it to the
 * collective bundle downloader along with a completion callback. That callback fires a
 * SceneCommand with LoadLmsMenu and the menu scene key. Handle returns whatever PrepareDownloader
 * returns, so the caller gets the download preparation result, not the loaded scene.
 */
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using CollectiveBundleDownloader = Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownloader;
using CollectiveBundleDownload = Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload;

namespace Assets.Scripts.App.Commands
{
    public class LmsStartCommand : ICommand
    {
        public string lmsName;

        public class Handler : HandlerBase, IHandler<LmsStartCommand>
        {
            public void Initialize()
            {
            }

            public void Execute(string lmsName)
            {
            }

            public object Handle(LmsStartCommand command)
            {
                var dataService = LmsDataService.ins;
                dataService.InitLmsDm(command.lmsName);
                // The callback reads treeDm.menuSceneName when the download completes, not when it
                // is created, so it uses the tree as it stands then.
                var task = new System.Action<CollectiveBundleDownload.BDCompleteResult>(result =>
                {
                    Fire(new SceneCommand
                    {
                        action = SceneAction.LoadLmsMenu,
                        sceneKey = dataService.treeDm.menuSceneName
                    });
                });
                var menuSceneName = dataService.treeDm.menuSceneName;

                global::App.EvneMex.SceneResDm resDm = dataService.treeDm.groupDm.FindSceneChild(menuSceneName, true);
                Debug.Log("start scene  : " + resDm.key);
                // Handle does not wait here: the scene change happens later, inside the completion
                // callback.
                var prepareResult = CollectiveBundleDownloader.instance.PrepareDownloader( resDm, task, false);
                
                Debug.Log("req Res : " + prepareResult);
                return prepareResult;
            }

            public override void Destroy()
            {
            }
        }
    }
}
