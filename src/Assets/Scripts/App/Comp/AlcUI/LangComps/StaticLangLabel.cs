/*
 * Localizes a UI Text once, at start. If LangDm.ins exists, the text comes from its Lcl call,
 * given langKey and the label's current text. Otherwise a non-empty inspector default for uz or tr
 * is shown. Failing both, a coroutine waits until LangDm.ins appears and then localizes. For uz, a
 * label whose font is named ARNORG is upper-cased with the uz-Latn culture.
 */
using App.Dm;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.App.Comp.AlcUI.LangComps
{
    [RequireComponent(typeof(Text))]
    public class StaticLangLabel : MonoBehaviour
    {

        public string langKey;
        public string defaultUzText;
        public string defaultTrText;

        /// <summary>
        /// Does nothing while LangDm.ins is null, so Start checks first and the coroutine waits for
        /// it.
        /// </summary>
        void Act()
        {
            var target = GetComponent<Text>();

            if (LangDm.ins != null)
            {
                var txt = LangDm.ins.Lcl(langKey, target.text);
                if (LangDm.ins.lang == AlcLang.uz && target.font.name == "ARNORG")
                {
                    txt = txt.ToUpper(CultureInfo.CreateSpecificCulture("uz-Latn"));
                }
                target.text = txt;
            }
        }

        void Start()
        {
            if (LangDm.ins != null)
            {
                Act();
            }
            else if (LangDm.GetLang() == AlcLang.uz && !string.IsNullOrEmpty(defaultUzText))
            {
                var target = GetComponent<Text>();
                var txt = defaultUzText;
                if (target.font.name == "ARNORG")
                {
                    txt = defaultUzText.ToUpper(CultureInfo.CreateSpecificCulture("uz-Latn"));
                }
                target.text = txt;

            }
            else if (LangDm.GetLang() == AlcLang.tr && !string.IsNullOrEmpty(defaultTrText))
            {
                var target = GetComponent<Text>();
                target.text = defaultTrText;

            }
            else
            {
                // Reached only when LangDm.ins is missing and the current language has no
                // non-empty default. A default shown above is never replaced later by the Lcl
                // result.
                StartCoroutine(CheckAndTrigger());
            }
        }


        /// <summary>
        /// Checks once per frame and calls Act on the first frame where LangDm.ins is set.
        /// </summary>
        IEnumerator CheckAndTrigger()
        {
            while (LangDm.ins == null)
            {
                yield return null;
            }
            Act();
        }
    }
}
