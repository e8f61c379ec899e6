// Stand-in for TextMeshPro (TMPro package): TMP_Text, TextMeshProUGUI, TextMeshPro and TMP_FontAsset hold their text
// and settings; the preferred size is the same plain estimate the UI Text stand-in uses.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum HorizontalAlignmentOptions { Left = 1, Center = 2, Right = 4, Justified = 8, Flush = 16, Geometry = 32 }

    public enum VerticalAlignmentOptions { Top = 256, Middle = 512, Bottom = 1024, Baseline = 2048, Geometry = 4096, Capline = 8192 }

    // Each value is a horizontal option combined with a vertical one.
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535
    }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected bool m_isRightToLeft;
        [SerializeField] protected bool m_isRichText = true;

        public virtual string text
        {
            get => m_text;
            set
            {
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public void SetText(string sourceText) => text = sourceText;
        public void ForceMeshUpdate() => BuildMesh();

        public TMP_FontAsset font { get => m_fontAsset; set { if (m_fontAsset == value) return; m_fontAsset = value; SetAllDirty(); } }
        public float fontSize { get => m_fontSize; set { m_fontSize = value; SetAllDirty(); } }
        public bool enableAutoSizing { get => m_enableAutoSizing; set { m_enableAutoSizing = value; SetAllDirty(); } }
        public bool isRightToLeftText { get => m_isRightToLeft; set { m_isRightToLeft = value; SetAllDirty(); } }
        public bool richText { get => m_isRichText; set { m_isRichText = value; SetAllDirty(); } }

        public TextAlignmentOptions alignment { get => m_textAlignment; set { m_textAlignment = value; SetVerticesDirty(); } }
        public HorizontalAlignmentOptions horizontalAlignment
        {
            get => (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF);
            set => alignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF00) | (int)value);
        }
        public VerticalAlignmentOptions verticalAlignment
        {
            get => (VerticalAlignmentOptions)((int)m_textAlignment & 0xFF00);
            set => alignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF) | (int)value);
        }

        string Shown => m_isRichText ? TextMetrics.StripRichText(m_text) : m_text;
        public virtual float preferredWidth => TextMetrics.PreferredWidth(Shown, m_fontSize);
        public virtual float preferredHeight =>
            TextMetrics.PreferredHeight(Shown, m_fontSize, 1f, rectTransform != null ? rectTransform.rect.width : 0f);
    }

    public class TextMeshProUGUI : TMP_Text { }

    // World-space text; it has a RectTransform as in the package.
    public class TextMeshPro : TMP_Text { }
}
