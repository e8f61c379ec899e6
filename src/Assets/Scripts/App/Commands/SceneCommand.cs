/*
 * Carries scene change requests and carries them out through SceneChangeHandler. Handle takes a
 * static in-progress flag and chooses a splash or a fader. It then dispatches to a method from
 * actionMap, to the command's scene reference, or to its scene key. Every route that loads ends in
 * LoadByKey or LoadByDm, which store the target in waitingSceneDm and ask ResManager to prepare
 * its bundles. When the bundles are ready, the LoadWaitingScene callback loads the Unity scene in
 * single mode, and SceneInitiliation notifies Facade, the reward service and the mediator.
 * Facade.SceneWillUnload and RewardService.EndSession run before the target is chosen;
 * SceneDidLoad and BeginSession run after the load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Reward;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.App.Commands
{
    [Serializable]
    public class SceneCommand : ICommand
    {
        /// <summary>
        /// When set, and the action has no entry in actionMap, this reference is loaded in
        /// preference to sceneKey.
        /// </summary>
        public SceneResDm sceneDmRef;
        public string sceneKey;
        public string groupKey;
        /// <summary>
        /// Looked up in actionMap first; actions without an entry there, such as LoadLmsContent,
        /// fall back to sceneDmRef and then to sceneKey.
        /// </summary>
        public SceneAction action;

        /// <summary>
        /// Only one scene change can run at a time across all handlers. The static inProgress flag
        /// guards this and is cleared in SceneInitiliation, in ClearCurrentProgress, in Destroy or
        /// when a command loads nothing.
        /// If a load never finishes, every later command is ignored until one of these runs.
        /// </summary>
        public class SceneChangeHandler : HandlerBase, IHandler<SceneCommand>
        {
            static bool inProgress = false;
            /// <summary>
            /// Static and reset on every accepted Handle call: false for a handler's first load or
            /// for LMS content outside elifba, true otherwise.
            /// </summary>
            public static bool useSceneChangeAnim;

            /// <summary>
            /// Set only when the waiting scene starts loading, so it is null until this handler has
            /// loaded a scene.
            /// </summary>
            public SceneResDm currSceneDm;
            /// <summary>
            /// Target chosen by LoadByKey or LoadByDm; LoadWaitingSceneAction reads it once the
            /// bundles are prepared.
            /// </summary>
            public SceneResDm waitingSceneDm;
            public SceneCommand command;
            public Queue<SceneCommand> commandQueue = new Queue<SceneCommand>();


            Dictionary<SceneAction, Func<bool>> actionMap = new Dictionary<SceneAction, Func<bool>>();

            /// <summary>
            /// Points to whichever handler most recently took the in-progress flag.
            /// </summary>
            public static SceneChangeHandler currentHandler;

            public SceneChangeHandler()
            {
                actionMap[SceneAction.BacktoMapMenu] = BackToMapMenuAction;
                actionMap[SceneAction.ExitLmsContent] = ExitLmsContentAction;
                actionMap[SceneAction.LoadNextLmsScene] = LoadNextLmsSceneAction;
                actionMap[SceneAction.LoadPrevLmsScene] = LoadPrevLmsSceneAction;
                actionMap[SceneAction.LoadNextSiblingScene] = LoadNextSiblingSceneAction;
                actionMap[SceneAction.LoadGame] = LoadGameAction;
                actionMap[SceneAction.LoadDefinedPrevScene] = LoadDefinedPrevSceneAction;
            }

            /// <summary>
            /// Returns false when a queued command was taken and handed to Handle, and true when
            /// the queue is empty, so the caller can fall back to its own navigation. The command
            /// is dequeued even if Handle then drops it because another load is running.
            /// </summary>
            public bool LoadPrevSceneByQueue()
            {
                if (commandQueue != null && commandQueue.Count() > 0)
                {
                    var cmd = commandQueue.Dequeue();
                    ((IHandler<SceneCommand>)this).Handle(cmd);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Uses the previous key from the current scene's params and falls back to the map menu
            /// when that key is empty.
            /// </summary>
            private bool LoadDefinedPrevSceneAction()
            {
                var prevScene = currSceneDm.sceneParams.GetPrevSceneKey();
                if (string.IsNullOrEmpty(prevScene))
                {
                    return BackToMapMenuAction();
                }

                return LoadByKey(prevScene);
            }

            bool LoadGameAction()
            {
                // A command that names the scene by its game group and key is given that scene.
                return LoadByDm(command.sceneDmRef ?? ResManager.ins.dm.sceneTree.GetGameGroup(command.groupKey).FindSceneChild(command.sceneKey, true));
            }

            /// <summary>
            /// Picks the next LMS scene in this order: an explicit next key in the current node's
            /// params, then the node's next sibling, then the first scene of the parent's next
            /// sibling group, then the LMS menu scene. For example, on the last scene of a group
            /// followed by a group with no scenes, the target is that group's first child group's
            /// first scene.
            /// </summary>
            bool LoadNextLmsSceneAction()
            {
                var node = LmsDataService.ins.currContent.sceneNode;
                SceneResDm targetResDm = null;
                var nextSceneKey = node.sceneParams.GetNextSceneKey();
                var key = "";
                if (!string.IsNullOrEmpty(nextSceneKey))
                {
                    key = nextSceneKey;
                }
                else
                {
                    var next = node.GetNextSibling();
                    if (next != null)
                    {
                        targetResDm = next;
                        key = next.key;
                    }
                    else
                    {
                        // Assumes the node has a parent group.
                        var nextGroup = node.parent.GetNextSibling();

                        if (nextGroup is not null)
                        {
                            // A group without scenes of its own starts with its first child group's
                            // first scene.
                            targetResDm = nextGroup.sceneList != null && nextGroup.sceneList.Count != 0
                                ? nextGroup.sceneList.First()
                                : nextGroup.childGroups.First().sceneList.First();
                            key = targetResDm.key;
                        }
                        else
                        {
                            var menuSceneName = LmsDataService.ins.treeDm.menuSceneName;
                            Debug.Log("lms sonuna geldi " + menuSceneName);
                            // Returning false makes perpareAct release the in-progress flag and
                            // hide the splash or fader.
                            if (string.IsNullOrEmpty(menuSceneName)) return false;

                            key = menuSceneName;
                            return LoadByKey(key);
                        }
                    }
                }

                // On PC, a video content target is swapped for the LMS's assigned PC scene, and
                // the real target is handed over through overrideSceneResDm. This applies only
                // when the target came from the tree; the explicit next-key path leaves
                // targetResDm null.
                if (targetResDm != null && RallarexConfig.isPc)
                {
                    if (!string.IsNullOrEmpty(LmsDataService.ins.treeDm.lmsParams.pcAssignedScene)
                        && targetResDm.GetSceneType() == SceneType.LmsContentVideo)
                    {
                        key = LmsDataService.ins.treeDm.lmsParams.pcAssignedScene;
                        Assets.Scripts.Mdl.Media.Video.MimetoPcSceneHelper.overrideSceneResDm = targetResDm;
                    }
                }

                // Chapter and content screen are updated only when the target node is known, not
                // for an explicit next key.
                if (targetResDm != null)
                {
                    LmsDataService.ins.SetChapter(targetResDm.parent.name);
                    LmsDataService.ins.SetContentScreen(targetResDm.key);
                }
                return LoadByKey(key);
            }

            /// <summary>
            /// Loads by the explicit previous key if there is one, otherwise by the scene tree's
            /// previous screen; returns false when neither exists.
            /// </summary>
            bool LoadPrevLmsSceneAction()
            {
                var node = LmsDataService.ins.currContent.sceneNode;
                var prevSceneKey = node.sceneParams.GetPrevSceneKey();
                if (!string.IsNullOrEmpty(prevSceneKey))
                {
                    return LoadByKey(prevSceneKey);
                }
                else
                {
                    var resDm = ResManager.ins.dm.sceneTree.GetPrevScreenDm(node);
                    if (resDm != null)
                    {
                        return LoadByDm(resDm);
                    }
                }


                return false;
            }

            bool LoadNextSiblingSceneAction()
            {
                // Starts from the mediator's current scene, not from this handler's currSceneDm.
                var node = SceneMediator.ins.currentSceneDm;
                var targetSceneDm = ResManager.ins.dm.sceneTree.GetNextScreenDm(node);
                if (targetSceneDm != null)
                {
                    return LoadByDm(targetSceneDm);
                }

                return false;
            }


            object IHandler<SceneCommand>.Handle(SceneCommand command)
            {
                // A second command that arrives during a load is dropped, not queued, and Handle
                // returns null.
                if (inProgress == true)
                {
                    if (currSceneDm != null)
                        Debug.LogWarning("currScene " + currSceneDm.key);
                    Debug.LogWarning("su anda baska bir scene load işlemi var : " + command.action + "  - " +
                                     command.sceneKey);
                    return null;
                }

                currentHandler = this;
                inProgress = true;
                this.command = command;


                if (currSceneDm == null ||
                    (command.action == SceneAction.LoadLmsContent && LmsDataService.ins.lmsName != LmsName.elifba))
                {
                    useSceneChangeAnim = false;
                }
                else
                {
                    useSceneChangeAnim = true;
                }

                // The unload notification and the end of the reward session run before the target
                // is resolved, so they still happen when no load follows.
                Func<bool> dispatchAct = () =>
                {
                    Facade.ins.SceneWillUnload(currSceneDm);


                    RewardService.ins.EndSession();

                    // Precedence: a mapped action wins over sceneDmRef, which wins over sceneKey.
                    if (actionMap.ContainsKey(command.action))
                    {
                        return actionMap[command.action]();
                    }

                    if (command.sceneDmRef != null)
                    {
                        return LoadByDm(command.sceneDmRef);
                    }

                    if (!string.IsNullOrEmpty(command.sceneKey))
                    {
                        return LoadByKey(command.sceneKey);
                    }

                    Debug.LogError("scene command bosa düstü");
                    return false;
                };

                // When nothing is loaded the guard is released, and the splash or fader shown for
                // the change is hidden again.
                var splashShown = false;
                // A true result leaves the flag set until the scene initializes; a false result
                // undoes the flag and the splash or fader at once.
                Func<bool> perpareAct = () =>
                {
                    if (dispatchAct())
                    {
                        return true;
                    }
                    inProgress = false;
                    if (splashShown)
                        Rallarex.ins.splashMed?.HideSplash();
                    else
                        Rallarex.ins?.HideSceneFader();
                    return false;
                };


                if (useSceneChangeAnim)
                {
                    if (Rallarex.ins)
                    {
                        // While the collective downloader is busy, no splash is shown and dispatch
                        // runs immediately; splashShown stays false, so a failed dispatch hides
                        // the fader instead.
                        if (!CollectiveBundleDownloader.instance.isDownloading)
                        {
                            splashShown = true;
                            // perpareAct is passed to the splash to run, so dispatch happens
                            // through ShowSplash on this path.
                            Rallarex.ins.ShowSplash(perpareAct, true);
                        }
                        else
                        {
                            perpareAct();
                        }
                    }
                    else
                        perpareAct();
                }
                else
                {
                    Rallarex.ins?.ShowSceneFader(command.action);

                    perpareAct();
                }


                // Always returns null; the outcome arrives only through the bundle and scene
                // callbacks.
                return null;
            }

            /// <summary>
            /// Returns true as soon as bundles are requested, so the in-progress flag stays set
            /// until SceneInitiliation runs.
            /// </summary>
            private bool LoadByKey(string sceneKey)
            {
                var resManager = ResManager.ins;
                var sceneDm = resManager.dm.GetSceneDm(sceneKey);
                waitingSceneDm = sceneDm;
                resManager.PrepareSceneBundles(sceneDm, LoadWaitingScene);
                return true;
            }

            private bool LoadByDm(SceneResDm sceneDm)
            {
                var resManager = ResManager.ins;
                // Unlike LoadByKey, a scene passed as an object has its bundle data initialized
                // first.
                sceneDm.InitSceneBundlesDm();
                waitingSceneDm = sceneDm;
                resManager.PrepareSceneBundles(sceneDm, LoadWaitingScene);
                return true;
            }

            private bool BackToMapMenuAction()
            {
                return LoadByKey(SceneName.MapMenu.ToString());
            }

            private bool ExitLmsContentAction()
            {
                var s = LmsDataService.ins?.treeDm?.menuSceneName;
                // Only a null menu name falls back to the map menu; any non-null name, including
                // an empty one, goes to LoadByKey.
                if (s is not null)
                {
                    return LoadByKey(s);
                }
                
                Debug.LogWarning("LmsDataService.ins?.treeDm?.menuSceneName getirilemedi");
                return LoadByKey(SceneName.MapMenu.ToString());
            }

            private void LoadWaitingScene()
            {
                Observable.FromCoroutine(LoadWaitingSceneAction).Subscribe();
            }

            /// <summary>
            /// The music box is told about the change before currSceneDm is replaced, so it
            /// receives both the new and the old scene.
            /// </summary>
            IEnumerator LoadWaitingSceneAction()
            {
                if (Rallarex.ins && Rallarex.ins.musicBox != null)
                {
                    Rallarex.ins.musicBox.SceneWillChange(waitingSceneDm, currSceneDm);
                }

                currSceneDm = waitingSceneDm;
                waitingSceneDm.PrepareDm();
                var sceneName = waitingSceneDm.name;

                // LoadScene in single mode finishes on a later frame; the wait after it lets the
                // new scene come in before initialization runs on it.
                yield return new WaitForEndOfFrame();
                SceneManager.LoadScene(sceneName, LoadSceneMode.Single);

                yield return new WaitForEndOfFrame();
                SceneInitiliation(currSceneDm);
                Rallarex.ins?.HideSceneFader();
            }

            /// <summary>
            /// Releases the flag without running scene initialization.
            /// </summary>
            public static void ClearCurrentProgress()
            {
                inProgress = false;
            }

            /// <summary>
            /// Static so it can be called without a handler. The root cache is given to the
            /// mediator only when it finds a main scene node, and the flag is released last, after
            /// every notification.
            /// </summary>
            public static void SceneInitiliation(SceneResDm currSceneDm)
            {
                var mediator = SceneMediator.ins;

                Facade.ins.SceneDidLoad(currSceneDm);

                RewardService.ins.BeginSession(currSceneDm);

                var cache = new SceneRootCache(currSceneDm);
                cache.InitCache();
                if (cache.mainSceneNode != null)
                {
                    mediator.SetSceneRootCache(cache);
                }

                mediator.SceneDidInitialized();


                inProgress = false;
            }

            /// <summary>
            /// Also nulls actionMap.
            /// </summary>
            public override void Destroy()
            {
                inProgress = false;
                this.currSceneDm = null;
                this.waitingSceneDm = null;
                this.command = null;
                actionMap = null;
            }
        }
    }
}
