/*
 * File info whose full path is the stored path unchanged. The FileResDm-based constructor forces
 * the extension to "dat"; the XML one sets nothing.
 */
using System.Xml;
using App.Dm;
using UnityEngine;

namespace App.EvneMex
{
    public class DiscFileResInfo : FileResInfoBase
    {
        private FileResDm fileDm;

        public DiscFileResInfo(FileResDm fileDm, AlcFileInfo inf) : base(fileDm, inf)
        {
            this.ext = "dat";
        }

        public DiscFileResInfo(XmlNode node, string folderPath) : base(node, folderPath)
        {
        }

        public override string GetFullPath()
        {
            return path;
        }
    }
}
