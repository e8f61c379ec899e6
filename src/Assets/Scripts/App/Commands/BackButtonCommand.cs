/*
 * Handles the back button by closing the topmost piece of UI or, when nothing is open, by
 * navigating up the scene tree or leaving the app. Handle tries these steps in order: hide one
 * open window component in the current scene, hide one active window mediator, then choose a scene
 * command from the current scene's type, its parent group and any enclosing game group. When no
 * navigation applies, BackEndAction saves cookies and either sends the Android task to the
 * background or asks the user whether to quit. Handle returns true when it closed something or
 * fired a command, and false on the leave-app paths.
 */
using System;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.FenbetoMvc;

namespace Assets.Scripts.App.Commands
{
    class BackButtonCommand : ICommand
    {
        public class Handler : HandlerBase, IHandler<BackButtonCommand>
        {
            /// <summary>
            /// Optional exit-dialog callbacks. The dialog handler clears each one right after
            /// calling it, so each assignment runs at most once.
            /// </summary>
            private Action onOkSelect;
            private Action onCancelSelect;
            private Action onFail;

            public object Handle(BackButtonCommand command)
            {
                var cr = SceneMediator.ins;
                // Without a SceneMediator instance there is no scene state to inspect, so the
                // press goes straight to the leave-app path.
                if (cr == null)
                {
                    BackEndAction();
                    return false;
                }
                Boolean openWindowFound = false;
                if (cr.sceneCompManager != null)
                {
                    var windowsBehaviourFound = cr.sceneCompManager.GetComps<IRallarexWindow>();
                    if (windowsBehaviourFound != null)
                    {
                        // ForEach cannot break, so the openWindowFound flag makes only the first
                        // open window in list order hide. Other open windows stay open until a
                        // later press.
                        windowsBehaviourFound.ForEach(window =>
                        {
                            if (window.IsOpen && openWindowFound == false)
                            {
                                window.Hide(useTween: true);
                                openWindowFound = true;
                            }
                        });
                    }
                }

