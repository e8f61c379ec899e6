// Stand-in for UnityEngine.UI.Text (Unity UI): holds its text and font settings; the preferred size is a plain
// estimate from the text length, the font size and (when wrapping) the rect width.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_BestFit;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public Font font { get => m_Font; set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetAllDirty(); } }
        public FontStyle fontStyle { get => m_FontStyle; set { m_FontStyle = value; SetAllDirty(); } }
        public TextAnchor alignment { get => m_Alignment; set { m_Alignment = value; SetVerticesDirty(); } }
        public float lineSpacing { get => m_LineSpacing; set { m_LineSpacing = value; SetAllDirty(); } }
        public bool supportRichText { get => m_RichText; set { m_RichText = value; SetAllDirty(); } }
        public bool resizeTextForBestFit { get => m_BestFit; set { m_BestFit = value; SetAllDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set { m_HorizontalOverflow = value; SetAllDirty(); } }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set { m_VerticalOverflow = value; SetAllDirty(); } }

        public virtual float preferredWidth => TextMetrics.PreferredWidth(m_RichText ? TextMetrics.StripRichText(m_Text) : m_Text, m_FontSize);

        public virtual float preferredHeight
        {
            get
            {
                bool wrap = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null;
                var shown = m_RichText ? TextMetrics.StripRichText(m_Text) : m_Text;
                return TextMetrics.PreferredHeight(shown, m_FontSize, m_LineSpacing, wrap ? rectTransform.rect.width : 0f);
            }
        }
    }
}

namespace UnityEngine.UI
{
    // The plain text-size estimate shared by Text and the TextMeshPro stand-ins: every glyph advances a fixed share
    // of the font size, a line is the font size times the line spacing, and lines wrap at word breaks.
    static class TextMetrics
    {
        const float GlyphWidth = 0.55f;
        static readonly Regex RichTag = new Regex("<[^<>]+>");

        public static string StripRichText(string text) => RichTag.Replace(text ?? "", "");

        static string[] Lines(string text) => (text ?? "").Replace("\r", "").Split('\n');

        public static float PreferredWidth(string text, float fontSize)
        {
            int longest = 0;
            foreach (var line in Lines(text)) longest = Math.Max(longest, line.Length);
            return longest * fontSize * GlyphWidth;
        }

        // wrapWidth 0 means no wrapping.
        public static float PreferredHeight(string text, float fontSize, float lineSpacing, float wrapWidth)
        {
            if (string.IsNullOrEmpty(text)) return 0f;
            float charWidth = fontSize * GlyphWidth;
            int perLine = wrapWidth > 0f && charWidth > 0f ? Math.Max(1, (int)(wrapWidth / charWidth)) : int.MaxValue;
            int count = 0;
            foreach (var line in Lines(text)) count += WrappedLineCount(line, perLine);
            return count * fontSize * lineSpacing;
        }

        // Greedy word wrap: how many lines a line of text takes with at most perLine characters each.
        static int WrappedLineCount(string line, int perLine)
        {
            if (line.Length <= perLine) return 1;
            int lines = 1, used = 0;
            foreach (var word in line.Split(' '))
            {
                int len = word.Length;
                int needed = used == 0 ? len : used + 1 + len;
                if (needed <= perLine) { used = needed; continue; }
                if (used > 0) lines++;
                while (len > perLine) { len -= perLine; lines++; }
                used = len;
            }
            return lines;
        }
    }
}
