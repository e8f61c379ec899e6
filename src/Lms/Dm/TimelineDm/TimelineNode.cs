/*
 * Holds one timed text entry; both times are XML values divided by 1000, and index is the entry's
 * position within its scene.
 */
namespace Lms.Dm.TimelineDm
{
    public class TimelineNode
    {
        public float beginTime;
        public float endTime;
        public string text;
        public int index;

        public override string ToString() {
            return text;
        }
    }
}
