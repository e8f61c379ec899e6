/*
 * Loads an XML text, from storage or by URL, and merges in its imports through child loaders that
 * share the same local flag; this runs synchronously and recursively, so a child's own imports are
 * merged before the parent uses its root, and onReady fires once the whole tree is merged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.EvneMex.Helpers;

namespace Assets.Scripts.Common.Xml
{
    /// <summary>
    /// Reads an XML resource whose root may list &lt;imports&gt;: each imported file is loaded by its
    /// own child loader and its root element takes the place of the &lt;reference&gt; with the same
    /// key, or is appended to the root when there is none.
    /// </summary>
    public class PartialXmlLoader
    {
        public string path;
        public string name;
        public string initialText;
        public XmlDocument xmlDoc;
        public XmlNode partialNode;
        public List<PartialXmlLoader> childLoaders;
        public Action onReady;
        private readonly bool local;

        public PartialXmlLoader(string url) : this(url, false)
        {
        }

        public PartialXmlLoader(string url, bool local)
        {
            path = url;
            name = Path.GetFileName(url);
            this.local = local;
        }

        public void Load()
        {
            initialText = local ? PerResIO.GetXmlText(path) : ReadRemote(path);
            // Without a resolver, the parser fetches no external DTD or entity files that the text
            // names.
            xmlDoc = new XmlDocument { XmlResolver = null };
            xmlDoc.LoadXml(initialText);
            partialNode = xmlDoc.DocumentElement;
            // Imports are merged before onReady runs, so listeners see the final document.
            LoadImports();
            onReady?.Invoke();
        }

        private static string ReadRemote(string url)
        {
            using (var client = new System.Net.Http.HttpClient())
                return client.GetStringAsync(url).Result;
        }

        private void LoadImports()
        {
            var importsNode = partialNode.SelectSingleNode("imports");
            if (importsNode == null)
                return;
            childLoaders = new List<PartialXmlLoader>();
            // Child paths are relative to this file's folder: data/main.xml importing part.xml
            // loads data/part.xml, and a bare file name uses the import name as it is.
            var dir = Path.GetDirectoryName(path)?.Replace('\\', '/');
            foreach (XmlNode importNode in importsNode.SelectNodes("import"))
            {
                var import = new XmlImportNode(importNode);
                var childPath = string.IsNullOrEmpty(dir) ? import.name : dir + "/" + import.name;
                var child = new PartialXmlLoader(childPath, local);
                child.Load();
                childLoaders.Add(child);
                import.xml = xmlDoc.ImportNode(child.partialNode, true);
                // The XPath searches from the document root, so the first reference with this key
                // anywhere matches, including one merged in by an earlier import; an import
                // without a key is appended.
                var reference = import.key == null ? null : partialNode.SelectSingleNode($"//reference[@key='{import.key}']");
                if (reference != null)
                {
                    // Inserting before removing keeps the imported root at the reference's
                    // position.
                    reference.ParentNode.InsertAfter(import.xml, reference);
                    reference.ParentNode.RemoveChild(reference);
                }
                else
                {
                    partialNode.AppendChild(import.xml);
                }
            }
            // Dropping the processed import list keeps it out of the merged document.
            partialNode.RemoveChild(importsNode);
        }

        public XmlNode GetChildXmlNode(string nodeName)
        {
            return partialNode.SelectSingleNode(nodeName);
        }

        public void IteareAction(Action<PartialXmlLoader> action)
        {
            // Visits direct children only; grandchildren are reached through each child's own
            // list.
            if (childLoaders == null)
                return;
            foreach (var child in childLoaders)
                action(child);
        }

        public void Destroy()
        {
            // Children are torn down first, so the whole loader tree gives up its documents.
            if (childLoaders != null)
                foreach (var child in childLoaders)
                    child.Destroy();
            childLoaders = null;
            partialNode = null;
            xmlDoc = null;
            onReady = null;
        }
    }
}
