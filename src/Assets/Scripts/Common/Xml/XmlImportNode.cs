using System.Collections.Generic;
using System.Xml;

namespace Assets.Scripts.Common.Xml
{
    /// <summary>
    /// An &lt;import name="..." key="..."/&gt; entry: the file to read and the reference it replaces.
    /// "{lang}" in a name stands for the current language.
    /// </summary>
    public class XmlImportNode
    {
        private static readonly Dictionary<string, string> importParams = new Dictionary<string, string>();

        public string name;
        public string key;
        public XmlNode xml;

        public XmlImportNode(XmlNode node)
        {
            name = node.Attributes["name"].Value;
            key = node.Attributes["key"]?.Value;
            foreach (var param in importParams)
                name = name.Replace("{" + param.Key + "}", param.Value);
        }

        public static void InitImportParams()
        {
            importParams.Clear();
            importParams["lang"] = global::App.Dm.LangDm.GetLang().ToString();
        }
    }
}
