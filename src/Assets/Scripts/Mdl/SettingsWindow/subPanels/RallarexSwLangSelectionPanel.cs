using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels
{
    /// <summary>
    /// One button per language the build supports, cloned from the template under btnHolder; a press
    /// switches the app to that language, which restarts it.
    /// </summary>
    public class RallarexSwLangSelectionPanel : MonoBehaviour, IRallarexSWSubPanelComp
    {
        public Button langBtnPrefab;
        public RectTransform btnHolder;

        public void InitComp()
        {
            langBtnPrefab.gameObject.SetActive(false);
            foreach (var lang in LangDm.definedLangs)
            {
                var btn = Instantiate(langBtnPrefab, btnHolder);
                btn.gameObject.SetActive(true);
                btn.GetComponentInChildren<Text>().text = LangDm.ins.Lcl("lang_" + lang, lang.ToString());
                btn.onClick.AddListener(() => LangDm.ins.SetNewLang(lang));
            }
        }
    }
}
