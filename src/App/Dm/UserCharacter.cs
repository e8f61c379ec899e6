/*
 * The character the user plays as: boy, girl, or none.
 */
namespace App.Dm
{
    public enum UserCharacter
    {
        boy,
        girl,
        none
    }
}
