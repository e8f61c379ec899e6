/*
 * Builds the map's toolbar and reward window prefabs in code so the map can open them.
 * RegisterToolbar adds the toolbar to Resources once per process. RewardWindow builds a fresh
 * window on each call and returns its view.
 */
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using Assets.Scripts.Mdl.Reward.RewardWindow;
using Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects;
using UnityEngine;
using UnityEngine.UI;

// The host's part for the map's windows, which Unity would read from its asset files: the toolbar window in
// Resources ("Prefabs/PlatformSpecific/AlcToolBarWindow", three buttons a page) and the reward window prefab the map
// scene holds, with their list item templates. Art is blank.
static class MapWindowsHost
{
    /// <summary>
    /// Set on the first registration so later calls skip registering the path again.
    /// </summary>
    static bool registered;

    public static void RegisterToolbar()
    {
        if (registered) return;
        registered = true;
        Resources.RegisterPrefab("Prefabs/PlatformSpecific/AlcToolBarWindow", EngineHost.NewPrefab("AlcToolBarWindow", go =>
        {
            Blank.Fill(go.AddComponent<DSWindow>());
            var toolbar = Blank.Fill(go.AddComponent<RallarexToolbarWindow>());
            toolbar.pageItemCount = 3;
            // The scroll content is moved under the scroller and made its ScrollRect content, with
            // a 600 by 200 viewport, so the pagination can scroll and snap pages.
            toolbar.scrollContent.transform.SetParent(toolbar.scroller.transform, false);
            toolbar.scroller.GetComponent<ScrollRect>().content = (RectTransform)toolbar.scrollContent.transform;
            ((RectTransform)toolbar.scroller.transform).sizeDelta = new Vector2(600, 200);
            toolbar.pagination.snapView = toolbar.scroller;
            // The button template is kept inactive.
            toolbar.btnPrefab.gameObject.SetActive(false);
        }, rectTransform: true));
    }

    public static RewardWindowView RewardWindow()
    {
        return EngineHost.NewPrefab("RewardWindow", go =>
        {
            Blank.Fill(go.AddComponent<DSWindow>());
            var window = Blank.Fill(go.AddComponent<RewardWindowView>());
            var page = window.pagePrefab;
            // Adds three icon slots under the user icon holder.
            for (var i = 0; i < 3; i++) Child("icon" + i, page.userIconView.holder);
            var lists = page.listManager;
            // Both list views are made children of the list manager. The course-and-game list also
            // gets a title item and a clickable list item template with its star progress view
            // filled.
            lists.cgListView = Blank.Fill(Child("cgList", lists.transform).AddComponent<RwCgListView>());
            Child("game_titleItem", lists.cgListView.holder);
            Blank.Fill(lists.cgListView.lmsListItemPrefab.gameObject.AddComponent<Button>());
            Blank.Fill(lists.cgListView.lmsListItemPrefab.starProgressView);
            lists.lmsListView = Blank.Fill(Child("lmsList", lists.transform).AddComponent<RwLmsListView>());
        }, rectTransform: true).GetComponent<RewardWindowView>();
    }

    /// <summary>
    /// Creates a UI object with a RectTransform and parents it without keeping its world position,
    /// so it takes the parent's layout space.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }
}
