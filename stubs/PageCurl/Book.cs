// Stand-in for Book and AutoFlip (Book - Page Curl asset, with the project's interactableTrue): the book holds its
// pages, current page and interactable flag; AutoFlip turns a spread (two pages) at once, with no animation.
using UnityEngine;

public class Book : MonoBehaviour
{
    public Sprite[] bookPages = new Sprite[0];
    public int currentPage;
    public bool interactable = true;

    public void interactableTrue() => interactable = true;
}

public class AutoFlip : MonoBehaviour
{
    public Book ControledBook;

    Book Target => ControledBook != null ? ControledBook : GetComponent<Book>();

    public void FlipRightPage()
    {
        var book = Target;
        if (book == null || book.currentPage + 2 > book.bookPages.Length) return;
        book.currentPage += 2;
    }

    public void FlipLeftPage()
    {
        var book = Target;
        if (book == null || book.currentPage <= 0) return;
        book.currentPage = Mathf.Max(0, book.currentPage - 2);
    }
}
