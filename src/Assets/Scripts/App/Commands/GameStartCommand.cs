/*
 * Starts a game by name. It finds the game's group in the resource scene tree, picks its start
 * scene and asks the collective bundle downloader to prepare that scene. The scene is loaded with
 * LoadGame only once the download completes without error. Returns false when no group matches the
 * name, otherwise the PrepareDownloader result.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.FenbetoMvc.Core;
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload;

namespace Assets.Scripts.App.Commands
{
    public class GameStartCommand : ICommand
    {
        public String gameName;

        public class Handler : HandlerBase, IHandler<GameStartCommand>
        {


            public void Initialize()
            {

            }
            public void Execute(String gameName)
            {

            }
            public object Handle(GameStartCommand command)
            {
                Debug.Log("gamestartcommad " + command.gameName);
                SceneResDm startScene = null;
                String scenename = null;
                // The lambda captures the local startScene rather than its current value. It
                // therefore sees the scene assigned further down, even though the lambda is
                // created first.
                Action<BDCompleteResult> completeAction = (_state) =>
                {
                    Debug.LogWarning("BDCompleteResult 0: " + _state + " : " + startScene);
                    if (_state.IsError() == false)
                    {
                        Fire(new SceneCommand { sceneDmRef = startScene, action = SceneAction.LoadGame });
                    }
                    else
                    {
                        Debug.LogWarning("BDCompleteResult : " + _state + " : " + startScene);
                    }
                };
                SceneGroupDm parent = null;
                parent = ResManager.ins.dm.sceneTree.GetGameGroup(command.gameName);
                if (parent == null)
                {
                    Assets.Scripts.Common.Log.RallarexLogger.Error(command.gameName + "   isimli group bulunamadı");
                    return false;
                }
                GameParams param = parent.GetParams<GameParams>();

                // A non-empty startScene in the group's GameParams is searched for among the
                // group's scenes. Otherwise the first entry of sceneList is used, and First throws
                // if that list is empty.
                if (param != null && !string.IsNullOrEmpty(param.startScene))
                {
                    scenename = param.startScene;
                    startScene = parent.FindSceneChild(scenename, true);
                }
                else
                {
                    var first = parent.sceneList.First();
                    startScene = first;
                }
                var req = CollectiveBundleDownloader.instance.PrepareDownloader(startScene, completeAction);
                Debug.Log("req Res : " + req);
                return req;
            }
            public override void Destroy()
            {

            }
        }
    }
}
