using System.IO;
using System.Linq;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.Kutuphane;
using Assets.Scripts.Mdl.Lms.Kutuphane.Menu;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void TheMenuPagesThreeCoversAPageAndABookTurnsItsPages()
    {
        CourseMediaKit.StartAtMap();
        var covers = LoadBundle("kutuphane_covers", "MasallarResim.png", "HikayelerResim.png", "RamazanResim.png", "HacResim.png");
        var bookPrefab = EngineHost.NewPrefab("Masallar", go =>
        {
            var book = go.AddComponent<Book>();
            book.bookPages = Enumerable.Range(0, 6).Select(_ => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
            go.AddComponent<AutoFlip>().ControledBook = book;
        }, rectTransform: true);
        AssetBundle.RegisterPrefab("kutuphane_books", "Masallar", bookPrefab);
        var books = LoadBundle("kutuphane_books", "Masallar.prefab");

        var menuDm = CourseMediaKit.Scene("kutuphane", "KutuphaneMenu");
        menuDm.InitSceneBundlesDm();
        menuDm.GetBundle("kutuphane_covers").SetBundle(covers);
        var menu = CourseMediaKit.Build<KutuphaneMenuScene>("KutuphaneMenu");
        menu.paginationView.firstItem.onClick = new UnityEngine.UI.Toggle.ToggleEvent();
        menu.SetSceneDm(menuDm);
        EngineHost.RunFrames(200);

        var pages = menu.contentHolder.GetComponentsInChildren<KutuphaneMenuPageView>();
        Assert.Equal(2, menu.paginationView.GetComponentsInChildren<KutuphanePaginationToggle>().Length);
        Assert.Equal(new[] { 3, 1 }, pages.Select(p => p.GetComponentsInChildren<KutuphaneMenuItemView>().Length));
        var first = pages[0].GetComponentsInChildren<KutuphaneMenuItemView>();
        Assert.Equal(new[] { "Masallar", "Hikayeler", "Ramazan" }, first.Select(i => i.model.name));
        Assert.All(first, i => Assert.NotNull(i.image.sprite));
        Assert.All(first, i => Assert.True(i.lockLayer.activeSelf));

        // The book scene: its book from the scene's bundle under the book canvas, pages turned by the buttons.
        var viewDm = CourseMediaKit.Scene("kutuphane", "BookView_Masallar");
        viewDm.InitSceneBundlesDm();
        viewDm.GetAllBundleDm()[0].SetBundle(books);
        new GameObject("CanvasBook").AddComponent<RectTransform>();
        var view = new GameObject("KutuphaneBookView").AddComponent<KutuphaneBookViewScene>();
        view.SetSceneDm(viewDm);
        var shown = GameObject.Find("CanvasBook").GetComponentInChildren<Book>();
        Assert.Equal(KutuphaneBookViewScene.KutuphaneBookName.Masallar, view.currentBookName);
        view.RightPage();
        view.RightPage();
        view.LeftPage();
        Assert.Equal(2, shown.currentPage);
    }

    static AssetBundle LoadBundle(string name, params string[] files)
    {
        var dir = Path.Combine(Application.temporaryCachePath, "bundles", name);
        Directory.CreateDirectory(dir);
        foreach (var file in files) File.WriteAllBytes(Path.Combine(dir, file), new byte[0]);
        return AssetBundle.LoadFromFile(dir);
    }
}
