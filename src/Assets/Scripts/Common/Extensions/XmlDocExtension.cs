/*
 * Typed readers for XmlAttribute that return a default when the attribute is null, plus small
 * writers for building and saving XML nodes. Number readers parse with the invariant culture, so
 * the device locale does not change how "1.5" is read. A malformed value makes Parse throw; the
 * default is used only when the attribute is missing.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using App.EvneMex.Helpers;
using Assets.Scripts.Common.Utils;
using UnityEngine;

namespace Assets.Scripts.Common.Extensions
{
    public static class XmlDocExtension
    {
        public static int Int32Value(this XmlAttribute node, int defaultVal = 0)
        {
            if (node == null)
            {
                return defaultVal;
            }
            // NumberStyles.Any allows surrounding spaces, a sign, thousands separators and a
            // currency symbol.
            return int.Parse(node.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public static int RoundToIntValue(this XmlAttribute node, int defaultVal = 0)
        {
            if (node == null)
            {
                return defaultVal;
            }
            // Reads the value as a float and rounds it; Mathf.Round sends a .5 value to the even
            // number, so "2.5" gives 2 and "3.5" gives 4.
            return (int)Mathf.Round(FloatValue(node, defaultVal));
        }

        public static bool BoolValue(this XmlAttribute node, bool defaultValue = false)
        {
            if (node == null)
            {
                return defaultValue;
            }
            // Case and surrounding whitespace are ignored, so " TRUE " counts as true; anything
            // else is false.
            if (node.Value.ToLower().Trim() == "true")
            {
                return true;
            }
            return false;
        }

        public static Color ColorValue(this XmlAttribute node)
        {
            if (node == null)
            {
                // A missing attribute gives white.
                return Color.white;
            }
            var hexValue = node.Value;
            hexValue = hexValue.Replace("0x", "");//in case our Hex number has 0x in front of it
            // Example: "0xFF" becomes "FF", is padded to "0000FF" and is parsed as "#0000FF",
            // which is blue. An eight-digit value is read by ColorUtility as RRGGBBAA.
            while (hexValue.Length < 6)//pad with zeros
            {
                hexValue = "0" + hexValue;
            }
            Color nextColor;
            ColorUtility.TryParseHtmlString("#" + hexValue, out nextColor);
            return nextColor;
        }

        /// <summary>
        /// Null for a missing attribute, otherwise its value.
        /// </summary>
        public static string ValueNN(this XmlAttribute node)
        {
            if (node == null)
            {
                return null;
            }
            return node.Value;
        }

        public static string ValueNN(this XmlAttribute node, string defaultVal)
        {
            if (node == null)
            {
                return defaultVal;
            }
            return node.Value;
        }

        public static long LongValue(this XmlAttribute node)
        {
            if (node == null)
            {
                return 0;
            }
            return long.Parse(node.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public static ulong ULongValue(this XmlAttribute node)
        {
            if (node == null)
            {
                return 0;
            }
            return ulong.Parse(node.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public static float FloatValue(this XmlAttribute node, float defaultVal = 0)
        {
            if (node == null)
            {
                return defaultVal;
            }
            // Commas are turned into dots first, so both "1,5" and "1.5" read as 1.5.
            return float.Parse(node.Value.Replace(",", "."),
                NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public static void RemoveAllChilds(this XmlNode node)
        {
            // Always removes index 0, since ChildNodes is live and shrinks with each removal.
            while (node.ChildNodes.Count > 0)
            {
                XmlNode child = node.ChildNodes[0];
                node.RemoveChild(child);
            }
        }

        public static void AddElAttribute(this XmlDocument doc, XmlNode parent, string key, string val)
        {
            // Takes the document as a parameter, whereas AddAttribute below gets it from the
            // node's OwnerDocument.
            XmlAttribute elAttr = doc.CreateAttribute(key);
            elAttr.Value = val;
            parent.Attributes.Append(elAttr);
        }

        public static void AddAttribute(this XmlNode parent, string key, string val)
        {
            XmlAttribute attr = parent.OwnerDocument.CreateAttribute(key);
            attr.Value = val;
            parent.Attributes.Append(attr);
        }

        public static void UpdateAttribute(this XmlNode parent, string key, string val)
        {
            // The attribute must already exist; the indexer yields null for a missing name, and
            // setting Value on it then throws.
            parent.Attributes[key].Value = val;
        }

        public static XmlNode AddElement(this XmlNode parent, string name)
        {
            XmlElement node = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(node);
            return node;
        }

        public static string GetStringVal(this XmlNode node)
        {
            string xmlOuterContent = "";
            using (StringWriter sl = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(sl))
                {
                    writer.Formatting = Formatting.Indented;
                    // WriteContentTo writes only the node's children, so the node's own tag is not
                    // part of the returned text.
                    node.WriteContentTo(writer);
                }
                xmlOuterContent = sl.ToString();
            }
            return xmlOuterContent;
        }

        public static void SaveToFile(this XmlNode node, string writePath)
        {
            string path = writePath;

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;
            // Writes the node itself as indented UTF-8, replacing any file at writePath;
            // WriteEndDocument closes any elements left open.
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                node.WriteTo(writer);
                writer.WriteEndDocument();
            }
        }
    }
}
