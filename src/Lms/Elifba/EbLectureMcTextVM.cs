/*
 * One lecture item, read from either an mc node or a text node. The constructor reads alignment,
 * four paddings, image and sound attributes. For text nodes it also keeps the trimmed inner text.
 * Any other node name is treated as an image item.
 */
using Assets.Scripts.Common.Extensions;
using System.Xml;
using UnityEngine;

namespace Lms.Elifba
{
    public class EbLectureMcTextVM
    {
        public int paddingTop;
		public int paddingBottom;
		public int paddingLeft;
		public int paddingRight;
        public string align;
		public string imgName;
		public string soundName; 
		public int order;
		public bool interactive;
		public string text;
        public EbLectureItemType itemType;

        public EbLectureMcTextVM(XmlNode node)
        {
            if (node == null) Debug.Log("hi");
            // Each padding falls back to this value through Int32Value. align falls back to
            // "center".
            int pDef = 5;
            align = node.Attributes["align"].ValueNN("center");

            paddingLeft = node.Attributes["padding-left"].Int32Value(pDef);
            paddingRight = node.Attributes["padding-right"].Int32Value(pDef);
            paddingTop= node.Attributes["padding-top"].Int32Value(pDef);
            paddingBottom = node.Attributes["padding-bottom"].Int32Value(pDef);

            imgName = node.Attributes["img"].ValueNN();
            soundName = node.Attributes["sound"].ValueNN();

            if (node.Name == "text")
            {
                this.text = node.InnerText.Trim();
                // Only CRLF pairs are removed, so "a\r\nb" becomes "ab" while a lone "\n" stays.
                this.text = this.text.Replace("\r\n", "");
                this.itemType = EbLectureItemType.Text;
            }
            else
            {
                this.itemType = EbLectureItemType.Image;
            }

        }
    }
}
