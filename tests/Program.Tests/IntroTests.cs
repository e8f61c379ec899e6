/*
 * Points the engine's data path at a temporary folder that holds a zero-filled intro video, with a
 * length of 3000 written beside it. It then starts the app and checks that the intro player opens
 * that exact file, that the map scene is not active while the video plays, and that the map opens
 * once the player's time reaches the end. The real data path is put back afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IntroTests
{
    // The desktop app's first start plays the intro video that ships next to its bundles, and opens the map when it ends.
    [Fact]
    public void OnTheDesktopTheIntroPlaysAtTheFirstStartAndTheMapFollowsItsEnd()
    {
        var original = Application.dataPath;
        var data = Path.Combine(Path.GetTempPath(), "intro-data-" + Guid.NewGuid().ToString("N"));
        var file = Path.Combine("PostBuildStreamingAssets", ".StandaloneWindows64", "alckrkjnr_uz.mp4");
        NavApp.Mirror(original, data, file, "");
        var intro = Path.Combine(data, file);
        File.WriteAllBytes(intro, new byte[50000]);
        // With a length of 3000, the map is expected while the player's Time lies between 2900 and
        // 3000.
        File.WriteAllText(intro + ".length", "3000");
        Application.SetDataPath(data);
        try
        {
            TestApp.Start();
            // The `?.` chain keeps the condition false until the instance, its intro player and
            // its playing state all exist.
            Assert.True(EngineHost.RunUntil(() => Rallarex.ins?.introPlayer?.player.IsPlaying == true, 600));
            var player = Rallarex.ins.introPlayer.player;
            Assert.Equal(intro, player.Path);
            Assert.NotEqual("MapMenu", SceneManager.GetActiveScene().name);

            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapMenu", 600));
            Assert.InRange(player.Time, 2900, 3000);
        }
        finally
        {
            // This sits in finally so that the real data path comes back even when an assertion
            // throws.
            Application.SetDataPath(original);
        }
    }
}
