/*
 * Declares a class with no members.
 */
namespace Assets.Scripts.Common.Utils.Display
{
    public class SpriteUtils
    {



    }
}
