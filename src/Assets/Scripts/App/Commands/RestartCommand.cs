/*
 * Restarts the app by reloading the main scene. Handle sets the language change flag, unloads
 * every bundle held by the bundle manager, and starts a coroutine. The coroutine waits the
 * optional delay, loads MainScene asynchronously, and invokes onCompleted once. Destroy drops the
 * command and its callback so a restart still running cannot call back into a torn-down owner.
 */
using System;
using System.Collections;
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Installers;
using Assets.Scripts.Common.FenbetoMvc.Core;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.App.Commands
{
    public class RestartCommand : ICommand
    {
        public Action onCompleted;
        /// <summary>
        /// Seconds to wait before loading; zero or a negative value loads at once.
        /// </summary>
        public float delay;


        public class Handler : HandlerBase, IHandler<RestartCommand>
        {
            RestartCommand command;

            public object Handle(RestartCommand command)
            {
                this.command = command;
                AppStartupManager.SetLangChangeFlag(true);

                ResManager.ins.bundleManager.UnloadAllBundles();
                // Subscribing starts the coroutine, so Handle returns null before the scene has
                // loaded.
                Observable.FromCoroutine(RestartCor).Subscribe();
                return null;
            }

            IEnumerator RestartCor()
            {
                if (command.delay > 0)
                {
                    yield return new WaitForSeconds(command.delay);
                }
                var asyncLoad = SceneManager.LoadSceneAsync(SceneName.MainScene.ToString());
                // Polls each frame until Unity reports the async load as done.
                while (!asyncLoad.isDone)
                    yield return null;

                // The command can be null here if Destroy ran while the scene was loading; the
                // callback is cleared after it runs so it fires at most once.
                if (command != null)
                {
                    command.onCompleted?.Invoke();
                    command.onCompleted = null;
                }
            }

            public override void Destroy()
            {
                if (command != null)
                {
                    command.onCompleted = null;
                    this.command = null;
                }
            }
        }
    }
}
