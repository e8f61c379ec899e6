/*
 * Turns timeline XML into a list of SceneTimeline objects. Each scene element under /root becomes
 * one timeline keyed by its key attribute. Each of its node elements becomes a TimelineNode, with
 * begin and end divided by 1000, the inner text of its text child, and its position as index. A
 * scene's span runs from its first node's begin to its last node's end.
 */
using Assets.Scripts.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Lms.Dm.TimelineDm
{
    public class TimelineXmlParser
    {
        public static List<SceneTimeline> Parse(string dataString) {
            var result = new List<SceneTimeline>();

            var xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external entities or DTDs.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(dataString);
            // A document without a root element named root leaves this null, and the next line
            // throws NullReferenceException.
            XmlNode root = xmlDoc.SelectSingleNode("/root");

            XmlNodeList sceneNodeList = root.SelectNodes("scene");
            var totalSceneCount = sceneNodeList.Count;
            for (int sceneIterator = 0; sceneIterator < totalSceneCount; sceneIterator++) {
                var sceneNode = sceneNodeList[sceneIterator];

                // A scene without a key attribute throws NullReferenceException.
                string sceneKey = sceneNode.Attributes["key"].Value;

                SceneTimeline sceneTimeline = new SceneTimeline();
                result.Add(sceneTimeline);

                sceneTimeline.sceneKey = sceneKey;

                XmlNodeList nodeList = sceneNode.SelectNodes("node");
                var totalNodeCount = nodeList.Count;
                for (int nodeIterator = 0; nodeIterator < totalNodeCount; nodeIterator++) {
                    var node = nodeList[nodeIterator];

                    TimelineNode timelineNode = new TimelineNode();

                    // begin="1500" becomes 1.5; a missing begin or end attribute, or a missing
                    // text child, throws.
                    timelineNode.beginTime = node.Attributes["begin"].FloatValue() / 1000f;
                    timelineNode.endTime = node.Attributes["end"].FloatValue() / 1000f;
                    timelineNode.text = node.SelectSingleNode("text").InnerText;

                    sceneTimeline.nodeList.Add(timelineNode);
                    timelineNode.index = nodeIterator;
                }

                // Takes the first and last nodes in document order, not the minimum and maximum:
                // nodes 0.5–2 and 3–4.25 give 0.5 to 4.25. A scene with no node elements makes
                // First() throw InvalidOperationException.
                sceneTimeline.beginTime = sceneTimeline.nodeList.First().beginTime;
                sceneTimeline.endTime = sceneTimeline.nodeList.Last().endTime;
            }

            return result;
        }
    }
}
