/*
 * Abstract base for file path info; subclasses define GetFullPath. The AlcFileInfo constructor
 * copies path, extension and directory, while the XML constructor leaves every field at its
 * default.
 */
using System.Xml;
using App.Dm;
using UnityEngine;

namespace App.EvneMex
{
    public abstract class FileResInfoBase
    {
        public string ext;

        public bool exist;

        public string path;

        public string folderPath;
        public bool isEncripted;

        public abstract string GetFullPath();

        public FileResInfoBase(FileResDm fileDm, AlcFileInfo inf)
        {
            this.path = inf.path;
            this.ext = inf.extension;
            this.folderPath = inf.dirPath;
        }
        public FileResInfoBase(XmlNode node, string folderPath)
        {
            

        }

    }
}
