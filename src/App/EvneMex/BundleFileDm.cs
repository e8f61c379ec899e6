/*
 * Describes one file inside a bundle and its Path. It is built either from an asset name that
 * AlcFileInfo splits up, or from an XML node plus a type name and extension, which gives the path
 * Dir/Name.Extension. TypeName is set only by the XML constructor.
 */
using System.Xml;
using App.Dm;
using App.EvneMex.Helpers;
using Assets.Scripts.Common.Extensions;
using UnityEngine;

namespace App.EvneMex
{
    public class BundleFileDm
    {
        public string Name { get; private set; }

        public string Extension;
        public string Dir { get; private set; }
        public string Path;
        public string TypeName { get; private set; }


        public BundleFileDm(string fullName)
        {
            AlcFileInfo info = new AlcFileInfo(fullName);
            this.Name = info.name;
            this.Path = fullName;
            this.Extension = info.extension;
            this.Dir = info.dirPath;
        }

        public BundleFileDm(XmlNode nod, string typeName, string extension)
        {
            this.Extension = extension;
            this.Name = nod.Attributes["name"].ValueNN();
            // When the name attribute is missing or empty, the key attribute plus ".dat" is used
            // instead. For key "a1" and extension "png", Path becomes dir/a1.dat.png.
            if (string.IsNullOrEmpty(this.Name))
            {
                Debug.Log(nod.GetStringVal());
                this.Name = nod.Attributes["key"].Value + ".dat";
            }
            var dirPath = nod.Attributes["dir"].Value;
            dirPath = ResXmlParser.NormalizePathString(dirPath);

            this.Dir = dirPath;
            this.TypeName = typeName;

            this.Path = Dir + @"/" + Name + @"." + Extension;
        }

    }
}
