/*
 * Fills a settings list row with an upper-cased label and an optional icon text.
 */
using Assets.Scripts.Common.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class AlcSWListItem : MonoBehaviour
    {
        public Text label;
        public Text iconLabel;

        public void SetLabel(string text)
        {
            label.text = text.RallarexToUpper();
        }

        public void SetIcon(string iconText)
        {
            // A null, empty or whitespace icon text hides the icon label and leaves its text
            // unchanged.
            if (string.IsNullOrWhiteSpace(iconText))
            {
                iconLabel.gameObject.SetActive(false);
                return;

            }
            iconLabel.text = iconText;
        }
    }
}
