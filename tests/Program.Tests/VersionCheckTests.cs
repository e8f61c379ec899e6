/*
 * Drives the resource version check in a ContentWorld on Android. The cases are: a first run that
 * downloads the data, a later check that fetches only changed files, a failed file download that
 * neither stops startup nor is forgotten, and a restart in the middle of the first download. Each
 * case asserts on request counts and on the app's stored copies. The last test calls the static
 * version comparison and the tree comparer directly, building trees with Tree. Stored and
 * FileResTreeDmReader read back what the app wrote under its persistent folder.
 */
using System.IO;
using System.Linq;
using App.EvneMex;
using App.EvneMex.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class VersionCheckTests
{
    /// <summary>
    /// Maps a relative path such as "Xml/rsMap.dat" to the app's stored copy under StreamingAssets
    /// in the persistent data path.
    /// </summary>
    static string Stored(string relative) => Path.Combine(Application.persistentDataPath, "StreamingAssets", relative);

    [Fact]
    public void AFirstRunOnAndroidDownloadsItsDataFromTheServerAndReachesTheMap()
    {
        using (var world = new ContentWorld(RuntimePlatform.Android))
        {
            Assert.True(world.StartApp());

            Assert.Equal(1, world.Requests("/update/CheckVersion"));
            Assert.Equal(1, world.Requests("/persistance/100/StreamingAssets/Xml/rsMap.xml"));
            // The stored copy lacks the raw "<rsMap" text, yet PerResIO.GetXmlText returns it, so
            // the stored form differs from the downloaded xml.
            Assert.DoesNotContain("<rsMap", File.ReadAllText(Stored("Xml/rsMap.dat")));
            Assert.Contains("<rsMap", PerResIO.GetXmlText("rsMap"));
            Assert.Equal("1.0.0", new FileResTreeDmReader().Version());
        }
    }

    [Fact]
    public void ALaterCheckDownloadsOnlyTheChangedFiles()
    {
        using (var world = new ContentWorld(RuntimePlatform.Android))
        {
            Assert.True(world.StartApp());
            // The second start runs with data already stored by the first.
            Assert.True(world.StartApp());
            var rsFile = File.ReadAllText(Path.Combine(world.AppData, "Xml", "RsFile.xml"));
            // The server's list gets tree version 1.0.1 and rsMap's file version rises from 1 to
            // 2; every other file keeps its version, so only rsMap counts as changed.
            world.Write("Xml/RsFile.xml", rsFile.Replace("version=\"1.0.0\"", "version=\"1.0.1\"")
                .Replace("name=\"rsMap\" ext=\"xml\" version=\"1\"", "name=\"rsMap\" ext=\"xml\" version=\"2\""));
            // The new rsMap carries a title the assertions look for after the download.
            world.Write("Xml/rsMap.xml", File.ReadAllText(Path.Combine(world.AppData, "Xml", "rsMap.xml")).Replace("title=\"{lms}\"", "title=\"Darslar\""));
            bool noDownload = false;

            // The callback runs on the no-download path, so it must stay unset when a change is
            // due.
            ResVersionController.instance.ExclusiveTriggerCheckVersion(() => noDownload = true);
            Assert.True(EngineHost.RunUntil(() => ResVersionController.localResVersion == "1.0.1", 300));

            Assert.False(noDownload);
            // rsMap was fetched once on the first run and once by this check; uz.json, unchanged,
            // only on the first run.
            Assert.Equal(2, world.Requests("/Xml/rsMap.xml"));
            Assert.Equal(1, world.Requests("/Locale/uz.json"));
            Assert.Contains("Darslar", PerResIO.GetXmlText("rsMap"));
            Assert.Equal("1.0.1", new FileResTreeDmReader().Version());
        }
    }

    [Fact]
    public void AFailedFileDownloadLetsStartupGoOnAndIsRetriedNextTime()
    {
        using (var world = new ContentWorld(RuntimePlatform.Android))
        {
            var rsFile = File.ReadAllText(Path.Combine(world.AppData, "Xml", "RsFile.xml"));
            // Lists a file "gone" that the server does not hold yet, so its download fails.
            world.Write("Xml/RsFile.xml", rsFile.Replace("<folder name=\"Locale\">", "<file name=\"gone\" ext=\"json\" version=\"1\" /><folder name=\"Locale\">"));

            TestApp.Start();
            // Startup reaches AppSettings despite the failure, but no RsFile.dat is stored, so the
            // next start checks again.
            Assert.True(EngineHost.RunUntil(() => TestApp.Initialized().Contains("AppSettings"), 600));
            Assert.False(File.Exists(Stored("Xml/RsFile.dat")));

            world.Write("gone.json", "{}");
            Assert.True(world.StartApp());
            // The failed request and the retry both count.
            Assert.Equal(2, world.Requests("/StreamingAssets/gone.json"));
            Assert.True(File.Exists(Stored("Xml/RsFile.dat")));
        }
    }

    [Fact]
    public void ARestartDuringTheFirstRunDownloadWaitsForTheDataAgain()
    {
        using (var world = new ContentWorld(RuntimePlatform.Android))
        {
            TestApp.Start();
            // After two frames ResVersionController is the latest service initialized, so the
            // first start is stopped inside the version check.
            EngineHost.RunFrames(2);
            Assert.Equal("ResVersionController", TestApp.Initialized().Last());

            Assert.True(world.StartApp());

            // Exactly one go-on trigger appears, before AppSettings initializes, so the second
            // start waits for the data again.
            Assert.Equal(new[] { "go on action trigger", "AppSettings initialize" },
                TestApp.Log.Where(m => m == "go on action trigger" || m == "AppSettings initialize"));
        }
    }

    [Fact]
    public void VersionsCompareByNumberAndNewMissingOrNewerFilesCountAsChanged()
    {
        // Parts compare as numbers: 10 > 9 makes "1.10" greater; "1.2" is not greater than
        // "1.2.0", nor "1.0.0" than "1.0.1".
        Assert.True(ResVersionController.IsGreaterVersion("1.10", "1.9"));
        Assert.False(ResVersionController.IsGreaterVersion("1.2", "1.2.0"));
        Assert.False(ResVersionController.IsGreaterVersion("1.0.0", "1.0.1"));

        using (new ContentWorld(RuntimePlatform.Android))
        {
            // Only "same" and "newer" get stored files; "lost" is listed locally with none.
            Directory.CreateDirectory(Stored("Xml"));
            File.WriteAllText(Stored("Xml/same.dat"), "");
            File.WriteAllText(Stored("Xml/newer.dat"), "");
            var local = Tree("<file name=\"same\" ext=\"xml\" version=\"1\" /><file name=\"newer\" ext=\"xml\" version=\"1\" /><file name=\"lost\" ext=\"xml\" version=\"1\" />");
            var remote = Tree("<file name=\"same\" ext=\"xml\" version=\"1\" /><file name=\"newer\" ext=\"xml\" version=\"2\" /><file name=\"lost\" ext=\"xml\" version=\"1\" /><file name=\"added\" ext=\"json\" version=\"1\" />");

            var result = new ResXmlComparer().CompareResDm(local, remote);

            // "same" matches and has a file, so it is left out; "newer" has a higher remote
            // version, "lost" has no stored file, "added" is remote only; remote order is kept.
            Assert.Equal(new[] { "newer", "lost", "added" }, result.fileList.Select(f => f.name));
        }
    }

    static FileResTreeDm Tree(string files)
    {
        var tree = new FileResTreeDm();
        // Wraps the entries in a StreamingAssets root of version 1.0.0 with an Xml folder.
        tree.ParseXml("<folder name=\"StreamingAssets\" version=\"1.0.0\"><folder name=\"Xml\">" + files + "</folder></folder>");
        return tree;
    }

    // The resource version the app has stored, read back as the version check reads it.
    class FileResTreeDmReader
    {
        public string Version()
        {
            var tree = new FileResTreeDm();
            // Reads the app's stored file list, the same one the check compares against.
            tree.ParseLocalXml();
            return tree.version;
        }
    }
}
