/*
 * Exercises the library menu the way a store build sees it. OpenMenu registers builders for the
 * menu and book-view scenes and a six-page book prefab in the books bundle. It then fires the
 * command that loads the menu and runs frames until the covers are in place. One test buys the app
 * first, checks the menu's paging and unlocked covers, opens a book, turns its pages and goes back
 * to the map. The other leaves the app unbought and checks that a locked cover only raises a
 * purchase message. Both tests begin from the map through CourseMediaKit.StartAtMap.
 */
using System.Linq;
using App.Comp;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Kutuphane;
using Assets.Scripts.Mdl.Lms.Kutuphane.Menu;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    // Every book is locked until the app is bought, which a store player (Android) does.
    public LibraryTests() => TestApp.AsPlayer(RuntimePlatform.Android);

    [Fact]
    public void TheMenuPagesThreeCoversAPageAndACoverOfTheBoughtAppOpensItsBookWhichTurnsItsPages()
    {
        CourseMediaKit.StartAtMap();
        PurchaseHost.BuyInStore();
        var menu = OpenMenu();
        var pages = menu.contentHolder.GetComponentsInChildren<KutuphaneMenuPageView>();
        // Four covers at three a page make two pages, so there are two pagination toggles and the
        // item views split 3 + 1.
        Assert.Equal(2, menu.paginationView.GetComponentsInChildren<KutuphanePaginationToggle>().Length);
        Assert.Equal(new[] { 3, 1 }, pages.Select(p => p.GetComponentsInChildren<KutuphaneMenuItemView>().Length));
        var first = pages[0].GetComponentsInChildren<KutuphaneMenuItemView>();
        Assert.Equal(new[] { "Masallar", "Hikayeler", "Ramazan" }, first.Select(i => i.model.name));
        Assert.All(first, i => Assert.NotNull(i.image.sprite));
        // With the app bought, no cover shows its lock layer, unlike the unbought case in the
        // other test.
        Assert.All(first, i => Assert.False(i.lockLayer.activeSelf));

        // A cover opens its book scene, the book from the scene's bundle under the book canvas, pages turned by the
        // buttons.
        first[0].OnPointerClick(null);
        var view = CourseMediaKit.WaitFor<KutuphaneBookViewScene>("BookView_Masallar");
        var shown = GameObject.Find("CanvasBook").GetComponentInChildren<Book>();
        Assert.Equal(KutuphaneBookViewScene.KutuphaneBookName.Masallar, view.currentBookName);
        view.RightPage();
        view.RightPage();
        view.LeftPage();
        // Two turns right and one turn left must leave the six-sprite book at page 2.
        Assert.Equal(2, shown.currentPage);

        // Back leaves the book for the map.
        BackButtonTests.PressEscape();
        Assert.True(NavApp.RunUntilScene("MapMenu"));
    }

    [Fact]
    public void ALockedCoverAsksToBuyAndStays()
    {
        CourseMediaKit.StartAtMap();
        var menu = OpenMenu();
        var cover = menu.contentHolder.GetComponentInChildren<KutuphaneMenuItemView>();
        Assert.True(cover.lockLayer.activeSelf);
        cover.OnPointerClick(null);
        // Thirty frames let the message box appear. The scene key staying KutuphaneMenu shows that
        // no book scene was loaded.
        EngineHost.RunFrames(30);
        Assert.Equal(LangDm.ins.Lcl("must_buy_to_watch", "Bu İçeriği İzleyebilmek İçin Uygulamayı Satın Almalısınız."), Object.FindObjectOfType<MessageBoxView>().textArea.text);
        Assert.Equal("KutuphaneMenu", SceneMediator.ins.currentSceneDm.key);
    }

    // The library menu reached from the map as the back button reaches it, its covers from its in-app bundle.
    static KutuphaneMenuScene OpenMenu()
    {
        // The builders and the bundle prefab are registered before the command fires, because both
        // are looked up when the menu and book scenes load.
        EngineHost.RegisterScene("KutuphaneMenu", () =>
        {
            var menu = CourseMediaKit.Build<KutuphaneMenuScene>("KutuphaneMenu");
            menu.paginationView.firstItem.onClick = new UnityEngine.UI.Toggle.ToggleEvent();
            new GameObject("lockIcon").transform.SetParent(menu.itemPrefab.lockLayer.transform, false);
        });
        EngineHost.RegisterScene("KutuphaneBookView", () =>
        {
            new GameObject("CanvasBook").AddComponent<RectTransform>();
            new GameObject("KutuphaneBookView").AddComponent<KutuphaneBookViewScene>();
        });
        AssetBundle.RegisterPrefab("kutuphane_books.dat", "Masallar", EngineHost.NewPrefab("Masallar", go =>
        {
            var book = go.AddComponent<Book>();
            book.bookPages = Enumerable.Range(0, 6).Select(_ => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
            go.AddComponent<AutoFlip>().ControledBook = book;
        }, rectTransform: true));
        Facade.ins.Fire(new SceneCommand { action = SceneAction.LoadLmsMenu, sceneKey = "KutuphaneMenu" });
        var scene = CourseMediaKit.WaitFor<KutuphaneMenuScene>("KutuphaneMenu");
        // The 200 frames give the covers time to load their sprites from the bundle before callers
        // inspect them.
        EngineHost.RunFrames(200);
        return scene;
    }
}
