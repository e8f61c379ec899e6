/*
 * Describes one file resource, built from AlcFileInfo or from an XML node in the resource tree.
 * The XML form derives a ".dat" path under persistent data, records whether it exists, and on
 * Android raises the static FileResTreeDm.hasMissingFile flag when it does not. SetVersion writes
 * back into the source node, so the shared XmlDocument keeps the new version.
 */
using System.IO;
using System.Xml;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using UnityEngine;

namespace App.EvneMex
{
    public class FileResDm : BaseResDm
    {
        public string name;

        public string ext;
        
        public string path;
        
        public int version;
        
        public string folderPath;

        private XmlNode xNode;

        public string discExt;
        public string discPath { get; private set; }
        public bool existOnDisc { get; private set; }

        /// <summary>
        /// This constructor leaves discPath null and existOnDisc false.
        /// </summary>
        public FileResDm(AlcFileInfo inf)
        {            
            path = inf.path;
            version = 1;
            ext = inf.extension;
            name = inf.name;
            folderPath = inf.dirPath;
        }

        public FileResDm(XmlNode node, string folderPath = "")
        {
            this.xNode = node;
            this.name = node.Attributes["name"].Value;
            this.ext = node.Attributes["ext"].ValueNN();
            this.version = node.Attributes["version"].Int32Value();
            if (!string.IsNullOrEmpty(folderPath))
            {
                this.path = folderPath + "/" + this.name;
                this.folderPath = folderPath;
            }
            else
            {
                this.path = this.name;
            }
            discExt = "dat";
            // discPath is built before ext is appended to path. For folderPath "Img", name "logo"
            // and ext "png", discPath is persistent/Img/logo.dat and path becomes Img/logo.png.
            this.discPath = Path.Combine(Application.persistentDataPath, path + "." + discExt);
            existOnDisc = File.Exists(this.discPath);
            this.path = this.path + "." + ext;
            if(!existOnDisc)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    Debug.Log(discPath + " miising");
                    // The flag is static and shared by every entry; one missing file on Android
                    // sets it for the whole tree.
                    FileResTreeDm.hasMissingFile = true;
                }
            }
        }

        public void SetVersion(int val)
        {
            this.version = val;
            // Write the version back to the XML node when this entry was parsed from one.
            if (xNode != null)
            {
                xNode.Attributes["version"].Value = version.ToString();
            }
        }

        public void OnDiscFileReady()
        {
            existOnDisc = true;
        }

        internal void Destroy()
        {
        }
    }
}
