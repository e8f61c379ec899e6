/*
 * Kinds of content group: Root, Book, Chapter, ChapterSet, Game, LmsMenu.
 */
namespace App.EvneMex
{
    public enum GroupType
    {
        Root,
        Book,
        Chapter,
        ChapterSet,
        Game,
        LmsMenu
    }
}
