using System;
using System.IO;
using App.Core;
using UnityEngine;

// Starts the app on the map menu (StartOnMap), or (Run) on its own data except for a scene map that also holds a course
// (a menu and two chapters of content) and a game (a start scene and two more), whose scenes the host registers with a
// plain scene root. The map menu scene gets a plain root as well while navigation runs, so these tests do not rest on
// the map menu's content.
static class NavApp
{
    public const string Map = @"<?xml version=""1.0"" encoding=""utf-8""?>
<rsMap>
  <RsPath><folders><folder key=""bundles"">Bundles</folder></folders></RsPath>
  <RsBundle version=""1.0.0""></RsBundle>
  <RsScene name=""root"">
    <scene key=""MapMenu"" />
    <group name=""lms"" title=""{yes}"">
      <group name=""masallar"" type=""Book"" title=""Masallar"">
        <params><prop key=""published"">true</prop><prop key=""menuScene"">MasalMenu</prop></params>
        <scene key=""MasalMenu"" />
        <group name=""bolum1"" type=""Chapter"" title=""Bolum"">
          <scene key=""Masal1""><params><prop key=""type"">LmsContentVideo</prop></params></scene>
          <scene key=""Masal2""><params><prop key=""type"">LmsContentVideo</prop></params></scene>
        </group>
        <group name=""bolum2"" type=""Chapter"" title=""Bolum"">
          <scene key=""Masal3""><params><prop key=""type"">LmsContentVideo</prop><prop key=""prevScene"">Masal1</prop></params></scene>
        </group>
      </group>
    </group>
    <group name=""games"">
      <group name=""oyun"" type=""Game"">
        <params><prop key=""published"">true</prop><prop key=""startScene"">OyunMenu</prop></params>
        <scene key=""OyunMenu"" />
        <scene key=""OyunPlay""><params><prop key=""prevScene"">OyunMenu</prop></params></scene>
        <scene key=""OyunBonus"" />
      </group>
    </group>
  </RsScene>
</rsMap>";

    public static readonly string[] Scenes = { "MasalMenu", "Masal1", "Masal2", "Masal3", "OyunMenu", "OyunPlay", "OyunBonus" };

    static string dataPath;

    // Runs body on the app started with the scene map above, then gives the app back its own data.
    public static void Run(Action body)
    {
        var original = Application.dataPath;
        if (dataPath == null)
        {
            dataPath = Path.Combine(Path.GetTempPath(), "nav-data-" + Guid.NewGuid().ToString("N"));
            Mirror(original, dataPath, Path.Combine("PostBuildStreamingAssets", "Xml", "rsMap.xml"), Map);
        }
        Application.SetDataPath(dataPath);
        try
        {
            TestApp.Start();
            foreach (var scene in Scenes)
            {
                var name = scene;
                EngineHost.RegisterScene(name, () => Blank.SceneObject<AbstractSceneNode>(name));
            }
            EngineHost.RegisterScene("MapMenu", () => Blank.SceneObject<AbstractSceneNode>("MapMenu"));
            if (!RunUntilScene("MapMenu"))
                throw new InvalidOperationException("the map menu was not reached");
            EngineHost.RunFrames(2);
            body();
        }
        finally
        {
            Application.SetDataPath(original);
            EngineHost.RegisterScene("MapMenu", () => MapMenuScene.Build());
        }
    }

    // Starts the app on its own data and runs until the map menu is up.
    public static void StartOnMap()
    {
        TestApp.Start();
        if (!EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapMenu", 600))
            throw new InvalidOperationException("the map menu was not reached");
        EngineHost.RunFrames(30);
    }

    // Runs frames until the named scene is active and initialised.
    public static bool RunUntilScene(string key) =>
        EngineHost.RunUntil(() => App.EvneMex.SceneMediator.ins?.currentSceneDm?.key == key && App.EvneMex.SceneMediator.ins.currMainNode != null
                                  && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == App.EvneMex.SceneMediator.ins.currentSceneDm.name, 600);

    // Links every entry of from into to, except the one file at replacePath, which gets content.
    internal static void Mirror(string from, string to, string replacePath, string content)
    {
        Directory.CreateDirectory(to);
        var first = replacePath.Split(Path.DirectorySeparatorChar)[0];
        foreach (var entry in Directory.EnumerateFileSystemEntries(from))
        {
            var name = Path.GetFileName(entry);
            var target = Path.Combine(to, name);
            if (name != first)
            {
                if (Directory.Exists(entry)) Directory.CreateSymbolicLink(target, entry);
                else File.CreateSymbolicLink(target, entry);
            }
            else if (name == replacePath) File.WriteAllText(target, content);
            else Mirror(entry, target, replacePath.Substring(first.Length + 1), content);
        }
    }
}
