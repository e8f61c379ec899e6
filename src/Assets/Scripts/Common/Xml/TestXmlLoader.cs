/*
 * Scene script that, on Start, sets up UniRx observable logging and loads a partial XML document.
 * When the document is ready, it logs the document, writes it with ResXmlWriter, and then logs an
 * exception and an error.
 */
using System;
using App.EvneMex.Helpers;
using UniRx;
using UniRx.Diagnostics;
using UnityEngine;

namespace Assets.Scripts.Common.Xml
{
    public class TestXmlLoader : MonoBehaviour
    {
        private void Start()
        {
            ApplicationInitialize();
            var loader = new PartialXmlLoader("http://content.example/cd/tr/101/Resources/xml/rs_tr/RsMap.xml");
            // The callback is assigned before Load, so it is in place when loading finishes.
            loader.onReady = () =>
            {
                var partialNode = loader.partialNode;
                Debug.Log("hiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiiii");
                Debug.Log(loader.partialNode);
                var writer = new ResXmlWriter();
                writer.WriteXml(new ResXmlLoadResult() {loader = loader});
                var exp = new Exception("hata exception");
                Debug.LogException(exp);
                Debug.LogError("aha işte hata oldu");
            };
            loader.Load();
        }

        /// <summary>
        /// Forwards ObservableLogger entries to the Unity console and subscribes to the Error and
        /// Exception entries only.
        /// </summary>
        public static void ApplicationInitialize()
{
    // Observable console(Logger.UnityEngine) log
    ObservableLogger.Listener.LogToUnityDebug();

    // filtering when Error or Exception
    ObservableLogger.Listener.Where(x => x.LogType == LogType.Error || x.LogType == LogType.Exception)
        .Subscribe(x => { var message = x.Message; });
}

    }
}
