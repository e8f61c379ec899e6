/*
 * Checks the language layer in three tests. The first switches to tr and checks that the choice is
 * saved, that the app restarts onto the map with no exceptions logged, and that upper-casing
 * follows tr rules; the saved key is set back to uz in finally. The second checks that each label
 * component shows the current language. The third checks Lcl and Rpl lookups and the static TLcl,
 * both with the instance present and after it is destroyed.
 */
using System.Collections.Generic;
using App.Dm;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using Assets.Scripts.App.Dm.Serializable;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void ChangingTheLanguageRestartsTheAppUnderIt()
    {
        NavApp.StartOnMap();
        TestApp.Log.Clear();
        try
        {
            // The true argument restarts the app, so the test waits for the reload below.
            LangDm.ins.SetNewLang(AlcLang.tr, true);
            Assert.Equal("tr", PlayerPrefs.GetString("app_lang_key"));

            // Waits until Initialized holds 14 entries and the map scene is active.
            Assert.True(EngineHost.RunUntil(() => TestApp.Initialized().Count == 14 && SceneManager.GetActiveScene().name == "MapMenu", 600));
            Assert.Equal(AlcLang.tr, LangDm.ins.lang);
            Assert.Equal(AlcLang.tr, AppSettings.ins.langCode);
            Assert.Equal("Evet", LangDm.ins.Lcl("yes"));
            // The map comes up whole on the new language's data (music list, help sounds).
            EngineHost.RunFrames(60);
            // Any log line containing "Exception" during the reload fails the test.
            Assert.DoesNotContain(TestApp.Log, m => m.Contains("Exception"));

            var label = new GameObject("label", typeof(RectTransform)).AddComponent<UpperCaseLangLabel>();
            label.text = "iyi";
            // Upper-casing uses Turkish rules, so the dotted i becomes İ and not I.
            Assert.Equal("İYİ", label.text);
        }
        finally
        {
            PlayerPrefs.SetString("app_lang_key", "uz");
        }
    }

    // An object of a scene or prefab under root, holding T.
    static T Child<T>(GameObject root, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(root.transform, false);
        // Returns the existing component when the object already has it, as happens for the
        // RectTransform given at creation.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    [Fact]
    public void LabelComponentsShowTheCurrentLanguage()
    {
        NavApp.StartOnMap();
        var uzSprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        var root = new GameObject("labels", typeof(RectTransform));
        // The root stays inactive while the components are set up, and SetActive(true) then
        // enables them all with their fields already in place.
        root.SetActive(false);

        var text = Child<Text>(root, "text");
        text.font = new Font("ARNORG");
        text.gameObject.AddComponent<StaticLangLabel>().langKey = "no";
        var pro = Child<TextMeshProUGUI>(root, "pro");
        pro.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        pro.gameObject.AddComponent<StaticProUILangLabel>().langKey = "yes";
        var image = Child<Image>(root, "image");
        image.gameObject.AddComponent<LangImageComp>().spriteMap = new List<LangImageComp.LangSprite>
        {
            new LangImageComp.LangSprite { lang = AlcLang.tr, sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) },
            new LangImageComp.LangSprite { lang = AlcLang.uz, sprite = uzSprite },
        };
        var trOnly = Child<RectTransform>(root, "trOnly").gameObject;
        trOnly.AddComponent<OneLangVisibleComp>().showLang = AlcLang.tr;
        var upper = Child<Text>(root, "upper").gameObject.AddComponent<UpperCaseLangLabelComp>();
        root.SetActive(true);
        upper.text = "yo'q";
        EngineHost.RunFrame();

        // With uz current, the Text label for key no shows "YO'Q" in upper case, whereas Lcl gives
        // "Yo'q".
        Assert.Equal("YO'Q", text.text);
        Assert.Equal("Ha", pro.text);
        Assert.Same(uzSprite, image.sprite);
        // The object is hidden because the current language is not tr.
        Assert.False(trOnly.activeSelf);
        Assert.Equal("YO'Q", upper.GetComponent<Text>().text);
    }

    [Fact]
    public void LookupsFallBackAndSubstitute()
    {
        NavApp.StartOnMap();
        var lang = LangDm.ins;

        // The key is trimmed before the lookup.
        Assert.Equal("Ha", lang.Lcl(" yes "));
        Assert.Null(lang.Lcl("missing"));
        Assert.Equal("fallback", lang.Lcl("missing", "fallback"));
        // "_NO_" in the stage text is replaced by "3".
        Assert.Equal("Bosqich 3", lang.Lcl("game_stage", "_NO_", "3"));
        Assert.Equal("Ha yoki Yo'q?", lang.Rpl("{yes} yoki {no}?"));
        // A missing placeholder is replaced by nothing, while the text around it stays.
        Assert.Equal("[] plain", lang.Rpl("[{missing}] plain"));
        Assert.Equal("Yo'q", LangDm.TLcl("no", "x"));

        // After Destroy, TLcl returns the given fallback, or the key wrapped in asterisks when
        // there is none.
        lang.Destroy();
        try
        {
            Assert.Equal("x", LangDm.TLcl("no", "x"));
            Assert.Equal("*no*", LangDm.TLcl("no"));
        }
        finally
        {
            // Initialize brings the instance back for later tests, even when an assertion fails.
            lang.Initialize();
        }
    }
}
