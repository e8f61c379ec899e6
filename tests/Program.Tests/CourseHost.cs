using System;
using System.Reflection;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Lms.Elifba;
using Lms.Elifba.EbMenu;
using Lms.Elifba.EbParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part for the course scenes: what the EBMenu and ElifbaContainerScene scenes and the lesson bundles hold
// (blank art), registered the way Unity would find them.
static class CourseHost
{
    public static EBMenuScene Menu => UnityEngine.Object.FindObjectOfType<EBMenuScene>();
    public static ElifbaPageManagerScene Lesson => ElifbaPageManagerScene.instance;

    // Starts the app on the map menu and registers the course scenes.
    public static void StartApp()
    {
        NavApp.StartOnMap();
        RegisterScenes();
    }

    static void RegisterScenes()
    {
        RegisterLesson();
        var item = Blank.Prefab<EbMenuItemView>("EbMenuItem");
        item.gameObject.AddComponent<Button>();
        EngineHost.RegisterScene("EBMenu", () =>
        {
            var menu = Blank.SceneObject<EBMenuScene>("EBMenu");
            menu.menuItemPrefab = item;
            foreach (var holder in new[] { menu.ebRectHolder, menu.tcRectHolder })
            {
                var scroll = Blank.SceneObject<ExExampleGridScrollRect>("scroll");
                scroll.transform.SetParent(menu.transform, false);
                var viewport = new GameObject("viewport").AddComponent<RectTransform>();
                viewport.SetParent(scroll.transform, false);
                holder.SetParent(viewport, false);
            }
        });
    }

    // The lesson scene and the page views of the shared lesson bundle.
    static void RegisterLesson()
    {
        const string bundle = "elifba_common.dat";
        // The intro's download panel fades through its CanvasGroup; its events are wired to the page in the prefab.
        var intro = Blank.Prefab<Lms.Elifba.EbPageViews.EbIntroPageView>("page_intro");
        intro.downloader.gameObject.AddComponent<CanvasGroup>();
        intro.gameObject.AddComponent<IntroPrefabEvents>();
        AssetBundle.RegisterPrefab(bundle, "page_intro", intro.gameObject);
        var lecture = Blank.Prefab<Lms.Elifba.EbPageViews.EbLecturePageView>("page_lecture");
        lecture.scrollContent.gameObject.AddComponent<VerticalLayoutGroup>();
        AssetBundle.RegisterPrefab(bundle, "page_lecture", lecture.gameObject);
        // The example grid's scroll view has a scrollbar, hidden while the grid fits.
        var example = Blank.Prefab<Lms.Elifba.EbExample.EbExamplePageView>("page_example");
        var scrollbar = NewChild<Scrollbar>("scrollbar", example.gridView.scrollRect.transform);
        scrollbar.gameObject.SetActive(false);
        example.gridView.scrollRect.verticalScrollbar = scrollbar;
        FillExampleSection(example.navSection);
        AssetBundle.RegisterPrefab(bundle, "page_example", example.gameObject);
        var quiz = Blank.Prefab<Lms.Elifba.EbQuiz.EbQuizPageView>("page_quiz");
        quiz.optPrefab.gameObject.AddComponent<Button>();
        AssetBundle.RegisterPrefab(bundle, "page_quiz", quiz.gameObject);
        AssetBundle.RegisterPrefab(bundle, "page_print", Blank.Prefab<Lms.Elifba.EbPrint.EbPrintPageView>("page_print").gameObject);
        AssetBundle.RegisterPrefab(bundle, "page_award", Blank.Prefab<Lms.Elifba.EbPageViews.EbAwardPageView>("page_award").gameObject);
        var button = Blank.Prefab<Lms.Elifba.EbParts.EbExampleButtons.EbExampleButton3>("EbExampleButton3");
        button.trImage.gameObject.AddComponent<CanvasGroup>();
        AssetBundle.RegisterPrefab(bundle, "EbExampleButton3", button.gameObject);
        EngineHost.RegisterScene("ElifbaContainerScene", () =>
        {
            var scene = Blank.SceneObject<ElifbaPageManagerScene>("ElifbaContainerScene");
            // The nav bar fades through its CanvasGroup and holds the header sections of the page kinds that have one.
            var nav = scene.navUIView;
            nav.gameObject.AddComponent<CanvasGroup>();
            var sections = new[]
            {
                Section<Lms.Elifba.EbExample.EbExampleNavSection>(nav, EbPageType.Example),
                Section<Lms.Elifba.EbQuiz.EbQuizHeaderSection>(nav, EbPageType.Quiz),
                Section<Lms.Elifba.EbPrint.EbPrintNavSection>(nav, EbPageType.Print),
            };
            typeof(EbNavUI).GetField("sectionPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(nav, sections);
            FillExampleSection(sections[0].GetComponent<Lms.Elifba.EbExample.EbExampleNavSection>());
            // The example page's sound settings popup lies on the holder canvas.
            var settings = Blank.SceneObject<Lms.Elifba.EbExample.EbExampleSoundSettingsPanel>("soundSettingsPopup");
            settings.transform.SetParent(scene.holderCanvas.transform, false);
            settings.rectTr = (RectTransform)settings.transform;
        });
    }

    static EbHeaderPageSection Section<T>(EbNavUI nav, EbPageType type) where T : Component
    {
        var section = Blank.SceneObject<EbHeaderPageSection>(type + "Section");
        section.pageType = type;
        section.gameObject.AddComponent<CanvasGroup>();
        Blank.Fill(section.gameObject.AddComponent<T>());
        section.transform.SetParent(nav.transform, false);
        section.gameObject.SetActive(false);
        return section;
    }

    // The example bar's play icon and its speaker menu of three images (both, teacher, children).
    static void FillExampleSection(Lms.Elifba.EbExample.EbExampleNavSection section)
    {
        NewChild<Image>("icon", section.playPauseButton.transform);
        var modes = section.soundModeBtn;
        modes.targetBtn.gameObject.AddComponent<Image>();
        modes.holder.gameObject.AddComponent<CanvasGroup>();
        for (var i = 0; i < 3; i++)
            modes.imgList.Add(NewChild<Image>("mode" + i, modes.holder).gameObject.AddComponent<Button>());
    }

    static T NewChild<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    // Runs frames until the named scene is active and its root has been given its SceneResDm.
    public static bool WaitForScene(string name, int frames = 600) =>
        EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == name
                                  && SceneMediator.ins.currentSceneDm?.name == name, frames)
        && EngineHost.RunUntil(() => true, 3);

    public static void Fire<T>(T command) where T : Assets.Scripts.Common.FenbetoMvc.Core.ICommand =>
        Facade.ins.Fire(command);
}

// The intro prefab's inspector-wired events (the download panel's completion and error call the page), which each
// copy of the prefab holds.
class IntroPrefabEvents : MonoBehaviour
{
    void Awake()
    {
        var intro = GetComponent<Lms.Elifba.EbPageViews.EbIntroPageView>();
        intro.downloader.onComplete.AddListener(intro.OnDownloadComplete);
        intro.downloader.onError.AddListener(intro.OnDownloadError);
    }
}
