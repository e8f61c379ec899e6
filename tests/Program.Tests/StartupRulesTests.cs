/*
 * Tests two startup rules that work on PlayerPrefs. FirstRunChecker.Run deletes stored
 * per-language keys when the stored version differs from the running one and then records the
 * running version. LangDm.GetLang takes the language from app_lang_key, or else from the build
 * settings' primary language, which it then writes back.
 */
using App.Dm;
using Assets.Scripts.App.Installers;
using UnityEngine;
using Xunit;

public class StartupRulesTests
{
    [Fact]
    public void AVersionChangeClearsTheOldPerLanguageKeys()
    {
        // A stored version that differs from the running one makes Run clear the keys.
        PlayerPrefs.SetString(FirstRunChecker.KEY_VERSION, "0.9");
        PlayerPrefs.SetString("uz_BundleBaseUrl", "http://127.0.0.1:1/old");
        PlayerPrefs.SetString("tr_BaseVideoUrl", "http://127.0.0.1:1/old");

        FirstRunChecker.Run();

        Assert.False(PlayerPrefs.HasKey("uz_BundleBaseUrl"));
        Assert.False(PlayerPrefs.HasKey("tr_BaseVideoUrl"));
        Assert.Equal(Application.version, PlayerPrefs.GetString(FirstRunChecker.KEY_VERSION));

        // The same version again leaves the keys alone.
        PlayerPrefs.SetString("uz_BundleBaseUrl", "http://127.0.0.1:1/kept");
        FirstRunChecker.Run();
        Assert.Equal("http://127.0.0.1:1/kept", PlayerPrefs.GetString("uz_BundleBaseUrl"));
        // Removes the key this test left behind.
        PlayerPrefs.DeleteKey("uz_BundleBaseUrl");
    }

    [Fact]
    public void TheLanguageComesFromPrefsElseTheBuildSettings()
    {
        var running = LangDm.ins;
        var buildSettings = AlcConfig.buildSettings;
        var savedLang = PlayerPrefs.GetString("app_lang_key");
        // The running LangDm is destroyed so GetLang is tested on its own. The finally block
        // initializes it again.
        running?.Destroy();
        try
        {
            AlcConfig.buildSettings = ScriptableObject.CreateInstance<BuildSettings>();
            AlcConfig.buildSettings.primartLanguage = AlcLang.tr;

            PlayerPrefs.SetString("app_lang_key", "uz");
            Assert.Equal(AlcLang.uz, LangDm.GetLang());

            PlayerPrefs.DeleteKey("app_lang_key");
            Assert.Equal(AlcLang.tr, LangDm.GetLang());
            // The fallback language is also saved under app_lang_key.
            Assert.Equal("tr", PlayerPrefs.GetString("app_lang_key"));
        }
        finally
        {
            // Build settings and the saved language are static or global state, so they are
            // restored even if an assert fails.
            AlcConfig.buildSettings = buildSettings;
            PlayerPrefs.SetString("app_lang_key", savedLang);
            running?.Initialize();
        }
    }
}
