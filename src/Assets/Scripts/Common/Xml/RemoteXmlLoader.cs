/*
 * Wraps a queued web request for XML. Load starts the request, GetData returns the response text,
 * and OnReay runs the base handling before invoking the completion callback.
 */
using System;
using System.Xml;
using Assets.Scripts.Common.RallarexProgressQueue;
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Common.Xml
{
    public class RemoteXmlLoader : WWWQueItem, IXmlLoader
    {
        private Action onComplete;

        public RemoteXmlLoader(string name, string path, Action _onComplete) : base(path, name)
        {
            onComplete = _onComplete;
        }

        /// <summary>
        /// The path argument appears only in the log message; Start takes no argument.
        /// </summary>
        public void Load(string path)
        {
            Debug.Log($"{path} yüklenecek");
            Start();
        }

        public override bool done => base.done;

        public string GetData()
        {
            return www.text;
        }

        public override void OnReay()
        {
            Debug.Log($"hazır :  {url}");
            base.OnReay();
            // The null-conditional invoke lets a loader built without a callback still complete.
            onComplete?.Invoke();
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
