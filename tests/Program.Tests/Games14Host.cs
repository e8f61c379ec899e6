using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Saklambac;
using UnityEngine;

// The host's part for the archery, painting, popping-balls, table-tennis and hide-and-seek games: their scenes as
// Unity would read them from the scene files (blank art), and the taps the engine would deliver.
static class Games14Host
{
    static bool registered;

    public static void Register()
    {
        GameHost.Register();
        if (registered) return;
        registered = true;
        EngineHost.RegisterScene("Saklambac", () =>
        {
            Blank.SceneObject<ValnoVo>("GameStarter");
            var screen = Blank.SceneObject<SaklambacPlayScreen>("Saklambac");
            screen.cam.tag = "MainCamera";
            screen.zoomer.cam = screen.cam;
            screen.zoomer.mile_stone_left.transform.position = new Vector3(-10, 0);
            screen.zoomer.mile_stone_right.transform.position = new Vector3(10, 0);
            screen.zoomer.mile_stone_bottom.transform.position = new Vector3(0, -10);
            screen.zoomer.mile_stone_top.transform.position = new Vector3(0, 10);
            screen.timerView.clockIcon.gameObject.AddComponent<Animator>();
            screen.samplePartViewPrefab.redRenderer.gameObject.AddComponent<CanvasGroup>();
            screen.samplePartViewPrefab.coloredRenderer.gameObject.AddComponent<CanvasGroup>();
        });
    }

    // A mouse click at a world point, pressed for one frame and released the next.
    public static void Click(Camera cam, Vector3 world)
    {
        var screen = cam.WorldToScreenPoint(world);
        Input.SetMouse(screen, 0, true);
        EngineHost.RunFrame();
        Input.SetMouse(screen, 0, false);
        EngineHost.RunFrame();
    }

    // The parts hidden on the picture, as the scene laid them out.
    public static SaklambacScreenPartView[] HiddenParts(SaklambacPlayScreen screen) =>
        screen.partsScreenHolder.GetComponentsInChildren<SaklambacScreenPartView>().Where(p => p.name != "copy").ToArray();
}
