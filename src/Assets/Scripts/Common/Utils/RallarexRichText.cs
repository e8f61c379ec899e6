/*
 * Accumulates Unity rich-text markup in one StringBuilder. Each Append method adds its text, some
 * wrapped in a tag pair, and ToString returns the whole result. Text is inserted as is, so any tag
 * characters inside it become markup too.
 */
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Common.Utils
{
    /**
     * http://docs.unity3d.com/Manual/StyledText.html
     */
    public class RallarexRichText 
    {
        /// <summary>
        /// Public and shared by every append call; writing to it directly adds text without tags.
        /// </summary>
        public StringBuilder source;

        public RallarexRichText(string text = null)
        {
            if (text == null) source = new StringBuilder();
            else source = new StringBuilder(text);
        }

        public void AppendLineBreak()
        {
            source.Append("\n");
        }

        public void AppendSpace()
        {
            source.Append(" ");
        }

        /// <summary>
        /// Wraps the text in an opening and closing tag of the given name, e.g. ("hi", "b") appends
        /// "&lt;b&gt;hi&lt;/b&gt;".
        /// </summary>
        public void AppendWidthTagName(string appendText, string tagName)
        {
            var text = "<" + tagName + ">" + appendText + "</" + tagName + ">";
            source.Append(text);
        }

        public void AppendBoldText(string appendText)
        {
            AppendWidthTagName(appendText, "b");
        }

        public void AppendText(string appendText)
        {
            source.Append(appendText);
        }

        public void AppendItalicText(string appendText)
        {
            AppendWidthTagName(appendText, "i");
        }

        public void AppendRedText(string appendText)
        {
            AppendColorText(appendText, Color.red);
        }

        public void AppendColorText(string appendText, Color color)
        {
            // ToHtmlStringRGBA gives eight hex digits including alpha, so Color.red becomes
            // "#FF0000FF".
            var colorHtmlHex = "#" + ColorUtility.ToHtmlStringRGBA(color);
            var text = "<color=" + colorHtmlHex + ">" + appendText + "</color>";
            source.Append(text);
        }

        public void AppendColorText(string appendText, string color)
        {
            // Accepts the colour with or without "#", e.g. "ff8800" becomes "#ff8800".
            var colorHtmlHex = color.StartsWith("#") ? color : "#" + color;
            var text = "<color=" + colorHtmlHex + ">" + appendText + "</color>";
            source.Append(text);
        }

        public override string ToString()
        {
            return source.ToString();
        }
    }
}
