/*
 * Tests the map scene. OpenMap reuses a live map, or starts the app and waits through MainScene
 * until the map's first grid cell has art; the other tests share that map. Input comes from
 * simulated mouse drags and taps, direct calls on buttons and the menu, or pointer events sent
 * through ExecuteEvents. Results are read from the log, the list of opened URLs and the texts of
 * all message boxes on screen. Because the map outlives a test, a test that changes content
 * parameters restores them in a finally block.
 */
using System.Linq;
using App.Comp;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Mdl.MapMenu;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MapMenuTests
{
    // The running map scene, or the app started and its map scene set up.
    internal static LmsMapMenu OpenMap()
    {
        // The pattern match gets the current node as a LmsMapMenu. The second check uses Unity's
        // bool conversion, which is false once the object has been destroyed.
        if (SceneManager.GetActiveScene().name == "MapMenu" && SceneMediator.ins?.currMainNode is LmsMapMenu running && running)
            return running;
        TestApp.Start();
        // Each wait is bounded: first the main scene, then the map with its node set, then the big
        // sprite of cell [1, 1], then five more frames to settle.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 10));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapMenu" &&
                                              SceneMediator.ins.currMainNode is LmsMapMenu, 600));
        var menu = (LmsMapMenu)SceneMediator.ins.currMainNode;
        Assert.True(EngineHost.RunUntil(() => menu.bgGrid.cells != null && menu.bgGrid.cells[1, 1].bigRenderer.sprite, 300));
        EngineHost.RunFrames(5);
        return menu;
    }

    /// <summary>
    /// Single throws when no map button, or more than one, has the name.
    /// </summary>
    static MapMenuButton Button(LmsMapMenu menu, string name) => menu.bgGrid.mapButtons.Single(b => b.name == name);

    static Vector3 ScreenPoint(LmsMapMenu menu, Transform target) => menu.bgGrid.panner.cam.WorldToScreenPoint(target.position);

    /// <summary>
    /// A press frame followed by a release frame at the same point makes a tap.
    /// </summary>
    static void Tap(Vector3 screenPoint)
    {
        Input.SetMouse(screenPoint, 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(screenPoint, 0, false);
        EngineHost.RunFrame();
    }

    static string[] MessageTexts() => Object.FindObjectsOfType<MessageBoxView>().Select(v => v.textArea.text).ToArray();

    [Fact]
    public void CellsLoadAsTheCameraPansAndATapStartsTheButtonsContent()
    {
        var menu = OpenMap();
        var cells = menu.bgGrid.cells;
        var game = Button(menu, "labirent");
        // Before panning, the bottom-right cell has no art and the labirent button's picture is
        // hidden, while the on-screen elifba button shows its picture.
        Assert.Null(cells[2, 2].bigRenderer.sprite);
        Assert.False(game.transform.Find("picture").gameObject.activeSelf);
        Assert.True(Button(menu, "elifba").transform.Find("picture").gameObject.activeSelf);

        // Drag the map to the left and up: the camera moves over the bottom-right cell.
        Input.SetMouse(new Vector3(1550, 100), 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(new Vector3(50, 800));
        EngineHost.RunFrame();
        Input.SetMouse(new Vector3(50, 800), 0, false);
        Assert.True(EngineHost.RunUntil(() => cells[2, 2].bigRenderer.sprite, 300));
        Assert.Equal("P8_xl", cells[2, 2].bigRenderer.sprite.name);
        Assert.True(game.transform.Find("picture").gameObject.activeSelf);

        // The log is cleared so the start message can only come from this tap.
        TestApp.Log.Clear();
        Tap(ScreenPoint(menu, game.transform));
        Assert.Contains("gamestartcommad labirent", TestApp.Log);
    }

    [Fact]
    public void AMapButtonStartsOnlyPublishedAccessibleContent()
    {
        var menu = OpenMap();
        var game = Button(menu, "labirent");
        var group = ResManager.ins.dm.sceneTree.GetGameGroup("labirent");
        // The game group is shared with the other tests through the running map, so the finally
        // block puts both flags back and reinitialises the button.
        try
        {
            // With demo off, the button must refuse and show the product key message instead of
            // starting the game.
            group.guardedParams.demoEnable = false;
            game.InitButton();
            TestApp.Log.Clear();
            game.ButtonHitAction();
            EngineHost.RunFrames(2);
            Assert.DoesNotContain("gamestartcommad labirent", TestApp.Log);
            Assert.Contains(LangDm.ins.Lcl("must_register_to_play_game", "Bu Oyunu Oynayabilmek İçin Urün Anahtarı Girmelisiniz"), MessageTexts());

            group.guardedParams.demoEnable = true;
            // With demo on but the game unpublished, the button shows the coming-soon text.
            // InitButton is called after each change so the button reads the new flags.
            group.GetParams<GameParams>().published = false;
            game.InitButton();
            game.ButtonHitAction();
            EngineHost.RunFrames(2);
            Assert.DoesNotContain("gamestartcommad labirent", TestApp.Log);
            Assert.Contains(LangDm.ins.Lcl("coming_soon_click_desc") ?? "", MessageTexts());
        }
        finally
        {
            group.guardedParams.demoEnable = true;
            group.GetParams<GameParams>().published = true;
            game.InitButton();
        }
    }

    [Fact]
    public void TheLinkOfTheCurrentLanguageOpensAndLabelsShowWhenZoomedIn()
    {
        var menu = OpenMap();
        var link = menu.bgGrid.linkButtons.Single(b => b.gameObject.activeSelf);
        Assert.Equal(AlcLang.uz, link.lang);
        Application.openedUrls.Clear();
        // CheckClick takes a world position. The uz link is the only active one, and its URL must
        // be the only one opened.
        menu.CheckClick(link.transform.position);
        Assert.Equal(new[] { link.url }, Application.openedUrls);

        // The bubbles of the buttons on screen come up at the zoomed-in size and carry titles.
        var bubbles = menu.locBubbleHolder.GetComponentsInChildren<MapLocBubbleComp>(true);
        Assert.Contains(bubbles, b => b.isAlive && b.target.GetTitle() != "");
        Assert.True(menu.locBubbleHolder.isBubbleText);
    }

    [Fact]
    public void APointerRestingOnAMapButtonOrTheLinkShowsItsTitleInTheMessageBox()
    {
        var menu = OpenMap();
        var link = menu.bgGrid.linkButtons.Single(b => b.gameObject.activeSelf);
        Assert.Equal("Veb-sayt", link.GetTitle());
        foreach (var (target, title) in new[] { (Button(menu, "elifba").gameObject, "Alifbo"), (link.gameObject, "Veb-sayt") })
        {
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            // The title must not show after 30 frames but must show after 40, so the hover delay
            // falls between them.
            EngineHost.RunFrames(30);
            Assert.DoesNotContain(title, MessageTexts());
            EngineHost.RunFrames(10);
            Assert.Contains(title, MessageTexts());
        }
        Assert.DoesNotContain(TestApp.Log, m => m.Contains("Exception"));
    }
}
