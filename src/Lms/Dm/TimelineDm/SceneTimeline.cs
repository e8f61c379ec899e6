/*
 * Holds one scene's timed nodes; the parser fills nodeList and derives beginTime and endTime from
 * its first and last node.
 */
using System.Collections.Generic;

namespace Lms.Dm.TimelineDm
{
    public class SceneTimeline
    {
        public string sceneKey;
        public float beginTime;
        public float endTime;
        public List<TimelineNode> nodeList;

        public SceneTimeline() {
            nodeList = new List<TimelineNode>();
        }

        internal void Destroy() {
            nodeList = null;
        }
    }
}
