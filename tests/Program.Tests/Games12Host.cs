using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Hafiza;
using Assets.Scripts.Games.Hafiza.PlayObjests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The host's part for the picture games (memory cards, spot the difference, jigsaw, fish): their game scenes as
// Unity would read them from the scene files, with blank art.
static class Games12Host
{
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("Hafiza", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var scene = Blank.SceneObject<HafizaPlayScene>("HafizaPlayScene");
            ((RectTransform)scene.cardsHolder.transform).sizeDelta = new Vector2(1200, 900);
            Object.DestroyImmediate(scene.cardViewPrefab.gameObject);
            var card = new GameObject("card", typeof(RectTransform), typeof(Button), typeof(CanvasGroup));
            ((RectTransform)card.transform).sizeDelta = new Vector2(200, 250);
            card.transform.SetParent(scene.transform, false);
            scene.cardViewPrefab = card.AddComponent<HafizaCardView>();
            scene.cardViewPrefab.wrapperRect = Child(card, "wrapper");
            scene.cardViewPrefab.image = Child(scene.cardViewPrefab.wrapperRect.gameObject, "front").gameObject.AddComponent<Image>();
            scene.cardViewPrefab.backImage = Child(scene.cardViewPrefab.wrapperRect.gameObject, "back").gameObject.AddComponent<Image>();
        });
    }

    static RectTransform Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return (RectTransform)go.transform;
    }

    public static T Find<T>() where T : Object => GameHost.Find<T>();

    // A click on the level in the menu, then the game scene with its starter and score window bundle ready.
    public static ValnoVo PlayLevel(int index, string sceneKey)
    {
        EventSystem.SimulateClick(GameHost.MenuItem(index).gameObject);
        Assert.True(NavApp.RunUntilScene(sceneKey));
        var starter = Find<ValnoVo>();
        Assert.True(EngineHost.RunUntil(() => starter.sharedBundle.currState == App.EvneMex.ResDownloader.PostBundleState.Ready, 100));
        return starter;
    }

    public static void Click(Component c) => EventSystem.SimulateClick(c.gameObject);
}
