/*
 * Classifies a scene by its direct parent group only. It counts as LMS when that group is a Book,
 * ChapterSet or Chapter, and as a game when it is a Game or is named "games". Both need
 * sceneDm.parent to be set.
 */
using App.EvneMex;

namespace App.EvneMex
{
    public class GroupTypeUtils
    {
        public static bool InLmsGroup(SceneResDm sceneDm)
        {
            if (sceneDm.parent.type == GroupType.Book || sceneDm.parent.type == GroupType.ChapterSet ||
                sceneDm.parent.type == GroupType.Chapter)
            {
                return true;
            }
            return false;
        }

        public static bool InGameGroup(SceneResDm sceneDm)
        {
            if (sceneDm.parent.type == GroupType.Game || sceneDm.parent.name == "games")
            {
                return true;
            }
            return false;
        }
    }
}
