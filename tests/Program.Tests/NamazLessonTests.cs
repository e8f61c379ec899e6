using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Namaz.NamazMenu;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer.ThumbView;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.PlayList;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using Assets.Scripts.Mdl.Reward;
using UMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NamazLessonTests
{
    public NamazLessonTests() => TestApp.AsPlayer();

    [Fact]
    public void TheMenuTabsListTheLessonsAndALessonPlaysItsPartsWithTheirCues()
    {
        CourseMediaKit.StartAtMap();
        EngineHost.RegisterScene("NamazMenu", () => Menu());
        EngineHost.RegisterScene("NamazVideoPlayer", () => Player());
        Facade.ins.Fire(new LmsStartCommand { lmsName = "namazHocasi" });
        var tabs = CourseMediaKit.WaitFor<NamazMenuSceneNode>("nh_menu").tabManager;
        EngineHost.RunFrames(30);

        var tree = LmsDataService.ins.GetTreeDm<NamazContentTree>();
        Assert.Equal(new[] { "abdest_1", "abdest_2", "namaz_1", "namaz_2" }, tree.GetChapter("parts").contentList.Select(c => c.GetScreenKey()));
        Assert.Equal(new[] { "Tahorat olish", "Tahoratning farzlari" }, Titles(tabs.abdestBtn));
        Assert.Equal(new[] { "O'g'il bolalar uchun namoz", "Bomdod namozi", "Juma namozi", "Namozning farzlari" }, Titles(tabs.eNamazBtn));
        // Unpaid, the lesson the data gives as a sample is the only open one.
        Assert.Equal(new[] { "abdest" }, tree.chapters.SelectMany(c => c.contentList).Where(c => c.accessible == true).Select(c => c.GetScreenKey()));

        CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
        CookieHelper.appCookie.offlineVideoModeOn = false;
        CourseMediaKit.PlaceLocalVideo("namazHocasi", "RALLAREX4_480p", "abdest_1.mp4", 40000);
        CourseMediaKit.PlaceLocalVideo("namazHocasi", "RALLAREX4_480p", "abdest_2.mp4", 30000);
        tabs.abdestBtn.panel.scrollContent.GetComponentsInChildren<Button>().First().onClick.Invoke();
        var content = (NamazLmsContentNode)LmsDataService.ins.currContent;
        Assert.Equal("abdest", content.GetScreenKey());
        Assert.Equal(new[] { "abdest_1", "abdest_2" }, content.partList.Select(p => p.model.id));

        var coins = RewardService.ins.buffer.GetCointCount(RewardDm.CoinType.Info);
        var scene = CourseMediaKit.WaitFor<NamazVideoPlayer>("abdest");
        var thumbs = scene.thumbPanel;
        var player = () => scene.GetComponentsInChildren<UniversalMediaPlayer>().Single(p => p.gameObject.activeSelf);

        Assert.True(EngineHost.RunUntil(() => player().IsPlaying, 60));
        Assert.EndsWith("abdest_1.mp4", player().Path);
        var thumbButtons = thumbs.scrollContent.GetComponentsInChildren<NamazThumbImgButton>();
        Assert.Equal(new[] { "Niyat", "Qo'llar", "Yuz", "Bosh", "Oyoqlar" }, thumbButtons.Select(b => b.GetComponentInChildren<Text>().text));

        // The cue under the playing time is the active thumbnail; the next part follows the first.
        Assert.True(EngineHost.RunUntil(() => player().Time > 12000, 1200));
        Assert.Equal(new[] { "Qo'llar" }, thumbButtons.Where(b => b.isActiveState).Select(b => b.node.title));
        Assert.True(EngineHost.RunUntil(() => player().Path.EndsWith("abdest_2.mp4") && player().IsPlaying, 2400));
        Assert.Equal(new[] { "Bosh" }, thumbButtons.Where(b => b.isActiveState).Select(b => b.node.title));

        // Watched through both parts: a chunk of the lesson (7 s of 70) is marked, with a coin, when it is left with
        // less than a second of it uncounted. The scene hands the time on every 600 ms here, so the two chunks that end
        // exactly on a report (at 21 s, and 9 s into the second part) are left with a full second and stay open.
        Assert.True(EngineHost.RunUntil(() => !player().IsPlaying, 2400));
        var chunks = content.contentRegDm.progressChunks;
        Assert.Equal(new[] { 1, 1, 0, 1, 1, 1, 0, 1, 1, 1 }, chunks);
        Assert.Equal(coins + 8, RewardService.ins.buffer.GetCointCount(RewardDm.CoinType.Info));
    }

    static void Menu()
    {
        var tabs = CourseMediaKit.Build<NamazMenuSceneNode>("NamazMenu").tabManager;
        tabs.abdestBtn = Tab("abdest", tabs.transform);
        tabs.eNamazBtn = Tab("erkek", tabs.transform);
        tabs.bNamazBtn = Tab("kiz", tabs.transform);
    }

    // The player scene in its mobile layout, with its thumbnail and part separator prefabs.
    static void Player()
    {
        var scene = CourseMediaKit.Build<NamazVideoPlayer>("NamazVideoPlayer");
        Object.DestroyImmediate(scene.pcComp.gameObject);
        scene.pcComp = null;
        scene.uiView = CourseMediaKit.MobileVideoView(scene.transform);
        var thumbs = scene.thumbPanel;
        thumbs.OnNodeClick = new NamazThumbEvent();
        thumbs.btnPrefab = Labelled(CourseMediaKit.Build<NamazThumbImgButton>("thumb", thumbs.transform));
        thumbs.seperatorPrefab = Labelled(CourseMediaKit.Build<NamazThumbSeperator>("part", thumbs.transform));
    }

    static NamazMenuTabButton Tab(string name, Transform parent)
    {
        var tab = CourseMediaKit.Build<NamazMenuTabButton>(name, parent);
        tab.panel = CourseMediaKit.Build<NamazMenuTabPanel>(name + "Panel", tab.transform);
        tab.panel.listItemPrefab = CourseMediaKit.ListItem(CourseMediaKit.Build<MIMETOPlayListItem>("item", tab.panel.transform));
        new GameObject("Text").AddComponent<Text>().transform.SetParent(tab.panel.seperatorPrefab.transform, false);
        return tab;
    }

    // A button prefab with its image and caption.
    static T Labelled<T>(T prefab) where T : Component
    {
        prefab.gameObject.AddComponent<Image>();
        prefab.gameObject.AddComponent<Button>();
        new GameObject("Text").AddComponent<Text>().transform.SetParent(prefab.transform, false);
        return prefab;
    }

    static string[] Titles(NamazMenuTabButton tab) =>
        tab.panel.scrollContent.GetComponentsInChildren<MIMETOPlayListItem>().Select(i => i.titleLabel.text).ToArray();
}
