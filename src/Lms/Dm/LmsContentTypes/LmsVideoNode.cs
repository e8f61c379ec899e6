/*
 * Two content node subtypes: LmsVideoNode opens the scene named "LmsVideoScene", and LmsAnimNode
 * keeps the base behavior.
 */
namespace Lms.Dm.LmsContentTypes
{
    public class LmsVideoNode : LmsContentNode
    {
        public override string GetScreenName() {
            return "LmsVideoScene";
        }
    }

    public class LmsAnimNode : LmsContentNode
    {
        public LmsAnimNode() {
        }
    }
}
