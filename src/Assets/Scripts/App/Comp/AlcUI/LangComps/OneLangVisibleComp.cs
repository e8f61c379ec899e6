/*
 * In Awake, deactivates its own GameObject unless the current language equals showLang, so only
 * the matching language's object stays visible.
 */
using App.Dm;
using UnityEngine;


namespace Assets.Scripts.App.Comp.AlcUI.LangComps
{
    public class OneLangVisibleComp : MonoBehaviour
    {
        public AlcLang showLang;


        void Awake()
        {
            var currLang = LangDm.GetLang();
            if (currLang != showLang)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

}
