/*
 * File resource info whose two constructors hand either a FileResDm with an AlcFileInfo, or an XML
 * node with its folder path, straight to FileResInfoBase; url is held as a public field.
 */
using System;
using Assets.Scripts.Common.Extensions;
using UnityEngine;
using App.Dm;
using Assets.Scripts.App.EvneMex;

namespace App.EvneMex
{
    public class InAppFileResInfo : FileResInfoBase
    {
        public string url;


        public InAppFileResInfo(FileResDm parent, AlcFileInfo inf) : base(parent, inf)
        {
        }

        public InAppFileResInfo(System.Xml.XmlNode node, string folderPath) : base(node, folderPath)
        {
            var val = node.Attributes["ext"].ValueNN();
        }

        public override string GetFullPath()
        {
            throw new NotImplementedException();
        }
    }
}
