/*
 * Loads a local XML file whose <root> may list <imports>, and splices each imported file into that
 * document. LoadLocalXml parses the main file, then resolves imports relative to its folder. Each
 * import's <group> element replaces the <reference> element whose key matches. Once LoadLocalXml
 * returns, rootNode exposes the merged tree.
 */
using System;
using System.IO;
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.Common.RallarexProgressQueue;
using Assets.Scripts.Common.RallarexProgressQueue.Core;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Xml;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Common.Xml
{
    public class FenbetoXmlLoader
    {
        private bool isLocal;

        public XmlNode rootNode;

        private List<XmlImportNode> importList;

        private XmlDocument xmlDoc;

        public void LoadLocalXml(string path)
        {
            isLocal = true;
            var reader = new StringReader(PerResIO.GetXmlText(path));
            xmlDoc = new XmlDocument();
            // A null resolver stops external DTDs and entities from being fetched during parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(reader);
            rootNode = xmlDoc.SelectSingleNode("/root");
            var rallarexFileInfo = new RallarexFileInfo(path);
            GetLocalXmlImports(rallarexFileInfo.dirPath);
        }

        void GetLocalXmlImports(string dirPath)
        {
            // With no <imports> element, or an empty one, importList is left unset and nothing is
            // merged.
            var importsNode = rootNode.SelectSingleNode("imports");
            if (importsNode != null && importsNode.HasChildNodes)
            {
                importList = new List<XmlImportNode>();
                var importNodes = importsNode.SelectNodes("import");
                var count = importNodes.Count;
                for (int i = 0; i < count; i++)
                {
                    var xmlImportNode = new XmlImportNode(importNodes[i]);
                    importList.Add(xmlImportNode);
                    Debug.Log(dirPath);
                    var reader = new StringReader(PerResIO.GetXmlText($"{dirPath}/{xmlImportNode.name}"));
                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(reader);
                    var groupNode = xmlDoc.SelectSingleNode("/group");
                    // Searches the whole merged document, including groups spliced in by earlier
                    // imports; a key with no matching reference leaves reference null, and the
                    // next line throws.
                    var reference = rootNode.SelectSingleNode($"//reference[@key='{xmlImportNode.key}']");
                    var parentNode = reference.ParentNode;
                    // A node from another XmlDocument must be imported before it can be inserted
                    // here.
                    groupNode = parentNode.OwnerDocument.ImportNode(groupNode, true);
                    xmlImportNode.xml = groupNode;
                    // Inserting after the reference and then removing it keeps the group at the
                    // reference's exact position.
                    parentNode.InsertAfter(groupNode, reference);
                    parentNode.RemoveChild(reference);
                    reference.RemoveAll();
                }
                
            }
            
        }

        public void LoadRemoteXml(string path, Action<XmlNode> onComplete)
        {
            isLocal = false;
        }
    }
}
