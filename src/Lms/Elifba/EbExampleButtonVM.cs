/*
 * Holds two XML-backed view models: one describes an example button and the other describes a
 * group that buttons can belong to. Each XML constructor copies named attributes into public
 * fields. Most attributes are read through ValueNN, but id is read through Value, so every button
 * or group node needs an id attribute.
 */
using Assets.Scripts.Common.Extensions;
using Lms.Elifba.DmHelpers;
using System.Xml;

namespace Lms.Elifba
{
    public class EbExampleButtonVM
    {
        public string id;
        public string answerText;
        public string soundNameTeacher;
        public string soundNameChildren;

        public string postitKey;
        public int index;
        public int imgNo;
        public string[] groups;
        public bool enable;
        
        /// <summary>
        /// Used when buttons are generated from page parameters instead of from XML nodes. The
        /// caller then sets every field.
        /// </summary>
        public EbExampleButtonVM()
        {

        }

        /// <summary>
        /// Attribute names are fixed: cevab gives the answer text, postObj gives the postit key,
        /// and groupID gives the comma-separated group ids.
        /// </summary>
        public EbExampleButtonVM(XmlNode xmlNode)
        {
            id = xmlNode.Attributes["id"].Value;
            answerText = xmlNode.Attributes["cevab"].ValueNN();
            postitKey = xmlNode.Attributes["postObj"].ValueNN();
            var groupIds = xmlNode.Attributes["groupID"].ValueNN();
            // groups stays null when groupID is null or empty. Otherwise a value such as "a,b"
            // splits into two entries, and the entries are not trimmed.
            if (!string.IsNullOrEmpty(groupIds))
            {
                groups = groupIds.Split(',');
            }
            enable = xmlNode.Attributes["enable"].BoolValue(true);
            soundNameTeacher= xmlNode.Attributes["soundTeacher"].ValueNN();
            soundNameChildren= xmlNode.Attributes["soundChildren"].ValueNN();
        }
    }

    public class EbExampleGroupModel
    {
        public string id;
        public string img;
        public string text;
        public string title;
        public UnityEngine.Color color;
        public string soundName;

        /// <summary>
        /// The id attribute must exist. The other attributes go through the ValueNN and ColorValue
        /// helpers.
        /// </summary>
        public EbExampleGroupModel(XmlNode node)
        {
            id = node.Attributes["id"].Value;
            img = node.Attributes["img"].ValueNN();
            text = node.Attributes["data"].ValueNN();
            title = node.Attributes["title"].ValueNN();
            soundName = node.Attributes["sound"].ValueNN();
            color = node.Attributes["color"].ColorValue();
        }
    }
}