                if (openWindowFound == false)
                {
                    // Reached only when no scene window was open. The same first-match rule
                    // applies here, and a mediator counts as open when it is an IMediator and
                    // IsActive.
                    var openMediators = Facade.ins.medContainer.GetMediatorList<IWindowMediator>();
                    if (openMediators != null)
                    {
                        openMediators.ForEach(x =>
                        {
                            IMediator med = x as IMediator;
                            if (med != null)
                            {
                                if (med.IsActive && openWindowFound == false)
                                {
                                    x.HideWindow();
                                    openWindowFound = true;
                                }
                            }
                        });
                    }
                }
                if (openWindowFound == false)
                {
                    // No window was closed, so the press becomes navigation based on the current
                    // scene's data.
                    var startScene = cr.currentSceneDm;
                    if (startScene == null)
                    {
                        BackEndAction();
                        return false;
                    }
                    var stype = startScene.GetSceneType();
                    // Root is only a default: it is overwritten when the scene has a parent, and
                    // the parentless case leaves before reading it.
                    var parentType = GroupType.Root;
                    if (startScene.parent != null)
                    {
                        parentType = startScene.parent.type;

                        // Content scenes (the video, activity, game and MM types, plus the scene
                        // named ElifbaContainerScene) return to the LMS menu scene named in the
                        // LMS tree. This check is made before the parent-type checks, so it wins
                        // over them.
                        if (stype == SceneType.LmsContentVideo || stype == SceneType.LmsContentActivity
                        || stype == SceneType.LmsGame || stype == SceneType.LmsMM || startScene.name=="ElifbaContainerScene")
                        {

                            String menuscene = LmsDataService.ins.treeDm.menuSceneName;
                            Facade.ins.Fire(new SceneCommand { action = SceneAction.LoadLmsMenu, sceneKey = menuscene });
                            return true;
                        }

                        else if (parentType == GroupType.Book)
                        {
                            // Scenes whose parent is a Book or LmsMenu group both take the same
                            // route back to the map menu.
                            Facade.ins.Fire(new SceneCommand { action = SceneAction.BacktoMapMenu });
                            return true;
                        }
                        else if (parentType == GroupType.LmsMenu)
                        {
                            Facade.ins.Fire(new SceneCommand { action = SceneAction.BacktoMapMenu });
                            return true;
                        }
                        // Walks up the ancestors looking for the nearest group whose type is Game.
                        var g = cr.currentSceneDm.FindAncestor(x =>
                        {
                            if (x.type == GroupType.Game)
                            {
                                return true;
                            }
                            return false;
                        });
                        if (g != null)
                        {
                            // With a configured start scene, back on that scene leaves the game
                            // for the map menu, while back on any other scene of the game restarts
                            // it. Example: startScene "A" and current key "B" fires
                            // GameStartCommand for g.name.
                            GameParams param = g.GetParams<GameParams>();
                            if (param != null && !string.IsNullOrEmpty(param.startScene))
                            {
                                if (param.startScene == startScene.key)
                                {//game menu deyiz zaten
                                    Facade.ins.Fire(new SceneCommand { action = SceneAction.BacktoMapMenu });
                                }
                                else
                                {
                                    Facade.ins.Fire(new GameStartCommand { gameName = g.name });
                                }
                            }
                            else
                            {
                                // A game group with no params, or with an empty startScene, always
                                // goes back to the map menu.
                                Facade.ins.Fire(new SceneCommand { action = SceneAction.BacktoMapMenu });
                            }
                            return true;
                        }
                    }
                    else
                    {
                        // A scene with no parent group leaves the app here.
                        BackEndAction();
                        return false;
                    }
                }
                else
                {
                    return true;
                }
                // Reached after the parent checks find no match; on
                // MapMenu, back leaves the app.
                if (cr.currentSceneDm.key == "MapMenu")
                {
                    BackEndAction();
                }
                return false;
            }
            /// <summary>
            /// Leave-app path. Cookies are saved first, so state is stored whether the app is
            /// backgrounded or closed.
            /// </summary>
            private void BackEndAction()
            {
              
                if (RallarexCookies.ins != null)
                {
                    RallarexCookies.ins.SaveAll();
                }
                if (Application.platform == RuntimePlatform.Android)
                {
                    // Through Unity's Android bridge, the current activity is asked to move its
                    // task to the back. On Android, back therefore minimises the app instead of
                    // showing a quit dialog.
                    var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    var activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                    activity.Call<bool>("moveTaskToBack", true);
                }
                else
                {
                    // Other platforms show a localized yes/no quit dialog instead.
                    ExitAppTriggerAction();
                }
            }

            public override void Destroy()
            {

            }

            /// <summary>
            /// Resolves the localized exit message and passes it to the dialog builder.
            /// </summary>
            public void ExitAppTriggerAction()
            {
                var str = LangDm.ins.Lcl("exit_app", "Uygulamadan Çık");
                ShowExitAppDialogAction(str);
            }
            private void ShowExitAppDialogAction(string exitMessage)
            {
                var str1 = LangDm.ins.Lcl("yes", "Evet");
                var str2 = LangDm.ins.Lcl("no", "Hayır");
                // The callback receives the index of the chosen option. Index 0 is the first
                // string (yes), and any other index is treated as cancel.
                global::App.Comp.MessageBoxMed.ShowCustomOpts(exitMessage, new string[] { str1, str2 }, did =>
                {
                    if (did == 0)
                    {//evet
                        // The OK callback, if set, runs and is cleared before Application.Quit.
                        // Quit is called either way.
                        if (onOkSelect != null)
                        {
                            onOkSelect();
                            onOkSelect = null;
                        }
                        Application.Quit();
                        Debug.Log("Quit");
                    }
                    else
                    {//cancel
                        if (onCancelSelect != null)
                        {
                            onCancelSelect();
                            onCancelSelect = null;
                        }
                    }
                });
            }
        }
    }
}
