/*
 * Loads the resource-tree XML, named RsFile, either from the project's post-build streaming assets
 * folder or through PerResIO. ParseXml turns the root element into a FolderResDm tree and records
 * the tree's version. SetVersion updates both the field and the document, so it needs a successful
 * ParseXml first. Destroy drops the tree and the document.
 */
using System;
using System.IO;
using System.Xml;
using App.Dm;
using App.EvneMex.Helpers;
using UnityEngine;

namespace App.EvneMex
{
    public class FileResTreeDm
    {
        public FolderResDm root;
        public string version;
        public XmlDocument doc;
        public bool hasLocalFiles { get; private set; }
        public void ParseStreamingAssetsXml()
        {
            // Reads Application.dataPath/PostBuildStreamingAssets/Xml/RsFile.xml.
            var path = Application.dataPath + "/" + "PostBuildStreamingAssets" + "/" + "Xml" + "/" + XML_FILE_NAME + @".xml";
            string s = null;
            using (StreamReader o = new StreamReader(path))
            {
                s = o.ReadToEnd();
            }
            ParseXml(s);
        }

        public void ParseLocalXml()
        {
            string s = PerResIO.GetXmlText(XML_FILE_NAME);
            ParseXml(s);
        }

        public void ParseXml(string xmlString)
        {
            // A null or empty string only sets hasLocalFiles to false, leaving any earlier root,
            // doc and version in place.
            if(!String.IsNullOrEmpty(xmlString))
            {
                doc = new XmlDocument();
                doc.LoadXml(xmlString);

                var xml_elem = doc.DocumentElement;
                version = xml_elem.Attributes["version"].Value;
                var rootPath = "";
                // In play mode the root path stays empty, so folder paths are relative; outside
                // play mode they start at the project's data path.
                if (!Application.isPlaying)
                {
                    rootPath = Application.dataPath;
                }
                // The root element's name attribute is overwritten before the tree is built, so
                // the root folder's name depends on IsEditor rather than on the XML.
                if(PerResIO.IsEditor)
                {
                    xml_elem.Attributes["name"].Value = "PostBuildStreamingAssets";
                }
                else
                {
                    xml_elem.Attributes["name"].Value = "StreamingAssets";
                }
                root = new FolderResDm(xml_elem, 0, rootPath);
                hasLocalFiles = true;
            }
            else
            {
                hasLocalFiles = false;
            }
        }

        /// <summary>
        /// Sets versionChangedFlag only when the value differs, and never clears it. Going from "3"
        /// to "4" sets it, and a later call with "4" leaves it set.
        /// </summary>
        public void SetVersion(string val)
        {
            doc.DocumentElement.Attributes["version"].Value = val;
            if (version != val)
            {
                versionChangedFlag = true;
            }
            version = val;
        }


        public const string XML_FILE_NAME = "RsFile";
        public bool versionChangedFlag;
        public static bool hasMissingFile;

        /// <summary>
        /// Clears the root's lists before dropping root, so other holders of that FolderResDm also
        /// see null lists.
        /// </summary>
        public void Destroy()
        {
            if (root != null)
            {
                root.fileList = null;
                root.subFolders = null;
            }
            root = null;
            doc = null;
        }
    }
}
