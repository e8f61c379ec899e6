using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video;
using Assets.Scripts.Mdl.Lms.sureDua.menu;
using Assets.Scripts.Mdl.Lms.sureDua.player;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SureDuaLessonTests
{
    public SureDuaLessonTests() => TestApp.AsPlayer();

    [Fact]
    public void TheDesktopMenuListsTheSetsAndASurahPlaysThenItsMeaningInTheSameScene()
    {
        CourseMediaKit.StartAtMap();
        // The desktop menu scene: the video scene with its desktop helper, whose play list is the Sure/Dua menu, and the
        // Sure/Dua extension on its player.
        EngineHost.RegisterScene("SureDuaMenu", () =>
        {
            // The kit's copies of the objects this scene points to are destroyed and rewired to
            // this scene and its desktop helper, so menu, UI and extension all act on one player.
            var scene = CourseMediaKit.Build<MIMETOScene>("SureDuaMenu");
            scene.starterLms = LmsName.surelerDualar;
            // Set in both player scenes, each of which carries the Sure/Dua extension.
            scene.useCustomReachEndEvent = true;
            var pc = scene.pcComp;
            Object.DestroyImmediate(pc.mimetoRef.gameObject);
            Object.DestroyImmediate(pc.uiView.gameObject);
            Object.DestroyImmediate(pc.playList.gameObject);
            Object.DestroyImmediate(scene.uiView.gameObject);
            pc.mimetoRef = scene;
            // The desktop UI view is shared by the scene and the helper. Its own helper copy is
            // replaced by pc below.
            scene.uiView = pc.uiView = CourseMediaKit.Build<VideoPcUIView>("VideoPcUIView", pc.transform);
            Object.DestroyImmediate(pc.uiView.pcHelper.gameObject);
            pc.uiView.pcHelper = pc;
            var menu = CourseMediaKit.Build<SureDuaPcMenuComp>("SureDuaPcMenu", pc.transform);
            // The list item prefab gets a Button so the rows it produces can be clicked.
            menu.listItemPrefab.gameObject.AddComponent<Button>();
            foreach (var holder in new[] { menu.surelerHolder, menu.dualarHolder, menu.asirlerHolder })
                new GameObject("Content").AddComponent<RectTransform>().SetParent(holder, false);
            // The desktop helper's play list is the Sure/Dua menu, which the test reads back from
            // scene.pcComp.playList.
            pc.playList = menu;
            var ext = CourseMediaKit.Build<SureDuaPlayerExt>("SureDuaPlayerExt", scene.transform);
            Object.DestroyImmediate(ext.mimetoRef.gameObject);
            Object.DestroyImmediate(ext.pcHelper.gameObject);
            ext.mimetoRef = scene;
            ext.pcHelper = pc;
        });
        // Normal quality, online mode, no repeat and autoplay on, so the next lesson starts by
        // itself.
        CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
        CookieHelper.appCookie.offlineVideoModeOn = CookieHelper.appCookie.repeatSingleVideo = false;
        CookieHelper.appCookie.autoPlayVideo = true;
        // Lengths 5000 and 4000 are in the same unit as player.Time, which the repeat check
        // compares against.
        CourseMediaKit.PlaceLocalVideo("surelerDualar", "RALLAREX4_480p", "fatiha_ar.mp4", 5000);
        CourseMediaKit.PlaceLocalVideo("surelerDualar", "RALLAREX4_480p", "fatiha_meal.mp4", 4000);
        // QuranMeal mode makes fatiha_meal follow fatiha_ar.
        PlayerPrefs.SetInt("sureDuaPlayMode", (int)SureDuaPlayMode.QuranMeal);
        Facade.ins.Fire(new LmsStartCommand { lmsName = "surelerDualar" });
        var scene = CourseMediaKit.WaitFor<MIMETOScene>("sd_menu");
        var menu = (SureDuaPcMenuComp)scene.pcComp.playList;
        // Only the surah and prayer sets are checked, and the third holder is not.
        Assert.Equal(new[] { "Fotiha", "Ixlos" }, Labels(menu.surelerHolder));
        Assert.Equal(new[] { "Subhanaka" }, Labels(menu.dualarHolder));

        // The desktop player goes on to the next lesson in this scene.
        menu.surelerHolder.GetComponentsInChildren<Button>()[0].onClick.Invoke();
        // The current content changes as soon as the row is clicked, before playback starts.
        Assert.Equal("fatiha_ar", LmsDataService.ins.currContent.GetScreenKey());
        Assert.True(EngineHost.RunUntil(() => scene.player.IsPlaying, 60));
        Assert.EndsWith("fatiha_ar.mp4", scene.player.Path);

        // At the end the next video in the tree follows, the meaning, in the same scene.
        Assert.True(EngineHost.RunUntil(() => scene.player.Path.EndsWith("fatiha_meal.mp4") && scene.player.IsPlaying, 600));
        Assert.Equal("fatiha_meal", LmsDataService.ins.currContent.GetScreenKey());
        // The scene key stays sd_menu, so the desktop player never left the menu scene.
        Assert.Equal("sd_menu", SceneMediator.ins.currentSceneDm.key);
    }

    [Fact]
    public void TheMobileMenuListsTheSetsOnItsPagesAndOpensASurahInThePlayModeThatRepeats()
    {
        CourseMediaKit.StartAtMap();
        EngineHost.RegisterScene("SureDuaMenu", () =>
        {
            var menu = CourseMediaKit.Build<SureDuaMenuScene>("SureDuaMenu");
            menu.listItemPrefab.gameObject.AddComponent<Button>();
            foreach (var holder in new[] { menu.surelerHolder, menu.dualarHolder, menu.asirlerHolder })
                new GameObject("Content").AddComponent<RectTransform>().SetParent(holder, false);
            // The horizontal scroll gets a Pages content object to hold the set pages.
            var pages = menu.horizontalScroll.GetComponent<ScrollRect>();
            pages.content = new GameObject("Pages").AddComponent<RectTransform>();
            pages.content.SetParent(pages.transform, false);
        });
        // The mobile player scene: the video scene with the Sure/Dua extension (play mode, repeat) on its player.
        EngineHost.RegisterScene("SureDuaPlayer", () =>
        {
            var scene = CourseMediaKit.VideoScene();
            scene.useCustomReachEndEvent = true;
            var ext = CourseMediaKit.Build<SureDuaPlayerExt>("SureDuaPlayerExt", scene.transform);
            Object.DestroyImmediate(ext.mimetoRef.gameObject);
            Object.DestroyImmediate(ext.pcHelper.gameObject);
            ext.mimetoRef = scene;
        });
        CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
        CookieHelper.appCookie.offlineVideoModeOn = false;
        CourseMediaKit.PlaceLocalVideo("surelerDualar", "RALLAREX4_480p", "fatiha_meal.mp4", 4000);
        // The pref is removed, and the mode is set through the tree after the course has started.
        PlayerPrefs.DeleteKey("sureDuaPlayMode");
        Facade.ins.Fire(new LmsStartCommand { lmsName = "surelerDualar" });
        // Called after the start command, once the course's tree is loaded.
        LmsDataService.ins.GetTreeDm<SureDuaContentTree>().SetPlayMode(SureDuaPlayMode.Meal);
        var menu = CourseMediaKit.WaitFor<SureDuaMenuScene>("sd_menu");
        Assert.Equal(new[] { "Fotiha", "Ixlos" }, Labels(menu.surelerHolder));
        Assert.Equal(new[] { "Subhanaka" }, Labels(menu.dualarHolder));

        // Each set is also a page of the horizontal scroll; a surah there opens its meaning in this play mode.
        var page = menu.horizontalScroll.GetComponentsInChildren<SureDuaMenuListItemView>().Single(v => v.label.text == "Fotiha");
        page.GetComponent<Button>().onClick.Invoke();
        var scene = CourseMediaKit.WaitFor<MIMETOScene>("fatiha_meal");
        Assert.True(EngineHost.RunUntil(() => scene.player.IsPlaying, 60));
        Assert.EndsWith("fatiha_meal.mp4", scene.player.Path);

        // With repeat on, at its end it plays again.
        CookieHelper.appCookie.repeatSingleVideo = true;
        Assert.True(EngineHost.RunUntil(() => scene.player.Time > 3500, 600));
        Assert.True(EngineHost.RunUntil(() => scene.player.Time < 1000 && scene.player.IsPlaying, 600));
        Assert.EndsWith("fatiha_meal.mp4", scene.player.Path);
    }

    static string[] Labels(RectTransform holder) =>
        holder.GetComponentsInChildren<SureDuaMenuListItemView>().Select(v => v.label.text).ToArray();

    [Fact]
    public void TheLinearOrderFollowsThePlayModeKeptInPrefsAndWrapsAround()
    {
        CourseMediaKit.StartAtMap();
        PlayerPrefs.DeleteKey("sureDuaPlayMode");
        LmsDataService.ins.InitLmsDm("surelerDualar");
        var tree = LmsDataService.ins.GetTreeDm<SureDuaContentTree>();
        // Local functions that give the key of the screen after or before the node with the given
        // key.
        string Next(string key) => tree.GetNextScreenDm(tree.GetNode(key).sceneNode).key;
        string Prev(string key) => tree.GetPrevScreenDm(tree.GetNode(key).sceneNode).key;

        // With no saved pref the mode defaults to QuranMeal.
        Assert.Equal(SureDuaPlayMode.QuranMeal, tree.playMode);
        Assert.Equal("fatiha_meal", Next("fatiha_ar"));
        Assert.Equal("ihlas_ar", Next("fatiha_meal"));

        tree.SetPlayMode(SureDuaPlayMode.Quran);
        Assert.Equal("ihlas_ar", Next("fatiha_ar"));
        // In Quran mode the order wraps: after subhaneke_ar comes fatiha_ar, and before fatiha_ar
        // comes subhaneke_ar.
        Assert.Equal("fatiha_ar", Next("subhaneke_ar"));
        Assert.Equal("subhaneke_ar", Prev("fatiha_ar"));

        tree.SetPlayMode(SureDuaPlayMode.Meal);
        Assert.Equal("ihlas_meal", Next("fatiha_meal"));
        // Loading the course again reads the mode from prefs, which shows SetPlayMode saved it.
        LmsDataService.ins.InitLmsDm("surelerDualar");
        Assert.Equal(SureDuaPlayMode.Meal, LmsDataService.ins.GetTreeDm<SureDuaContentTree>().playMode);
    }
}
