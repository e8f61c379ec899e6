/*
 * Groups that asset bundles fall under: Common, Lms, Elifba, Games.
 */
namespace App.EvneMex
{
    public enum CollectiveBundleGroup
    {
        Common,
        Lms,
        Elifba,
        Games
    }
}
