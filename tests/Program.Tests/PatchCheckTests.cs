/*
 * Tests the desktop patch checker against a server from ServerApp.With that serves patch.json and
 * an installer. The first test points USERPROFILE at a temporary profile so the download lands in
 * that profile's Downloads folder. The second test starts with the per-file ask count already at
 * ten. Both finally blocks restore the PlayerPrefs entry, and the first one also restores the
 * environment.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Mdl.DeskopUpdate;
using UnityEngine;
using Xunit;

public class PatchCheckTests
{
    /// <summary>
    /// Serves as the installer name on the server and as the PlayerPrefs key that counts how often
    /// the user was asked about this file.
    /// </summary>
    const string FileName = "app_setup_2.exe";

    // The stand-in server's patch: a newer version and its installer file.
    static void ServePatch(ContentWorld world) => world.Bundle("",
        ("patch.json", "{\"newVersion\":\"2.0\",\"file\":\"" + FileName + "\",\"message\":\"2.0\"}"),
        (FileName, new string('0', 50000)));

    [Fact]
    public void ANewerVersionIsDownloadedAndHandedToTheInstaller()
    {
        var profile = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        // If USERPROFILE is unset, the %USERPROFILE% token is left as is, and Replace turns it
        // into the temporary profile.
        var downloads = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\Downloads").Replace("%USERPROFILE%", profile);
        Directory.CreateDirectory(downloads);
        // Set only after the path is built, so that the checker run later sees the temporary
        // profile.
        Environment.SetEnvironmentVariable("USERPROFILE", profile);
        try
        {
            ServerApp.With(world =>
            {
                ServePatch(world);
                new DeskopPatchChecker().Check();
                EngineHost.RunFrames(3);

                // The user says yes: the settings window opens on the download panel and the file comes in.
                Assert.Equal("Dasturning yangi versiyasi bor. Yuklab olinsinmi?", SettingsHost.MessageText);
                SettingsHost.ClickMessageButton(300);
                // 60 frames give the download time to finish.
                EngineHost.RunFrames(60);

                Assert.Equal("patch_download_panel", SettingsHost.Med.GetView().subPanelManager.currPanel.name);
                Assert.True(DeskopPatchChecker.checkerActivated);
                // The checker asked once, so the count is 1.
                Assert.Equal(1, PlayerPrefs.GetInt(FileName));
                Assert.True(File.Exists(Path.Combine(downloads, FileName)));
                // Once the download is complete, no file with the _dwn suffix is left beside the
                // installer.
                Assert.False(File.Exists(Path.Combine(downloads, FileName) + "_dwn"));
                // Starting a Windows installer fails on this machine; ExeRunner logs it and the app keeps running.
                Assert.Contains(TestApp.Log, x => x.StartsWith("System.ComponentModel.Win32Exception"));
            });
        }
        finally
        {
            // Setting the variable to null removes it from the process environment.
            Environment.SetEnvironmentVariable("USERPROFILE", null);
            PlayerPrefs.DeleteKey(FileName);
            Directory.Delete(profile, true);
        }
    }

    [Fact]
    public void TheUserIsAskedAtMostTenTimesPerFile()
    {
        ServerApp.With(world =>
        {
            ServePatch(world);
            // This count of 10 is already at the limit.
            PlayerPrefs.SetInt(FileName, 10);
            try
            {
                new DeskopPatchChecker().Check();
                EngineHost.RunFrames(3);

                // The patch info is still fetched once, but no log line ending in "has req result
                // " appears, so nothing is asked.
                Assert.Equal(1, world.Requests("/lkk/getPatchInfo"));
                Assert.DoesNotContain(TestApp.Log, x => x.EndsWith("has req result "));
            }
            finally
            {
                // The preset count is removed so that the other tests start with none.
                PlayerPrefs.DeleteKey(FileName);
            }
        });
    }
}
