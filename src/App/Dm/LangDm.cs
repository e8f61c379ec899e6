/*
 * Holds the app's current language and its string table. The language code is persisted in
 * PlayerPrefs under "app_lang_key". Initialize reads it, loads the matching Locale JSON into dic
 * and sets the static ins; the Lcl and Rpl lookups read dic, so they need a successful Initialize
 * first. The static TLcl helpers and GetLang work without an instance, falling back to the key
 * wrapped in stars or to the stored or build language. SetNewLang changes and saves the language
 * and can fire a restart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using App.Core;
using App.EvneMex;
using App.EvneMex.Helpers;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.Extensions;
namespace App.Dm
{
    public class LangDm : ISingletion
    {
        public static bool multiLangSupported
        {
            get
            {
                // The build setting is only the default; any stored value other than 1 reads as
                // false, and the setter stores 1 or 0.
                int defVal = AlcConfig.buildSettings.multiLanguageSupported == true? 1 : 0;
                
                if (PlayerPrefs.GetInt("multiLangSupported",defVal) != 1)
                {
                    return false;
                }

                return true;
            }
            set
            {
                var intVal = value == true ? 1 : 0;

                PlayerPrefs.SetInt("multiLangSupported",intVal);
            }
        }

        public static AlcLang[] definedLangs = new AlcLang[] { AlcLang.tr, AlcLang.uz};
        public static LangDm ins { get; private set; }
        public Dictionary<string,string> dic;
        public string langSt { get; private set; }
        public AlcLang lang { get; private set; }

        /// <summary>
        /// Starts as the device culture and is replaced by SetCultureInfo after Initialize or
        /// SetNewLang.
        /// </summary>
        public static CultureInfo cultureInfo = CultureInfo.CurrentCulture;
        public static bool IsTr
        {
            get
            {
                return GetLang() == AlcLang.tr;
            }
        }

         public static bool IsUz
        {
            get
            {
                 return GetLang() == AlcLang.uz;
            }
        }

        public static AlcLang GetLang()
        {
            if(ins != null)
            {
                return ins.lang;
            }

            string _lang = null;

            _lang = PlayerPrefs.GetString("app_lang_key");
            // On first run nothing is stored, so the build's primary language is saved and
            // returned, and later calls read the same value.
            if (string.IsNullOrEmpty(_lang))
            {
                var res_lang = GetBuildLanguage(); 
                
                Debug.Log("res_lang " + res_lang);

                PlayerPrefs.SetString("app_lang_key", res_lang.ToString());

                return res_lang;
            }

            return _lang.ParseEnum<AlcLang>();
        }

        private static AlcLang GetBuildLanguage()
        {
            
            return AlcConfig.buildSettings.primartLanguage;
        }       

        public void SetNewLang(AlcLang _lang,bool triggerSceneChange = true)
        {
            lang = _lang;
            langSt = _lang.ToString();

            PlayerPrefs.SetString("app_lang_key", langSt);

            SetCultureInfo();

            // dic is not reloaded here; Initialize is the only place that fills it.
            if(triggerSceneChange == true)
            {
                Facade.ins.Fire<RestartCommand>(new RestartCommand());
            }
        }

        private void SetCultureInfo()
        {
            if (lang == AlcLang.tr)
            {
                cultureInfo = CultureInfo.CreateSpecificCulture("tr-TR");
            }
            else if (lang == AlcLang.uz)
            {
                cultureInfo = CultureInfo.CreateSpecificCulture("uz-Cyrl");
            }
            else
            {
                cultureInfo = CultureInfo.CurrentCulture;
            }
        }

        public void Initialize()
        {
            ins = this;
            
            // Unlike GetLang, the fallback when nothing is stored comes from
            // AppSettings.ins.langCode.
            langSt = PlayerPrefs.GetString("app_lang_key",AppSettings.ins.langCode.ToString());
            lang = langSt.ParseEnum<AlcLang>();
            Debug.Log("langDm : initialze  : " + langSt);

            string json = PerResIO.GetText(langSt, "Locale");

            // With no Locale text, ins is cleared again so the static helpers use their fallbacks,
            // and dic is left unset.
            if (json == null)
            {
                ins = null;
                return;
            }

            LangModel model = JsonUtility.FromJson<LangModel>(json);
            dic = new Dictionary<string, string>();
            foreach (var item in model.list)
            {
                // Dictionary.Add throws on a duplicate key; the exception is logged and the first
                // value is kept.
                try
                {
                    dic.Add(item.key, item.value);
                }
                catch (System.Exception e)
                {                
                    Debug.Log("hata" + e.Message);
                }
            }

            SetCultureInfo();
        }

        public string Rpl(string source) //{premium}
        {
            if (string.IsNullOrEmpty(source) || !source.Contains("{") || !source.Contains("}"))
            {
                return source;
            }

            // Trace: "Hi {name}!" splits into "Hi " and "name}!". The second piece yields key
            // "name" and tail "!", giving "Hi " + Lcl("name") + "!". A missing key makes Lcl
            // return null, which concatenates as empty, so the placeholder disappears.
            string[] exps = source.Split('{');
            string res = "";
            foreach (var nan in exps)
            {
                if (nan.Contains("}"))
                {
                    string key = null;
                    int index = nan.IndexOf("}");
                    key = nan.Substring(0, index);

                    string deger = nan.Substring(index + 1);
                    string s = Lcl(key);
                    res = res + s + deger;
                }
                else
                {
                    res += nan;
                }
            }
            return res;
        }

        public string Lcl(string key, string defaultVal = null)
        {
            // Trimming lets placeholders written as "{ title }" still match.
            key = key.Trim();
            string val;

            if (dic.TryGetValue(key, out val))
            {
                return val;
            }

            // A missing key returns defaultVal, which is null unless the caller gives one.
            val = defaultVal;

            return val;
        }

        /// <summary>
        /// If the key is missing, the key wrapped in stars such as "*title*" is used instead.
        /// </summary>
        public string Lcl(string key, string param, string paramValue)
        {
            // Every occurrence of param is replaced, for example "Level {n}" with param "{n}" and
            // value "5" becomes "Level 5".
            return Lcl(key, "*" + key + "*").Replace(param, paramValue);
        }

        public static string TLcl(string key, string defaultVal = null)
        {
            if (ins == null)
            {
                // Before Initialize succeeds, defaultVal is preferred and the starred key is the
                // last fallback.
                if (defaultVal != null)
                {
                    return defaultVal;
                }
                return "*" + key + "*";
            }
            return Dm.LangDm.ins.Lcl(key, defaultVal);
        }

        public static string TLcl(string key, string param, string paramValue)
        {
            if (ins == null)
            {
                // Without an instance, param is not substituted.
                return "*" + key + "*";
            }
            return Dm.LangDm.ins.Lcl(key, param, paramValue);
        }

        public void Destroy()
        {
            ins = null;
            dic = null;
        }
    }

    public class LangDmWriter
    {

    }
}
