/*
 * Runs the map scene. SetSceneDm is the entry point: it sets the animation flag, connects the
 * music box mediator and prepares the reward bars. It then starts InitAnimations, which spreads
 * the rest of the setup over several frames. CheckClick passes a tap to the grid's map buttons,
 * then its link buttons, then the location bubbles, and stops at the first one that takes it. The
 * Open* methods share lastPanelOpenTime, so once any panel opens, every Open* call is ignored for
 * one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.Mdl.MapMenu;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.PrayerTimes.Views;
using Assets.Scripts.Mdl.Reward.RewardViews.MapRewardViews;
using Assets.Scripts.Mdl.Reward.RewardWindow;
using Assets.Scripts.Mdl.SettingsWindow;
using App.Core;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.EvneMex.ResDownloader;
using App.Comp;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

public class LmsMapMenu : MonoBehaviour, IScene
{
    public MusicBoxView musicBoxPrefab;
    public MapRewardBarsHolderView rewardBarsHolder;
    public RewardWindowView rewardWindowPrefab;
    public NvTimeDetailView prayerTimeWindowPrefab;
    public MapLocBubbleHolder locBubbleHolder;
    public MapBgGrid bgGrid;

    /// <summary>
    /// Static, so it is shared by every instance. SetSceneDm sets it to true only on PC, and only
    /// when the graphics device version does not contain "OpenGL 2".
    /// </summary>
    public static bool isUsingF2UAnim;
    PostBundleDownloader animPostBundle;

    /// <summary>
    /// Time.time of the last accepted panel open, used by all the Open* methods to reject calls
    /// that come too quickly.
    /// </summary>
    private float lastPanelOpenTime;

    private void Awake()
    {
        // Hides the prefab template in the scene; each copy made by OpenPrayerTimeWindow is
        // activated after Instantiate.
        if (!prayerTimeWindowPrefab)
            return;
        prayerTimeWindowPrefab.gameObject.SetActive(false);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void CheckClick(Vector2 point)
    {
        // Link buttons are checked only when mapButtons is non-null. The bubble holder gets the
        // point only if no button claims it.
        if (bgGrid.mapButtons != null)
        {
            foreach (var button in bgGrid.mapButtons)
            {
                if (button.CheckPoint(point))
                    return;
            }

            foreach (var button in bgGrid.linkButtons)
            {
                if (button.CheckPoint(point))
                    return;
            }
        }

        if (locBubbleHolder)
            locBubbleHolder.CheckClick(point);
    }

    void OnDestroy()
    {
        if (bgGrid != null) bgGrid = null;
    }

    private void OnDisable()
    {
        
    }

    public void SetSceneDm(SceneResDm sceneDm)
    {
        // For example, "OpenGL 2.1" gives false and "Direct3D 11" gives true, though any non-PC
        // build then forces false.
        isUsingF2UAnim = !SystemInfo.graphicsDeviceVersion.Contains("OpenGL 2");
        if (!AlcConfig.isPc)
            isUsingF2UAnim = false;

        var musicBoxMed = Facade.ins.GetMediator<MusicBoxMediator>();
        // The mediator is stored on Alc only when Alc.ins exists, but SetPlayerView still runs on
        // the mediator either way.
        if (Alc.ins)
            Alc.ins.musicBox = musicBoxMed;
        musicBoxMed.SetPlayerView(musicBoxPrefab);

        rewardBarsHolder.InitViewFields();

        var bundle = ResManager.ins.bundleManager.GetBundle("map_f2u_sheet");
        // The downloader is created from the "map_f2u_sheet" bundle before the coroutine starts.
        animPostBundle = PostBundleDownloader.CreateInstance(bundle);
        StartCoroutine(InitAnimations());
    }

    private IEnumerator InitAnimations()
    {
        InitBgGrid();

        // Each WaitForEndOfFrame defers the next step until the current frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();

        if (AlcConfig.isPc)
            HelpSoundPlayer.InitInstance(gameObject);

        // When the toolbar is meant to stay open, it is reopened without a tween, and the
        // coroutine waits half a second before going on.
        if (AlcToolbarWindow.stayOpen)
        {
            OpenToolBarWindow(false);
            yield return new WaitForSeconds(.5f);
        }

        yield return new WaitForEndOfFrame();

        // Uses the buttons built by InitBgGrid, so this step has to come after the grid is set up.
        locBubbleHolder.InitComp(bgGrid.mapButtons, bgGrid.linkButtons);

        yield return new WaitForEndOfFrame();

        bgGrid.panner.MoveOldPosition();
        
        if (Alc.ins && Alc.ins.introPlayer)
        {
            // Destroys the intro player and clears its reference, so later checks see null.
            Alc.ins.introPlayer.DestroyPlayer();
            Alc.ins.introPlayer = null;
        }
    }

    void InitBgGrid()
    {
        var bundle = ResManager.ins.bundleManager.GetBundle("map_bg_images");
        bgGrid.InitGrid(bundle);
    }

    public SceneResDm GetSceneResDm()
    {
        // Always returns null.
        return null;
    }

    public void DestroyScene()
    {
        Debug.Log("---------------------------------sceneDestroy - 2");
        // Lets the grid clean up, if it still exists.
        if (bgGrid)
            bgGrid.WillDestroy();
    }

    public void OpenToolBarWindow(bool useTween = true)
    {
        // Debounce example: an open at 10.0 s followed by a call at 10.6 s gives 0.6 < 1, so the
        // call is ignored; a call at 11.2 s is accepted.
        if (Time.time - lastPanelOpenTime < 1f)
            return;
        lastPanelOpenTime = Time.time;

        var sceneManager = SceneMediator.ins.sceneCompManager;
        var tbw = Instantiate( ResourcesHelper.LoadPlatformPrefab<DSWindow>("AlcToolBarWindow") );
        tbw.gameObject.SetActive(true);
        // The new window is registered with the scene component manager before it is shown.
        sceneManager.RegisterView(tbw);
        tbw.Show(useTween);
    }

    public void OpenMusicPanel()
    {
        if (Time.time - lastPanelOpenTime < 1f)
            return;
        lastPanelOpenTime = Time.time;

        Debug.Log("music panel acikacak ");
        Alc.ins.musicBox.ShowView();
    }

    public void OpenRewardWindow()
    {
        if (Time.time - lastPanelOpenTime < 1f)
            return;
        lastPanelOpenTime = Time.time;

        var w = Instantiate(rewardWindowPrefab);
        w.gameObject.SetActive(true);
        // Shows the window through its AlcPWWindow component, then initializes the reward content.
        w.GetComponent<AlcPWWindow>().Show(true);
        w.InitWindow();
    }

    public void OpenPrayerTimeWindow()
    {
        if (Time.time - lastPanelOpenTime < 1f)
            return;

        // Works as a toggle. If any IAlcWindow is open, the first one found is hidden and the
        // method returns, without opening the prayer window or updating lastPanelOpenTime.
        var wins = SceneMediator.ins.sceneCompManager.GetComps<IAlcWindow>();
        if (wins != null)
            foreach (var win in wins)
            {
                if(win.IsOpen)
                {
                    win.Hide(true);
                    return;
                }
            }
        
        lastPanelOpenTime = Time.time;

        var w = Instantiate(prayerTimeWindowPrefab);
        w.gameObject.SetActive(true);
        w.GetComponent<AlcPWWindow>().Show(true);
        w.InitWindow();
    }

    public void OpenSettingsPanel()
    {
        if (Time.time - lastPanelOpenTime < 1f)
            return;
        lastPanelOpenTime = Time.time;

        // The settings window is reached through its mediator, not created from a prefab here.
        var w = Facade.ins.GetMediator<AlcSettingsWindowMed>();
        w.ShowWindow();
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

}
