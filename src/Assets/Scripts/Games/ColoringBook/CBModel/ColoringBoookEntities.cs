/*
 * Declares an empty internal class with no fields or methods.
 */
namespace Assets.Scripts.Games.ColoringBook.CBModel
{
    internal class ColoringBoookEntities
    {
    }
}
