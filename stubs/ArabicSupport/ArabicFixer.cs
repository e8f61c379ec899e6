// Stand-in for ArabicSupport.ArabicFixer (Arabic Support for Unity): shapes the basic Arabic letters into their
// presentation forms (isolated/final/initial/medial by joining type, lam-alef ligatures) and reverses each line for a
// left-to-right renderer, keeping runs of Latin letters and digits in reading order. Text without Arabic letters is
// returned unchanged.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Each basic letter with its number of presentation forms (1: non-joining, 2: right-joining, 4: dual-joining).
        // Their forms follow one another from U+FE80 in this order: isolated, final, initial, medial.
        static readonly (char letter, int forms)[] Letters =
        {
            ('\u0621', 1), ('\u0622', 2), ('\u0623', 2), ('\u0624', 2), ('\u0625', 2), ('\u0626', 4), ('\u0627', 2),
            ('\u0628', 4), ('\u0629', 2), ('\u062A', 4), ('\u062B', 4), ('\u062C', 4), ('\u062D', 4), ('\u062E', 4),
            ('\u062F', 2), ('\u0630', 2), ('\u0631', 2), ('\u0632', 2), ('\u0633', 4), ('\u0634', 4), ('\u0635', 4),
            ('\u0636', 4), ('\u0637', 4), ('\u0638', 4), ('\u0639', 4), ('\u063A', 4), ('\u0641', 4), ('\u0642', 4),
            ('\u0643', 4), ('\u0644', 4), ('\u0645', 4), ('\u0646', 4), ('\u0647', 4), ('\u0648', 2), ('\u0649', 2),
            ('\u064A', 4),
        };

        // Lam followed by one of these alefs becomes one ligature (isolated form; final form is one above).
        static readonly Dictionary<char, char> LamAlef = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' },
        };

        const char Lam = '\u0644', Tatweel = '\u0640', ZeroWidthJoiner = '\u200D';
        static readonly Dictionary<char, (char first, int forms)> Table = BuildTable();

        static Dictionary<char, (char, int)> BuildTable()
        {
            var table = new Dictionary<char, (char, int)>();
            int code = 0xFE80;
            foreach (var (letter, forms) in Letters)
            {
                table[letter] = ((char)code, forms);
                code += forms;
            }
            return table;
        }

        public static string Fix(string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            bool arabic = false;
            foreach (char c in str) if (Table.ContainsKey(c)) { arabic = true; break; }
            if (!arabic) return str;
            var lines = str.Split('\n');
            for (int k = 0; k < lines.Length; k++) lines[k] = Reverse(Shape(lines[k]));
            return string.Join("\n", lines);
        }

        static bool Transparent(char c)
        {
            var cat = CharUnicodeInfo.GetUnicodeCategory(c);
            return cat == UnicodeCategory.NonSpacingMark || cat == UnicodeCategory.EnclosingMark;
        }

        static int Forms(char c) => c == Tatweel || c == ZeroWidthJoiner ? 4 : Table.TryGetValue(c, out var entry) ? entry.forms : 0;

        // The nearest non-transparent character index from i in direction step, or -1.
        static int Neighbour(string s, int i, int step)
        {
            for (int j = i + step; j >= 0 && j < s.Length; j += step)
                if (!Transparent(s[j])) return j;
            return -1;
        }

        static string Shape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (!Table.TryGetValue(c, out var entry)) { sb.Append(c); continue; }
                int prev = Neighbour(s, i, -1);
                bool joinsPrev = entry.forms > 1 && prev >= 0 && Forms(s[prev]) == 4;
                int next = Neighbour(s, i, 1);
                if (c == Lam && next >= 0 && LamAlef.TryGetValue(s[next], out char ligature))
                {
                    sb.Append((char)(ligature + (joinsPrev ? 1 : 0)));
                    sb.Append(s, i + 1, next - i - 1);
                    i = next;
                    continue;
                }
                bool joinsNext = entry.forms == 4 && next >= 0 && Forms(s[next]) >= 2;
                int form = joinsPrev && joinsNext ? 3 : joinsNext ? 2 : joinsPrev ? 1 : 0;
                sb.Append((char)(entry.first + form));
            }
            return sb.ToString();
        }

        static bool StrongLtr(char c) => c < 0x0590 && char.IsLetterOrDigit(c);

        // Reverses a shaped line for left-to-right display: runs of Latin letters and digits (with the neutrals
        // between them) keep their order; everything else is reversed by cluster (a character with its marks), with
        // brackets mirrored.
        static string Reverse(string s)
        {
            var runs = new List<(string text, bool ltr)>();
            int i = 0;
            while (i < s.Length)
            {
                if (StrongLtr(s[i]))
                {
                    int end = i, j = i;
                    while (j < s.Length && !(Forms(s[j]) > 0 || IsPresentationForm(s[j])))
                    {
                        if (StrongLtr(s[j])) end = j;
                        j++;
                    }
                    while (end + 1 < s.Length && Transparent(s[end + 1])) end++;
                    runs.Add((s.Substring(i, end - i + 1), true));
                    i = end + 1;
                }
                else
                {
                    int j = i;
                    while (j < s.Length && !StrongLtr(s[j])) j++;
                    runs.Add((ReverseClusters(s.Substring(i, j - i)), false));
                    i = j;
                }
            }
            var sb = new StringBuilder(s.Length);
            for (int k = runs.Count - 1; k >= 0; k--) sb.Append(runs[k].text);
            return sb.ToString();
        }

        static bool IsPresentationForm(char c) => c >= '\uFE70' && c <= '\uFEFC';

        static string ReverseClusters(string s)
        {
            var clusters = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                int j = i + 1;
                while (j < s.Length && (Transparent(s[j]) || char.IsLowSurrogate(s[j]))) j++;
                clusters.Add(Mirror(s.Substring(i, j - i)));
                i = j;
            }
            clusters.Reverse();
            return string.Concat(clusters);
        }

        static string Mirror(string cluster)
        {
            switch (cluster)
            {
                case "(": return ")";
                case ")": return "(";
                case "[": return "]";
                case "]": return "[";
                case "{": return "}";
                case "}": return "{";
                case "<": return ">";
                case ">": return "<";
                default: return cluster;
            }
        }
    }
}
