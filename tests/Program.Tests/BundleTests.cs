/*
 * Checks how asset bundles are prepared, served, cached and replaced. World rewrites the app's
 * rsMap catalogue with two bundles and a scene that needs them, and serves the bundle files under
 * a versioned Android path. Prepare runs ResManager's scene preparation until its callback fires.
 * The tests count requests per path to tell downloads from cache hits. They also cover the
 * editor's in-app folder and the on-demand downloader's failure and retry.
 */
using System.IO;
using App.Dm;
using App.EvneMex;
using App.EvneMex.ResDownloader;
using UnityEngine;
using Xunit;

public class BundleTests
{
    /// <summary>
    /// The same hash goes in the catalogue and in the editor's info.dat, so the in-app copy matches
    /// the catalogue entry.
    /// </summary>
    const string PicsHash = "0123456789abcdef0123456789abcdef";

    // A catalogue with two bundles (sounds requires pics) and a scene needing sounds, served as the app's rsMap.
    static ContentWorld World(RuntimePlatform platform)
    {
        var world = new ContentWorld(platform);
        // Adds "pics" (tag img) and "sounds" (requires pics), and a BundleScene that requires
        // sounds, so preparing the scene must fetch both bundles.
        var map = File.ReadAllText(Path.Combine(world.AppData, "Xml", "rsMap.xml"))
            .Replace("<RsBundle version=\"1.0.0\">", "<RsBundle version=\"1.0.0\">" +
                "<bundle key=\"pics\" name=\"{bundles}/pics\" hash=\"" + PicsHash + "\" size=\"1000\" tags=\"img\"><file type=\"text\" name=\"hello\" extension=\"txt\" dir=\"pics\" /></bundle>" +
                "<bundle key=\"sounds\" name=\"{bundles}/sounds\" hash=\"fedcba9876543210fedcba9876543210\" size=\"3000\" require=\"pics\"><file type=\"text\" name=\"tune\" extension=\"txt\" dir=\"sounds\" /></bundle>")
            .Replace("<scene key=\"MapMenu\" />", "<scene key=\"MapMenu\" /><scene key=\"BundleScene\" require=\"sounds\" />");
        world.Write("Xml/rsMap.xml", map);
        world.Bundle("AssetBundles/100/Android/Bundles/pics", ("hello.txt", "hi"));
        world.Bundle("AssetBundles/100/Android/Bundles/sounds", ("tune.txt", "la"));
        return world;
    }

    static bool Prepare(SceneResDm scene)
    {
        bool ready = false;
        ResManager.ins.PrepareSceneBundles(scene, () => ready = true);
        // Up to 300 frames for the callback; false means preparation never finished.
        return EngineHost.RunUntil(() => ready, 300);
    }

    [Fact]
    public void ASceneBundlesAreDownloadedOnceThenFoundInTheCacheByHash()
    {
        using (var world = World(RuntimePlatform.Android))
        {
            Assert.True(world.StartApp());
            var scene = ResManager.ins.dm.GetSceneDm("BundleScene");
            // A new world has nothing cached, so the scene needs a download.
            Assert.True(scene.NeedsBundleDownload());

            Assert.True(Prepare(scene));

            // The same content is reached through the scene, by asset name with a bundle key, and
            // by a bundle path; the img tag resolves to the pics bundle.
            Assert.Equal("hi", scene.LoadAsset<TextAsset>("hello").text);
            Assert.Equal("la", ResManager.ins.LoadAsset<TextAsset>("tune", "sounds").text);
            Assert.Equal("hi", ResManager.ins.LoadAsset<TextAsset>("Bundles/pics/hello").text);
            Assert.Same(ResManager.ins.bundleManager.GetBundle("pics"), scene.GetBundleByTag("img"));
            Assert.True(scene.GetBundle("sounds").onMemory);
            // Exactly one request for pics shows it was fetched once.
            Assert.Equal(1, world.Requests("/AssetBundles/100/Android/Bundles/pics"));

            // With the bundles unloaded and the app started again, the files on disk match by
            // hash. No download is needed, and the pics request count stays at 1.
            ResManager.ins.bundleManager.UnloadAllBundles(); // as RestartCommand does
            Assert.True(world.StartApp());
            scene = ResManager.ins.dm.GetSceneDm("BundleScene");
            Assert.False(scene.NeedsBundleDownload());
            Assert.True(Prepare(scene));
            Assert.Equal("la", scene.LoadAsset<TextAsset>("tune").text);
            Assert.Equal(1, world.Requests("/AssetBundles/100/Android/Bundles/pics"));

            // A hash that differs from the stored one marks the bundle for download.
            var changed = new BundleResDm { key = "pics", name = "Bundles/pics", fileHash = "00000000000000000000000000000001" };
            changed.InitBundleInfo();
            Assert.True(changed.needDownload);
        }
    }

    [Fact]
    public void InTheEditorSceneBundlesLoadFromTheInAppFolder()
    {
        using (var world = World(RuntimePlatform.WindowsEditor))
        {
            // In the editor, info.dat lists the bundles kept in the app folder with their hashes.
            // The pics entry carries the catalogue's hash.
            world.Write(".StandaloneWindows64/Bundles/info.dat", "{\"bundles\":[{\"bundleName\":\"pics\",\"fileHash\":\"" + PicsHash + "\",\"version\":1,\"crc\":0},{\"bundleName\":\"sounds\",\"fileHash\":\"\",\"version\":1,\"crc\":0}]}");
            world.Write(".StandaloneWindows64/Bundles/pics.dat/hello.txt", "in app");
            world.Write(".StandaloneWindows64/Bundles/sounds.dat/tune.txt", "in app tune");
            Assert.True(world.StartApp());
            var scene = ResManager.ins.dm.GetSceneDm("BundleScene");

            Assert.True(Prepare(scene));

            Assert.Equal("in app", scene.LoadAsset<TextAsset>("hello").text);
            // No request reaches the server at all.
            Assert.Equal(0, world.Requests("/AssetBundles"));
        }
    }

    [Fact]
    public void APostBundleIsPreparedOnDemandAndAFailedOneShowsItsAlertAndIsReplacedNextTime()
    {
        using (var world = World(RuntimePlatform.Android))
        {
            // Removing the served pics files makes its download fail.
            Directory.Delete(Path.Combine(world.Content, "AssetBundles/100/Android/Bundles/pics"), true);
            Assert.True(world.StartApp());
            Toast.Dismiss();

            var post = PostBundleDownloader.CreateInstance("pics");
            post.PrepareBundle();
            // The failed download ends in DownloadAborted and shows the localized network-error
            // toast.
            Assert.True(EngineHost.RunUntil(() => post.currState == PostBundleState.DownloadAborted, 300));
            Assert.NotNull(Toast.toastCanvas.label.text);
            Assert.Equal(LangDm.ins.Lcl("msg_down_net_error_occurred"), Toast.toastCanvas.label.text);

            world.Bundle("AssetBundles/100/Android/Bundles/pics", ("hello.txt", "hi"));
            // Once the files are served again, CreateInstance returns a new downloader rather than
            // the aborted one, and this one becomes ready.
            var again = PostBundleDownloader.CreateInstance("pics");
            Assert.NotSame(post, again);
            bool ready = false;
            again.onReady += () => ready = true;
            again.PrepareBundle();
            Assert.True(EngineHost.RunUntil(() => ready, 300));
            Assert.Equal("hi", again.LoadAsset<TextAsset>("hello").text);
        }
    }
}
