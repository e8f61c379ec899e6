/*
 * Maps an XML data element to a content node by its type attribute: mp4 gives a video node, anim
 * gives an animation node, and any other type yields null.
 */
using System.Xml;
using Lms.Dm.LmsContentTypes;

namespace Lms.Dm
{
    public class LmsContentNodeFactory
    {
        public static LmsContentNode CreateContentNode(XmlNode item)
        {
            var label = item.Attributes["label"].Value;
            var type = item.Attributes["type"].Value;
            LmsContentNode node = null;
            if (type == "mp4")
            {
                node = new LmsVideoNode();
            }
            else if (type == "anim")
            {
                node = new LmsAnimNode();
            }

            return node;
        }
    }
}
