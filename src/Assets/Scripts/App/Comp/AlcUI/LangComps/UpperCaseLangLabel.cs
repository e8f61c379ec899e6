/*
 * A Text subclass whose setter upper-cases every assigned string with LangDm.cultureInfo, so that
 * culture's casing rules apply. Assigning null throws.
 */
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.LangComps
{
    /// <summary>
    /// using turkish char instead turkish upper case 
    /// </summary>
    public class UpperCaseLangLabel : Text
    {

        public override string text
        {
            get
            {
                return base.text;
            }

            set
            {
                base.text = value.ToUpper(LangDm.cultureInfo);

            }
        }
    }
}
