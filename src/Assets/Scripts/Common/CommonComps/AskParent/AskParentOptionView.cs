/*
 * Sets up one numbered answer button. InitView writes the number to the label and stores it with
 * the slot index. It colors the front image from a six-entry hex palette chosen by index, and the
 * back image with a darker shade of that color. The index must be 0 to 5.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonComps.AskParent
{
    public class AskParentOptionView : MonoBehaviour
    {
        public Image frontBg;
        public Image backBg;
        public Button buttonRef;
        public TextMeshProUGUI label;

        public int index;

        public int txtNumber;

        public void InitView(int textNumber, int index)
        {
            label.text = "" + textNumber;
            this.index = index;
            txtNumber = textNumber;

            var a = new[] {"097BAB", "09B0B5", "109E7B", "885AC9", "C93473", "09AB26"};

            var col = a[index];
            var uintcol = System.UInt32.Parse(col, System.Globalization.NumberStyles.AllowHexSpecifier);

            // 20 tonu koyu renk lazım 
            var dColor = uint.Parse("040404",
                System.Globalization.NumberStyles.AllowHexSpecifier);
            // Subtracting 040404 lowers each channel by 4 without a borrow, because every palette
            // byte is at least 04; for example 097BAB becomes 0577A7.
            var res = (uintcol - dColor);
            var resString = res.ToString("X6");
            // back renk için 20 ton koyu versiyonu lazım
            ColorUtility.TryParseHtmlString("#" + col, out var resColor);
            ColorUtility.TryParseHtmlString("#" + resString, out var resColorDark);

            backBg.color = resColorDark;

            frontBg.color = resColor;
        }
        // Start is called before the first frame update
        void Start()
        {
        }
    }
}
