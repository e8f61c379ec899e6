// The host's part for the MapMenu scene, which Unity would read from the scene file: the map camera with its
// pan-and-zoom, the background grid and its cell prefab, the map buttons under AnimasyonHolder (games under "Oyun",
// courses under "Egitim", links under "digerleri"), the label bubbles on their canvas, the desktop hover title, the
// reward bars and the music box panel, wired as the scene wires them (a tap goes to LmsMapMenu.CheckClick, swipes and
// pinches to the grid and the bubbles). Art is blank; the map buttons name the groups of rsMap.xml.
using System.Linq;
using App.Dm;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.FlashToUnity;
using Assets.Scripts.Mdl.MapMenu;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.MusicBox.MBUI;
using Assets.Scripts.Mdl.PrayerTimes.Views;
using Assets.Scripts.Mdl.Reward.RewardViews.MapRewardViews;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MapMenuScene
{
    // One frame of the map animation sheet, in the layout F2UAnimator reads.
    const string AnimationXml = "<root scale=\"1\"><regs><r x=\"0\" y=\"0\" w=\"1\" h=\"1\"/></regs>" +
                                "<frames><f x=\"0\" y=\"0\" r=\"0\" w=\"1\" h=\"1\" f=\"0\"/></frames></root>";

    public static LmsMapMenu Build()
    {
        var root = new GameObject("MapMenu");
        root.SetActive(false);
        var menu = root.AddComponent<LmsMapMenu>();

        var camera = Child(root.transform, "Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 5;
        var panner = camera.gameObject.AddComponent<CameraPanAndZoom>();
        panner.cam = camera;

        var grid = Child(root.transform, "MapBgGrid", Vector3.zero).AddComponent<MapBgGrid>();
        grid.panner = panner;
        grid.cellPrefab = EngineHost.NewPrefab("MapBgGridCell", go =>
        {
            var cell = go.AddComponent<MapBgGridCell>();
            cell.smallRenderer = Child(go.transform, "small", Vector3.zero).AddComponent<SpriteRenderer>();
            cell.bigRenderer = Child(go.transform, "big", Vector3.zero).AddComponent<SpriteRenderer>();
        }).GetComponent<MapBgGridCell>();
        menu.bgGrid = grid;

        var holder = Child(root.transform, "AnimasyonHolder", Vector3.zero).transform;
        MapButton(Child(holder, "Oyun", Vector3.zero).transform, "labirent", new Vector3(20, -8, 0), b =>
        {
            b.buttonType = MapMenuButtonType.Game;
            b.gameName = GameName.labirent;
            var anim = Child(b.transform, "anim", Vector3.zero);
            var animator = anim.AddComponent<F2UAnimator>();
            animator.xmlData = new TextAsset(AnimationXml);
            var f2u = anim.AddComponent<F2UMapComp>();
            f2u.target = animator;
            f2u.sourceTextureName = "map_anim_sheet";
        });
        var courses = Child(holder, "Egitim", Vector3.zero).transform;
        MapButton(courses, "elifba", new Vector3(4, -3, 0), b =>
        {
            b.buttonType = MapMenuButtonType.Lms;
            b.lmsName = LmsName.elifba;
        });
        MapButton(courses, "duaEtmeyiSeviyorum", new Vector3(-4, -3, 0), b =>
        {
            b.buttonType = MapMenuButtonType.Lms;
            b.lmsName = LmsName.duaEtmeyiSeviyorum;
        });
        var links = Child(holder, "digerleri", Vector3.zero).transform;
        foreach (var lang in new[] { AlcLang.uz, AlcLang.tr })
        {
            var go = Child(links, "site_" + lang, new Vector3(-20, 10, 0));
            go.SetActive(false);
            go.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            var link = go.AddComponent<MapMenuLinkButton>();
            link.lang = lang;
            link.urlKey = "siteUrl";
            link.title = link.GetTitle();
            go.SetActive(true);
        }

        // The desktop player's hover title: a pointer resting on a map button shows its title in the message box.
        var hover = Child(root.transform, "PcMapMenuBubbleComp", Vector3.zero).AddComponent<PcMapMenuBubbleComp>();
        hover._cam = camera;
        hover.showBubbleOnPc = true;

        var canvas = UiChild(root.transform, "BubbleCanvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        var bubbles = canvas.AddComponent<MapLocBubbleHolder>();
        bubbles.cam = camera;
        bubbles.panner = panner;
        bubbles.canvasRect = (RectTransform)canvas.transform;
        bubbles.canvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
        bubbles.scr = canvas.AddComponent<FenbetoCanvasRect>();
        bubbles.bubbleCompPrefab = Blank.Prefab<MapLocBubbleComp>("MapLocBubbleComp");
        bubbles.bubbleCompPrefab.rect = (RectTransform)bubbles.bubbleCompPrefab.transform;
        menu.locBubbleHolder = bubbles;

        menu.rewardBarsHolder = Blank.Fill(Child(root.transform, "RewardBars", Vector3.zero).AddComponent<MapRewardBarsHolderView>());
        menu.musicBoxPrefab = MusicBoxPanel(root.transform);
        menu.prayerTimeWindowPrefab = PrayerTimeWindow();

        panner.onTap.AddListener(menu.CheckClick);
        panner.onSwipe.AddListener(grid.OnSwipe);
        panner.onPinch.AddListener(grid.OnPinch);
        panner.onSwipe.AddListener(bubbles.OnCamSwipe);
        panner.onPinch.AddListener(bubbles.OnCamPinch);

        root.SetActive(true);
        // The language files name the link's title (siteUrlTitle) and no address: once the links have set themselves up
        // as the scene loads, they open this machine's server.
        void PointLinks(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= PointLinks;
            foreach (var link in links.GetComponentsInChildren<MapMenuLinkButton>(true))
                link.url = Host.ServerUrl + "/site/" + link.lang;
        }
        SceneManager.sceneLoaded += PointLinks;
        return menu;
    }

    // A map button: a 4x4 collider at the given place and a blank picture child that the grid reveals.
    static void MapButton(Transform parent, string name, Vector3 position, System.Action<MapMenuButton> setup)
    {
        var go = Child(parent, name, position);
        go.AddComponent<SpriteRenderer>();
        var button = go.AddComponent<MapMenuButton>();
        button._collider = go.AddComponent<BoxCollider2D>();
        button._collider.size = new Vector2(4, 4);
        Child(go.transform, "picture", Vector3.zero).AddComponent<SpriteRenderer>();
        setup(button);
    }

    // The music box panel on its own canvas "MusicBox", inactive until the mediator shows it.
    static MusicBoxView MusicBoxPanel(Transform parent)
    {
        var go = UiChild(parent, "MusicBox");
        go.SetActive(false);
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        // Keyed as the view reads its scale; the mediator renames the object to its view key.
        go.AddComponent<FenbetoCanvasRect>().key = "MusicBox";
        var view = go.AddComponent<MusicBoxView>();
        view.boxPanel = UiChild(go.transform, "boxPanel");
        view.boxPanel.AddComponent<CanvasGroup>();
        view.coverPanel = UiChild(go.transform, "coverPanel").AddComponent<Button>();
        view.coverPanel.gameObject.AddComponent<CanvasGroup>();
        var item = UiChild(view.boxPanel.transform, "listItem");
        item.AddComponent<Image>();
        item.AddComponent<Button>();
        Blank.Fill(item.AddComponent<MusicBoxListItem>());
        view.ListBoxItemPrefab = item;
        var playPause = UiChild(view.boxPanel.transform, "playPause");
        playPause.AddComponent<Image>();
        playPause.AddComponent<Button>();
        UiChild(playPause.transform, "label").AddComponent<Text>();
        view.playPauseBtn = Blank.Fill(playPause.AddComponent<TextToggleButton>());
        return Blank.Fill(view);
    }

    static GameObject Child(Transform parent, string name, Vector3 localPosition, bool rect = false)
    {
        var go = new GameObject(name);
        if (rect) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // The prayer-time window: the detail view on a window, its lock text in a panel of its own, today's six time labels
    // and the week row template with six labels of its own.
    static NvTimeDetailView PrayerTimeWindow() => EngineHost.NewPrefab("NvTimeDetailView", go =>
    {
        Blank.Fill(go.AddComponent<Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.DSWindow>());
        var view = go.AddComponent<NvTimeDetailView>();
        view.lockText = UiChild(UiChild(go.transform, "lockPanel").transform, "lockText").AddComponent<Text>();
        view.todayVakitLabels = Enumerable.Range(0, 6).Select(i => UiChild(go.transform, "today" + i).AddComponent<Text>()).ToArray();
        Blank.Fill(view);
        var row = view.dayRowPrefab;
        row.vakitLabels = Enumerable.Range(0, 6).Select(i => UiChild(row.transform, "vakit" + i).AddComponent<Text>()).ToArray();
    }, rectTransform: true).GetComponent<NvTimeDetailView>();

    static GameObject UiChild(Transform parent, string name) => Child(parent, name, Vector3.zero, true);
}
