/*
 * Holds the scene timelines that TimelineXmlParser builds from one XML string. Destroy releases
 * each scene's nodes, then clears and drops the list; a second call does nothing.
 */
using System.Collections.Generic;

namespace Lms.Dm.TimelineDm
{
    public class ChapterTimeline
    {
        public List<SceneTimeline> sceneTimelineList;

        /// <summary>
        /// Parse errors from the XML propagate out of this constructor.
        /// </summary>
        public ChapterTimeline(string dataString) {
            sceneTimelineList = TimelineXmlParser.Parse(dataString);
        }

        internal void Destroy() {
            if (sceneTimelineList != null) {
                foreach (SceneTimeline item in sceneTimelineList) {
                    item.Destroy();
                }
                sceneTimelineList.Clear();
                sceneTimelineList = null;
            }
        }
    }
}
