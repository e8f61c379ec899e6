/*
 * Localizes a TextMeshProUGUI label in the same way as the Text version: Lcl lookup by langKey
 * when LangDm.ins exists, otherwise a uz or tr default, otherwise a coroutine that waits for
 * LangDm.ins. For uz, a font named ARNORG gets uz-Latn upper-casing.
 */
using App.Dm;
using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;


namespace Assets.Scripts.App.Comp.AlcUI.LangComps
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class StaticProUILangLabel : MonoBehaviour
    {

        public string langKey;
        public string defaultUzText;
        public string defaultTrText;
        void Act()
        {
            var target = GetComponent<TextMeshProUGUI>();
    
            if (LangDm.ins != null)
            {
                // The label's current text is passed along with langKey, so whatever the label
                // showed before is handed to Lcl.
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
            else if (LangDm.GetLang() == AlcLang.uz && defaultUzText!=null)
            {
                // Unlike the Text version, defaults here are tested only for null. An empty
                // default string still replaces the label text instead of falling through to the
                // coroutine.
                var target = GetComponent<TextMeshProUGUI>();
                var txt = defaultUzText;
                if (target.font.name == "ARNORG")
                {
                    txt = defaultUzText.ToUpper(CultureInfo.CreateSpecificCulture("uz-Latn"));
                }
                target.text = txt;

            }
            else if (LangDm.GetLang() == AlcLang.tr && defaultTrText != null)
            {
                var target = GetComponent<TextMeshProUGUI>();
                target.text = defaultTrText;

            }
            else
            {
                StartCoroutine(CheckAndTrigger());
            }
        }


        /// <summary>
        /// Polls each frame until LangDm.ins is set, then runs Act once.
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
