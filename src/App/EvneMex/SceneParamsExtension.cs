/*
 * Extension wrappers that let callers read settings from a SceneParams that may be null, returning
 * null or the given default instead of throwing. Scene navigation keys come from the "nextScene"
 * and "prevScene" values.
 */
namespace App.EvneMex
{
    public static class SceneParamsExtension
    {
        public static string TryGetVal(this SceneParams target, string key)
        {
            if (target == null)
            {
                return null;
            }

            return target.GetStringValue(key);
        }

        public static bool TryGetBoolVal(this SceneParams target, string key, bool defaultVal = false)
        {
            if (target == null)
            {
                return defaultVal;
            }

            // defaultVal is passed on, so it also applies when the key is missing.
            return target.GetBoolValue(key, defaultVal);
        }

        public static string GetNextSceneKey(this SceneParams target)
        {
            if (target == null)
            {
                return null;
            }

            var val = target.GetStringValue("nextScene");

            return val;
        }

        public static string GetPrevSceneKey(this SceneParams target)
        {
            if (target == null)
            {
                return null;
            }

            var val = target.GetStringValue("prevScene");

            return val;
        }
    }
}
