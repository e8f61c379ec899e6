/*
 * Tests the order of the startup queue. TestApp records the names of services as they finish
 * initializing, and Queue is the order expected when everything is available. The first test waits
 * for MainScene and then the map menu. The second removes local resources and the network so the
 * queue stalls on the version check.
 */
using System.IO;
using App.EvneMex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// The expected order of service names as TestApp.Initialized reports them after a full start.
    /// </summary>
    static readonly string[] Queue =
    {
        "PaymentDm", "AlcCookies", "ResVersionController", "AppSettings", "LangDm", "InAppBundleHelper", "ResManager",
        "SceneMediator", "LmsDataService", "Facade", "CGReg", "RewardService", "CollectiveBundleDownloader",
        "RallarexPrayerTime"
    };

    [Fact]
    public void ServicesComeUpInQueueOrderAndTheMapMenuLoads()
    {
        TestApp.Start();
        // MainScene must come up within 10 frames, and the map menu within 600 after that.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 10));

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapMenu", 600));
        // Two more frames before the initialized list and the scene mediator's state are read.
        EngineHost.RunFrames(2);

        Assert.Equal(Queue, TestApp.Initialized());
        Assert.Equal("MapMenu", SceneMediator.ins.currentSceneDm.key);
        Assert.IsType<LmsMapMenu>(SceneMediator.ins.currMainNode);
    }

    [Fact]
    public void TheQueueWaitsOnAServiceThatIsNotReady()
    {
        // Without the local resource files and without internet, the version check cannot finish.
        var dataPath = Application.dataPath;
        // An empty temporary folder as data path, so no local resource files are found.
        Application.SetDataPath(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
        Application.SetInternetReachability(NetworkReachability.NotReachable);
        try
        {
            TestApp.Start();
            EngineHost.RunFrames(120);

            // Only the first two services and the version check itself are listed, and nothing
            // after it.
            Assert.Equal(new[] { "PaymentDm", "AlcCookies", "ResVersionController" }, TestApp.Initialized());
            Assert.NotEqual("MapMenu", SceneManager.GetActiveScene().name);
        }
        finally
        {
            // The data path and reachability are engine-wide, so they are restored for later
            // tests.
            Application.SetDataPath(dataPath);
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        }
    }
}
