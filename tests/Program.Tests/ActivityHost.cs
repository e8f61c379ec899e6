using System;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.IB.core;
using Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames;
using Assets.Scripts.Mdl.Lms.LmsActivity.ActivityObjects;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.timelineUI;
using Assets.Scripts.Mdl.Lms.Menu.LmsMenuShared;
using UnityEngine;
using UnityEngine.UI;

// The host's part for the chapter menu and activity scenes of a plain course: the menu canvas with a button per
// chapter, the narrated scene with its timeline view, the collecting activity (draggable items, a drop target, a
// camera) and the navigation bar prefab under Resources, all with blank art.
static class ActivityHost
{
    public static void StartApp()
    {
        CourseHost.StartApp();
        Resources.RegisterPrefab("Prefabs/Lms/Ui/LmsNavView", Blank.Prefab<LmsNavView>("LmsNavView").gameObject);
        EngineHost.RegisterScene("LmsMenu", () =>
        {
            foreach (var chapter in new[] { "ds_bolum1", "ds_bolum2" }) new GameObject(chapter).AddComponent<Button>();
            Build<LmsMenuMainCanvas>("LmsMenu", menu => menu.backButton.name = "backUIB");
        });
        EngineHost.RegisterScene("IbScene", () => Build<IBSceneNode>("IbScene", node =>
            Blank.Fill(new GameObject("timeline").AddComponent<LmsTimelineView>()).transform.SetParent(node.transform)));
        EngineHost.RegisterScene("IbActivity", () => Build<IBActivtyScene>("IbActivity", scene =>
        {
            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.tag = "MainCamera";
            var game = Blank.Fill(new GameObject("game").AddComponent<IBACollecterGame>());
            game.transform.SetParent(scene.transform);
            game.winWindow.gameObject.SetActive(false);
            new GameObject("target").AddComponent<DragTargetGameObject>().gameObject.AddComponent<BoxCollider2D>().transform.SetParent(game.transform);
            for (int i = 0; i < 2; i++)
            {
                var item = new GameObject("item" + i) { tag = "Draggable" };
                item.AddComponent<DragGameObject>();
                item.AddComponent<SpriteRenderer>();
                item.AddComponent<Rigidbody2D>();
                item.AddComponent<BoxCollider2D>();
                item.transform.SetParent(game.transform);
            }
        }));
    }

    // T on a root object built inactive, its references filled and completed, then activated, as a scene holds it.
    static void Build<T>(string name, Action<T> complete) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var root = Blank.Fill(go.AddComponent<T>());
        complete(root);
        go.SetActive(true);
    }

    public static bool WaitForContent(string key) =>
        EngineHost.RunUntil(() => SceneMediator.ins.currentSceneDm?.key == key && SceneMediator.ins.currMainNode != null
                                  && SceneMediator.ins.currMainNode.GetGameObject().scene.name == SceneMediator.ins.currentSceneDm.name, 600)
        && EngineHost.RunUntil(() => true, 3);

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
