/*
 * Loads the "NamazData" XML text through PerResIO. Parse reads /root/videoParts/part into
 * NhContentPart objects and /root/timeline/data into NhTimeLineHolder objects, then gives each
 * part the timeline whose id matches its own. NamazDm carries both lists, and Destroy drops them.
 */
using System.Collections.Generic;
using System.Linq;
 using Assets.Scripts.Common.Extensions;
 using Assets.Scripts.Common.Utils;
 using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
 using Assets.Scripts.Mdl.Media.Video.VideoDm;
 using UnityEngine;
 using XmlDocument = System.Xml.XmlDocument;
 using XmlNodeList = System.Xml.XmlNodeList;
 using XmlNode = System.Xml.XmlNode;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel {
    public class NamazDataXmlParser  {
        
        public NamazDm Parse(){
            var dm=new NamazDm();
            var xmlData = global::App.EvneMex.Helpers.PerResIO.GetLmsXmlText("NamazData");
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlData);
            // No node lookup here is null-checked, so a missing root, timeline or videoParts
            // element throws on the next dereference.
            var docEl = xmlDoc.SelectSingleNode("/root");
            var timelineElement = docEl.SelectSingleNode("timeline").SelectNodes("data");
            dm.parts = ParseParts(docEl.SelectSingleNode("videoParts").SelectNodes("part"));
            dm.timelineList = ParseTimelineDataNodes(timelineElement);
            foreach (var item in dm.parts)
            {
                // A part with no matching timeline gets null. Two timelines with the same id make
                // SingleOrDefault throw InvalidOperationException.
                var timeline = dm.timelineList.SingleOrDefault(x => x.id == item.id);
                item.timeline = timeline;
            }

            return dm;
        }

        
        private List<NhContentPart> ParseParts(XmlNodeList xmlNodeList)
        {
            var itemList=new List<NhContentPart>();
            for (var i = 0; i < xmlNodeList.Count; i++) {
                var xmlNode = xmlNodeList[i];
                var part= new NhContentPart(xmlNode);
                // The id, source and youtube attributes are required: a missing one makes the
                // indexer return null, and .Value then throws.
                part.id = xmlNode.Attributes["id"].Value;
                part.source = xmlNode.Attributes["source"].Value;
                part.youtubeUrl = xmlNode.Attributes["youtube"].Value;
                var videoNodeList = xmlNode.ChildNodes;
                // The duration comes from the child whose "key" attribute equals "duration". Its
                // text is stored unparsed.
                var durationNode = GetChildElementByAtrribute(videoNodeList, "key", "duration");
                var xmlDuration = durationNode.InnerText;
                part.duration = xmlDuration;;
                // The size map is built from the whole part node by MimetoVideoResolitionDm.
                part.sizeMap = MimetoVideoResolitionDm.GetVideoSizeMapDic(xmlNode);
                itemList.Add(part);
            }
            
            return itemList;
        }

        private XmlNode GetChildElementByAtrribute(XmlNodeList xmlList, string key, string value)
        {
            for (var i = 0; i < xmlList.Count; i++) {
                var xmlNode = xmlList[i];
                if(xmlNode.Attributes[key]!=null && xmlNode.Attributes[key].Value==value)return xmlNode;
            }

            return null;
        }


        private List<NhTimeLineHolder> ParseTimelineDataNodes(XmlNodeList nodeList)
        {
            var itemList = new List<NhTimeLineHolder>();

            for (var i = 0; i < nodeList.Count; i++) {
                var timeLineHolder = new NhTimeLineHolder();
                var xmlNode = nodeList[i];
                var id = xmlNode.Attributes["id"].Value;
                var isPart = xmlNode.Attributes["isPart"].BoolValue();
                var isThumbs = xmlNode.Attributes["hasThumbs"].BoolValue();
                var cueList = xmlNode.SelectNodes("cue");

                var totalCues = cueList.Count;
                
                
                timeLineHolder.id = id;;
                timeLineHolder.isPart = isPart;
                timeLineHolder.isThumbs = isThumbs;
                // The holder is added before its cues are filled. Since the list holds a
                // reference, the cues added below still show up in it.
                itemList.Add(timeLineHolder);
                timeLineHolder.nodeList = new List<NhTimelineNode>();
                for (var j = 0; j < totalCues; j++) {
                    var cueNode = cueList[j];
                    var time = cueNode.Attributes["time"].FloatValue();
                    var title = cueNode.Attributes["title"].ValueNN();
                    // Only a non-null title goes through LangDm.Rpl. A null title stays null.
                    if (title != null) {
                        title = global::App.Dm.LangDm.ins.Rpl(title);
                    }


                    var timelineNode = new NhTimelineNode {
                        startTime = time,
                        title = title
                    };
                    // The img attribute is read only when the timeline has thumbnails.
                    if (isThumbs) {
                        timelineNode.imgName = cueNode.Attributes["img"].Value;
                    }
                    timeLineHolder.nodeList.Add(timelineNode);
                }

                // Each cue ends where the next one starts, in document order, and the last cue
                // gets 99999999 as an open end. Cues at 0, 12.5 and 30 end at 12.5, 30 and
                // 99999999.
                for (var j = 0; j < timeLineHolder.nodeList.Count; j++) {
                    var cTimelineNode = timeLineHolder.nodeList[j];
                    if (j < timeLineHolder.nodeList.Count - 1) {
                        var nTimelineNode = timeLineHolder.nodeList[j + 1];

                        cTimelineNode.endTime = nTimelineNode.startTime;
                    }
                    else {
                        cTimelineNode.endTime = 99999999;
                    }
                }
            }

            return itemList;
        }
    }

    public class NamazDm {
        internal List<NhContentPart> parts;
        internal List<NhTimeLineHolder> timelineList;

        public void Destroy() {
            parts = null;
            timelineList = null;
        }
    }
}
