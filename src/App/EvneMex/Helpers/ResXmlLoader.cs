/*
 * Wraps a PartialXmlLoader for the resource map and reports it through readyEvent. LoadLocal loads
 * at once and raises the event before returning, while LoadRemote raises it when the loader's
 * onReady callback fires.
 */
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.App.Dm.Cookies;
using Assets.Scripts.Common.Xml;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

namespace App.EvneMex.Helpers
{
    public class ResXmlLoadResult
    {
        public PartialXmlLoader loader;
    }

    public class ResXmlEvent : UnityEvent<ResXmlLoadResult> { }

    public class ResXmlLoader
    {
        public bool isRemote;
        public bool isReady;
        public ResXmlEvent readyEvent;

        private PartialXmlLoader loader; // will just read local <import /> from node

        /// <summary>
        /// Import parameters are set up here, before any loader is created.
        /// </summary>
        public ResXmlLoader()
        {
            isReady = false;
            readyEvent = new ResXmlEvent();
            XmlImportNode.InitImportParams();
        }


        /// <summary>
        /// Listeners must be added to readyEvent before this call, because the event fires
        /// synchronously.
        /// </summary>
        public void LoadLocal()
        {
            isRemote = false;
            ResXmlLoadResult res = new ResXmlLoadResult();

            var url = GetLocalPath();
            loader = new PartialXmlLoader(url, true);
            loader.Load();
            res.loader = loader;
            readyEvent.Invoke(res);
        }


        public void LoadRemote(string url)
        {
            loader = new PartialXmlLoader(GetLocalPath(), false); // from local forder and local filew

            loader.onReady = () => {
                ResXmlLoadResult res = new ResXmlLoadResult();
                res.loader = loader;
                readyEvent.Invoke(res);
            };
        }

        public static string GetLocalPath_backup()
        {
            string lang = LangDm.GetLang().ToString();

            return "rs_" + lang + "/rsMap";
        }
        
        /// <summary>
        /// A relative map name, not a file path. The variant above prefixes rs_ and the language.
        /// </summary>
        public static string GetLocalPath()
        {
            return "rsMap";
        }

        /// <summary>
        /// Requires a prior LoadLocal or LoadRemote, since loader is used without a null check.
        /// readyEvent is null afterwards.
        /// </summary>
        internal void Destroy()
        {
            loader.Destroy();
            loader = null;

            readyEvent.RemoveAllListeners();
            readyEvent = null;
        }


    }
}
