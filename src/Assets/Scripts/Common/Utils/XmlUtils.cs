/*
 * Writes XML text to a file under Application.persistentDataPath, and strips a byte order mark and
 * the first line from XML strings. WriteXmlText parses the text before the file is opened, so
 * malformed XML throws before anything is written.
 */
using App.Dm;
using Assets.Scripts.Common.Extensions;
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Assets.Scripts.Common.Utils
{
    public class XmlUtils
    {
        public static void WriteXmlText(string text, string subPath)
        {
            var path = subPath;
            // A path that already contains persistentDataPath is used as given; otherwise it is
            // treated as relative to it.
            if (!path.Contains(Application.persistentDataPath))
            {
                path = Application.persistentDataPath + "/" + subPath;
            }

            FileFolderHelper.CheckAndCreateDir(path);
            
            text = text.Trim();
            if (!text.StartsWith("<?xml"))
            {
                text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + text;
            }
            
            var xmlWriterSettings = new XmlWriterSettings();
            // UTF8Encoding(false) writes no byte order mark.
            xmlWriterSettings.Encoding = new UTF8Encoding(false); // this used for remove 9 char from xml
            
            Debug.Log(text);
                
            var xdoc = XDocument.Load(new StringReader(text));
            using (var writer = XmlWriter.Create(path, xmlWriterSettings))
            {
                xdoc.Save(writer);
                writer.Close();
            }

            Debug.Log(path);
        }
        
        
        
        public static void WriteXmlNode(XmlNode node, string subPath)
        {
            WriteXmlText(node.GetStringVal(),subPath);
        }

        public static string RemoveMarkUTF8(string source)
        {
            var byteOrderMarkUtf8 = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
            if (source.StartsWith(byteOrderMarkUtf8))
            {
                source = source.Remove(0, byteOrderMarkUtf8.Length);
            }
            
            // Everything before the first Environment.NewLine is dropped, whatever that line
            // holds, and the newline itself is kept. On Windows, "<?xml ...?>\r\n<root/>" becomes
            // "\r\n<root/>". Text without a newline is returned with only the mark removed.
            var headerEndIndex = source.IndexOf(System.Environment.NewLine);

            if (headerEndIndex > -1)
            { // xml header is found
                source = source.Substring(startIndex: headerEndIndex);
            }

            return source;
            
        }
    }
}
