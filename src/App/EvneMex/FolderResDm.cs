/*
 * Mirrors an XML folder tree as objects and makes a matching directory under Unity's persistent
 * data path for each folder. The XML constructor reads the folder's name and builds its path from
 * the parent's path. It then builds FileResDm children from "file" elements and recurses into
 * "folder" elements with a depth one higher. GetAllFiles flattens the tree and Destroy tears it
 * down depth first. A second constructor instead appends a new "folder" element to a given XML
 * parent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Assets.Scripts.App.EvneMex;
using Assets.Scripts.Common.Extensions;
using UnityEngine;

namespace App.EvneMex
{
    public class FolderResDm : BaseResDm
    {
        /// <summary>
        /// Nesting depth: the top folder gets whatever the caller passes, and each level below gets
        /// one more.
        /// </summary>
        private int _deepIndex;
        public string name;
        public string path;

        public List<FileResDm> fileList;
        public List<FolderResDm> subFolders;
        public FolderResDm parent;
        private string discPath;

        /// <summary>
        /// parentPath is empty for the top folder, so its path is just its name; children receive
        /// this folder's path. Example: parentPath "media" and name "img" give path "media/img",
        /// with the platform's separator.
        /// </summary>
        public FolderResDm(XmlNode xmlNode, int deepIndex, string parentPath = "")
        {
            _deepIndex = deepIndex;
            this.name = xmlNode.Attributes["name"].ValueNN();
            if (!string.IsNullOrEmpty(parentPath))
            {
                if (name != null) path = Path.Combine(parentPath, name);
                else path = parentPath;
            }
            else
            {
                this.path = name;
            }

            // The directory is created on disc before any child is built, so each folder along the
            // path exists by the time its children create theirs.
            discPath = Path.Combine(Application.persistentDataPath, path);
            if (!Directory.Exists(discPath))
            {
                Directory.CreateDirectory(discPath);
                Debug.Log(discPath);
            }


            var fileNodes = xmlNode.SelectNodes("file");
            var folderNodes = xmlNode.SelectNodes("folder");

            fileList = new List<FileResDm>();

            if (fileNodes != null && fileNodes.Count > 0)
            {
                for (int i = 0; i < fileNodes.Count; i++)
                {
                    // Each file is given this folder's relative path, not the disc path.
                    var fileResDm = new FileResDm(fileNodes[i], path);
                    this.fileList.Add(fileResDm);
                }
            }


            int idx = deepIndex + 1;


            if (folderNodes != null && folderNodes.Count > 0)
            {
                // subFolders stays null when there are no folder elements, which GetAllFiles and
                // Destroy check for.
                subFolders = new List<FolderResDm>();
                for (int i = 0; i < folderNodes.Count; i++)
                {
                    var folderResDm = new FolderResDm(folderNodes[i], idx, path);
                    subFolders.Add(folderResDm);
                }
            }

            EditorInit(xmlNode);
        }

        private void EditorInit(XmlNode xmlNode)
        {
            
        }

        /// <summary>
        /// Builds a folder without reading XML or touching the disc: no directory is created,
        /// discPath and subFolders stay unset, and a new "folder" element named after it is
        /// appended to parentNode.
        /// </summary>
        public FolderResDm(string path, string name, XmlNode parentNode, int deepIndex)
        {
            this.path = path;
            this.name = name;
            this._deepIndex = deepIndex;

            this.fileList = new List<FileResDm>();

            var folderNode = parentNode.AddElement("folder");
            folderNode.AddAttribute("name", this.name);
            EditorInit(folderNode);
        }


        /// <summary>
        /// Each subfolder's files are prepended in turn, so the last subfolder's files come first,
        /// earlier subfolders follow, and this folder's own files come last. Example: own [f] with
        /// subfolders A [a] and B [b] gives [b, a, f].
        /// </summary>
        public List<FileResDm> GetAllFiles()
        {
            var list = new List<FileResDm>();

            if (this.fileList != null)
            {
                list = this.fileList.Concat(list).ToList();
            }

            if (this.subFolders != null)
            {
                foreach (var subFolder in this.subFolders)
                {
                    list = subFolder.GetAllFiles().Concat(list).ToList();
                }
            }

            return list;
        }


        /// <summary>
        /// Tears down depth first: each file and subfolder is destroyed before the lists are
        /// cleared and set to null, so a later GetAllFiles returns an empty list.
        /// </summary>
        public void Destroy()
        {
            parent = null;

            if (fileList != null)
            {
                foreach (var fileDm in fileList)
                {
                    fileDm.Destroy();
                }

                fileList.Clear();
                fileList = null;
            }

            if (subFolders != null)
            {
                foreach (var folderResDm in subFolders)
                {
                    folderResDm.Destroy();
                }

                subFolders.Clear();
                subFolders = null;
            }
        }
    }
}
