/*
 * Upper-cases strings with LangDm.cultureInfo before writing them to a Text. The text property
 * finds the label lazily on this GameObject when none was assigned, and logs the culture name on
 * each write. SetUpperText applies the same conversion to any Text.
 */
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.LangComps
{
    /// <summary>
    /// using turkish char instead turkish upper case 
    /// </summary>
    public class UpperCaseLangLabelComp : MonoBehaviour
    {

        public Text label;

        public string text
        {
            get
            {
                return GetLabel().text;
            }

            set
            {
                // Called only to fill label when it is unset, before the write on the next line.
                GetLabel();
                label.text = value.ToUpper(LangDm.cultureInfo);

                Debug.Log(" cultureName : " + LangDm.cultureInfo.Name);
            }
        }

        public static void SetUpperText(Text label, string value)
        {
            label.text = value.ToUpper(LangDm.cultureInfo);


        }

        private Text GetLabel()
        {
            if (!label)
            {
                label = this.GetComponent<Text>();
                return label;
            }
            else
            {
                return label;
            }
        }
    }
}
