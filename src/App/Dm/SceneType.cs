/*
 * Scene kinds: default, LMS content video or activity, LMS game, LmsMM.
 */
namespace App.Dm
{
    public enum SceneType
    {
        Default,
        LmsContentVideo,
        LmsContentActivity,
        LmsGame,
        LmsMM
    }
}
