/*
 * Reads XML text from a local resource path as a progress-queue item. Load only stores the path,
 * and GetData passes that path to PerResIO.GetXmlText on every call.
 */
using App.EvneMex.Helpers;
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using UnityEngine;


namespace Assets.Scripts.Common.Xml
{
    public class LocalXmlLoader : IXmlLoader,IProgressQueueItem
    {
        private string path;

        /// <summary>
        /// Always reports done, so a progress queue never waits on this item; Start and Stop do
        /// nothing.
        /// </summary>
        public bool done => true;

        public string name { get => ""; set { } }

        public string GetData()
        {
            return PerResIO.GetXmlText(path);
        }

        public void Load(string path)
        {
            this.path = path;
        }

        public void Destroy()
        {
            
        }
        
        public void Start()
        {

        }
        
        public void Stop()
        {
            
        }
    }
}
