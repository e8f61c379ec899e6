using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Mdl.DeskopUpdate;
using UnityEngine;
using Xunit;

public class PatchCheckTests
{
    const string FileName = "app_setup_2.exe";

    static (int, string) PatchHost(string path, string form, string url)
    {
        if (path.Contains("/lkk/getPatchInfo"))
            return (200, "{\"installUrl\":\"" + url + "/files/" + FileName + "\",\"message\":\"2.0\",\"newVersion\":\"2.0\",\"fileSize\":50000}");
        if (path.EndsWith(FileName)) return (200, null);
        return (403, "");
    }

    [Fact]
    public void ANewerVersionIsDownloadedAndHandedToTheInstaller()
    {
        var profile = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var downloads = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\Downloads").Replace("%USERPROFILE%", profile);
        Directory.CreateDirectory(downloads);
        Environment.SetEnvironmentVariable("USERPROFILE", profile);
        string url = null;
        try
        {
            ApiHost.With((path, form) => PatchHost(path, form, url), host =>
            {
                url = host.Url;
                host.FileBody = new byte[50000];
                new DeskopPatchChecker().Check();
                EngineHost.RunFrames(3);

                // The user says yes: the settings window opens on the download panel and the file comes in.
                SettingsHost.ClickMessageButton(300);
                EngineHost.RunFrames(60);

                Assert.Equal("patch_download_panel", SettingsHost.Med.GetView().subPanelManager.currPanel.name);
                Assert.True(DeskopPatchChecker.checkerActivated);
                Assert.Equal(1, PlayerPrefs.GetInt(FileName));
                Assert.True(File.Exists(Path.Combine(downloads, FileName)));
                Assert.False(File.Exists(Path.Combine(downloads, FileName) + "_dwn"));
                // Starting a Windows installer fails on this machine; ExeRunner logs it and the app keeps running.
                Assert.Contains(TestApp.Log, x => x.StartsWith("System.ComponentModel.Win32Exception"));
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("USERPROFILE", null);
            PlayerPrefs.DeleteKey(FileName);
            Directory.Delete(profile, true);
        }
    }

    [Fact]
    public void TheUserIsAskedAtMostTenTimesPerFile()
    {
        string url = null;
        ApiHost.With((path, form) => PatchHost(path, form, url), host =>
        {
            url = host.Url;
            PlayerPrefs.SetInt(FileName, 10);
            try
            {
                new DeskopPatchChecker().Check();
                EngineHost.RunFrames(3);

                Assert.Contains(host.Requests, x => x.Contains("/lkk/getPatchInfo"));
                Assert.DoesNotContain(TestApp.Log, x => x.EndsWith("has req result "));
            }
            finally
            {
                PlayerPrefs.DeleteKey(FileName);
            }
        });
    }
}
