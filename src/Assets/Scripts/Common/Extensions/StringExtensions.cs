/*
 * String helpers: culture-aware upper-casing, parsing a bool and an int, and capitalizing the
 * first character.
 */
using System.Linq;
using App.Dm;

namespace Assets.Scripts.Common.Extensions
{
    public static class StringExtensions
    {
        public static string RallarexToUpper(this string source)
        {
            // Uses the app language's culture, so letters whose case mapping differs by culture
            // follow that language.
            return source.ToUpper(LangDm.cultureInfo);
        }

        public static bool ToBool(this string source)
        {
            // Only "true" and "True" give true; any other text, including "TRUE" or null, gives
            // false.
            if (source=="true" || source=="True")
            {
                return true;
            }
            return false;
        }
        public static int ToInt(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return 0;
            }
            var result = 0;
            for (var i = 0; i < source.Length; i++)
            {
                var c = source[i];
                // c - 48 is the digit value, since '0' has code 48; for example, "123" goes
                // 0→1→12→123. Each character is taken as a decimal digit.
                result = 10 * result + (c - 48);
            }
            return result;
        }
        
        public static string FirstCharToUpper(this string input)
        {
            switch (input)
            {
                case null: return input;
                case "": return "";
                default:
                    var first = input.First();
                    // Null and empty input are returned unchanged; otherwise the first character
                    // is upper-cased with the current culture and the rest is kept.
                    return string.Concat(first.ToString().ToUpper(), input.Substring(1));
            }
        }


    }
}
