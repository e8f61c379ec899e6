/*
 * Checks the collective bundle downloader against a served catalogue on Android. World sets the
 * network type, starts the app, serves every available bundle and attaches the download panel
 * under Rallarex. Prepare asks the downloader to prepare the Lesson scene and stores its
 * completion result in a static field. Answer clicks a prompt button by index. The tests check the
 * mobile-data prompt, silent download on wifi, the settings list and its disable toggle.
 */
using System.IO;
using System.Linq;
using App.Comp;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Result = Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload.BDCompleteResult;

public class CollectiveDownloadTests
{
    // A served catalogue on Android: scene Lesson needs "pics" (the common group), "lms_extra" belongs to the courses
    // group, and every bundle of the catalogue is served. The host's part: the download panel under Rallarex, its
    // toggle button on an object with the Button and Image it looks up, started before the panel hides itself.
    static ContentWorld World(NetworkReachability net)
    {
        var world = new ContentWorld(RuntimePlatform.Android);
        var map = File.ReadAllText(Path.Combine(world.AppData, "Xml", "rsMap.xml"))
            .Replace("<RsBundle version=\"1.0.0\">", "<RsBundle version=\"1.0.0\">" +
                "<bundle key=\"pics\" name=\"pics\" hash=\"0123456789abcdef0123456789abcdef\" size=\"1000\" />" +
                "<bundle key=\"lms_extra\" name=\"lms_extra\" hash=\"fedcba9876543210fedcba9876543210\" size=\"3000\" />")
            .Replace("<scene key=\"MapMenu\" />", "<scene key=\"MapMenu\" /><scene key=\"Lesson\" require=\"pics\" />");
        world.Write("Xml/rsMap.xml", map);
        // Set before StartApp, so the app starts on this network type.
        Application.SetInternetReachability(net);
        Assert.True(world.StartApp());
        foreach (var bundle in ResManager.ins.bundleManager.GetAvaibleBundles())
            world.Bundle("AssetBundles/100/Android/" + bundle.name, ("a.txt", bundle.key));
        var panel = Blank.SceneObject<BundleDownloadControlPanel>("BundleDownloadControlPanel");
        panel.showHidetoggleBtn.gameObject.AddComponent<Image>();
        panel.showHidetoggleBtn.gameObject.AddComponent<Button>();
        panel.transform.SetParent(Rallarex.ins.transform, false);
        panel.enabled = false;
        EngineHost.RunFrame();
        panel.enabled = true;
        // Clears any startup toast, so later checks read only the downloader's messages.
        Toast.Dismiss();
        EngineHost.RunFrames(30);
        return world;
    }

    /// <summary>
    /// Static, so the callback can fill it; Prepare resets it to null each time.
    /// </summary>
    static Result? result;

    static BDPrepareResult Prepare()
    {
        result = null;
        // The return value is the immediate answer; the callback's result comes later.
        var prepared = CollectiveBundleDownloader.instance.PrepareDownloader(ResManager.ins.dm.GetSceneDm("Lesson"), r => result = r);
        EngineHost.RunFrames(10);
        return prepared;
    }

    static void Answer(int option)
    {
        var box = Object.FindObjectOfType<MessageBoxView>();
        // Buttons are taken in holder order: 0 downloads this scene, 1 declines and 2 downloads
        // everything.
        EventSystem.SimulateClick(box.btnsHolder.GetComponentsInChildren<Button>()[option].gameObject);
    }

    static bool Downloaded(string key) => ResManager.ins.bundleManager.GetBundle(key).downloaded;

    [Fact]
    public void OnMobileDataTheUserChoosesThisSceneNothingOrEverything()
    {
        using (var world = World(NetworkReachability.ReachableViaCarrierDataNetwork))
        {
            Prepare();
            Answer(1);
            EngineHost.RunFrames(30);
            // Declining sends no request and shows the not-confirmed toast.
            Assert.Equal(0, world.Requests("/pics") + world.Requests("/lms_extra"));
            Assert.Equal(LangDm.ins.Lcl("cbd_start_not_confirmed"), Toast.toastCanvas.label.text);

            Prepare();
            Answer(0);
            // The scene's bundles finish first; the downloader then reaches DownloadComplete
            // without fetching lms_extra.
            Assert.True(EngineHost.RunUntil(() => result == Result.SceneBundlesDownloaded, 300));
            Assert.True(Downloaded("pics"));
            Assert.True(EngineHost.RunUntil(() => CollectiveBundleDownloader.instance.currState == BDControlPanelState.DownloadComplete, 600));
            Assert.False(Downloaded("lms_extra"));
        }
        // A new world starts with nothing downloaded, so the "everything" answer is tested from
        // scratch.
        using (var world = World(NetworkReachability.ReachableViaCarrierDataNetwork))
        {
            Prepare();
            Answer(2);
            Assert.True(EngineHost.RunUntil(() => CollectiveBundleDownloader.instance.currState == BDControlPanelState.DownloadComplete, 600));
            Assert.All(CollectiveBundleDownloader.instance.sourceBundleList, b => Assert.True(b.downloaded, b.key));
        }
    }

    [Fact]
    public void OnWifiTheSceneBundlesDownloadWithoutAsking()
    {
        using (var world = World(NetworkReachability.ReachableViaLocalAreaNetwork))
        {
            // On wifi there is no prompt, and only the scene's bundles are requested.
            Assert.Equal(BDPrepareResult.DownloadStarted, Prepare());
            Assert.True(EngineHost.RunUntil(() => result == Result.SceneBundlesDownloaded, 300));
            Assert.Null(Object.FindObjectOfType<MessageBoxView>());
            Assert.Equal(0, world.Requests("/lms_extra"));
        }
    }

    // The settings list: one row per group, a row's button downloads its group, and the disable toggle is stored in the
    // preferences file, so the prompt stays off after a restart.
    [Fact]
    public void TheSettingsListDownloadsAGroupAndItsToggleTurnsThePromptOff()
    {
        using (var world = World(NetworkReachability.ReachableViaLocalAreaNetwork))
        {
            var list = Blank.SceneObject<BDDownItemsSubPanel>("bundle_download_panel");
            // The prefab's download button gets a CanvasGroup before InitComp builds the rows from
            // the prefab.
            list.prefabItemView.downBtn.gameObject.AddComponent<CanvasGroup>();
            list.InitComp();
            EngineHost.RunFrames(2);

            var rows = list.GetComponentsInChildren<BDDownloadItemView>();
            // One row per bundle group in this order; rows[1] is Lms, so its button fetches
            // lms_extra but not pics.
            Assert.Equal(new[] { "Common", "Lms", "Elifba", "Games" }, rows.Select(r => r.model.group.ToString()));
            EventSystem.SimulateClick(rows[1].downBtn.gameObject);
            Assert.True(EngineHost.RunUntil(() => Downloaded("lms_extra"), 600));
            Assert.False(Downloaded("pics"));

            // The toggle is stored, so after a restart Prepare returns UserBlockedBefore and sends
            // no request.
            list.disableCollectiveDownToggle.isOn = true;
            Assert.True(world.StartApp());
            Assert.Equal(BDPrepareResult.UserBlockedBefore, Prepare());
            Assert.Equal(Result.UserBlockedBefore, result);
            Assert.Equal(0, world.Requests("/pics"));
        }
    }
}
