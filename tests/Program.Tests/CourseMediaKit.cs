using System.Linq;
using System.IO;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video;
using Assets.Scripts.Mdl.Media.Video.PlayList;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The host's part for the course media scenes: the app started at the map, the course scenes registered with
// their roots, components and blank art, and local video files placed where a download would put them.
static class CourseMediaKit
{
    public static void StartAtMap()
    {
        TestApp.Start();
        EngineHost.RegisterScene("MIMETOPlayList", () => ListItem(Build<MIMETOPlayListScene>("MIMETOPlayListScene").buttonPrefab));
        EngineHost.RegisterScene("MIMETOScene", () => VideoScene());
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapMenu", 600));
        EngineHost.RunFrames(2);
    }

    // Runs until the scene of the given key is up and its root T has been handed the scene.
    public static T WaitFor<T>(string key) where T : Component
    {
        Assert.True(EngineHost.RunUntil(() => SceneMediator.ins.currentSceneDm?.key == key && SceneMediator.ins.currMainNode is T, 600),
            SceneMediator.ins.currentSceneDm?.key + " " + SceneMediator.ins.currMainNode + " " + SceneManager.GetActiveScene().name + "\n" + string.Join("\n", TestApp.Log.TakeLast(40)));
        EngineHost.RunFrames(2);
        return (T)SceneMediator.ins.currMainNode;
    }

    public static SceneResDm Scene(string lms, string key) => ResManager.ins.dm.sceneTree.GetGroupDm(lms).FindSceneChild(key, true);

    // T on an object built inactive, its references filled and the parts its views look up added, then
    // activated, so Awake sees a complete object as it would in a scene or prefab.
    public static T Build<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        var component = Blank.Fill(go.AddComponent<T>());
        foreach (var toggle in go.GetComponentsInChildren<ToggleButton>(true)) Dress(toggle.gameObject);
        foreach (var toggle in go.GetComponentsInChildren<TextToggleButton>(true)) Dress(toggle.gameObject);
        go.SetActive(true);
        return component;
    }

    static void Dress(GameObject button)
    {
        if (button.GetComponent<Button>() == null) button.AddComponent<Button>();
        if (button.GetComponent<Image>() == null) button.AddComponent<Image>();
    }

    // The video scene as its mobile layout holds it: player, controls, no desktop helper.
    public static MIMETOScene VideoScene()
    {
        var scene = Build<MIMETOScene>("MIMETOScene");
        Object.DestroyImmediate(scene.pcComp.gameObject);
        scene.pcComp = null;
        scene.uiView = MobileVideoView(scene.transform);
        return scene;
    }

    public static VideoMobileUIView MobileVideoView(Transform parent)
    {
        var view = Build<VideoMobileUIView>("VideoMobileUIView", parent);
        view.bottomView.AddComponent<CanvasGroup>();
        view.headerView.AddComponent<CanvasGroup>();
        return view;
    }

    // A list item prefab as built in the editor: a button, and a label inside its download-state button.
    public static MIMETOPlayListItem ListItem(MIMETOPlayListItem item)
    {
        item.gameObject.AddComponent<Button>();
        item.bookmarkRect.gameObject.SetActive(false);
        var label = new GameObject("Text").AddComponent<Text>();
        label.transform.SetParent(item.existStatuButton.transform, false);
        return item;
    }

    // A local copy of a course video in a quality folder, with its playing length for the player stand-in.
    public static string PlaceLocalVideo(string lms, string qualityFolder, string file, long lengthMs)
    {
        var dir = Path.Combine(Application.persistentDataPath, LangDm.ins.langSt, lms, qualityFolder.ToLowerInvariant());
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, file);
        File.WriteAllBytes(path, new byte[50000]);
        File.WriteAllText(path + ".length", lengthMs.ToString());
        return path;
    }
}
