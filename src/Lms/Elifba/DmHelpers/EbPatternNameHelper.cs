/*
 * Splits a numbered name pattern into prefix, start number and postfix, then rebuilds names for
 * later indexes with the same zero padding. The constructor parses once; GetName only reads the
 * parsed fields and returns null when the pattern was null or empty. Example: "img_007" gives
 * prefix "img_", startIndex 7 and a pad width of 2, so GetName(5) returns "img_012".
 */
using System.Linq;
using UnityEngine;

namespace Lms.Elifba.DmHelpers
{
    public class EbPatternNameHelper
    {
        public string prefix, postfix;
        public int startIndex;
        public string pattern;
        public bool hasPattern;


        /// <summary>
        /// Ends as 10 to the power of the zeros read before the first non-zero digit; GetName uses
        /// its digit count minus one as the pad width.
        /// </summary>
        public int decimalOffset = 1;

        public EbPatternNameHelper(string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                hasPattern = false;
            }
            else
            {
                hasPattern = true;
                this.pattern = pattern;

                var totalPattern = pattern;
                prefix = "";
                postfix = "";
                startIndex = 0;
                // With two or more underscores only the last two underscore-separated parts are
                // parsed, and the rest goes into prefix unread, so earlier digits are not taken as
                // the number. Example: "a_1_b_05" ends with prefix "a_1_b_" and startIndex 5.
                if (totalPattern.ToCharArray().Where((x => x == '_')).Count() > 1)
                {
                    string[] seperators = totalPattern.Split('_');
                    // ismin ortasındaki _ kurguesinden dolayı 
                    totalPattern = seperators[seperators.Length - 2] + "_" + seperators[seperators.Length - 1];
                    prefix = pattern.Replace(totalPattern, "");
                }

                string startIndexHolder = "";
                var isNumber = false;
                // number parser                
                var hasDecimalOffset = false;
                for (var i = 0; i < totalPattern.Length; i++)
                {
                    var c = totalPattern[i];
                    if (char.IsDigit(c))
                    {
                        startIndexHolder = startIndexHolder + c;
                        var intHolder = int.Parse(startIndexHolder);
                        if (intHolder == 0 && hasDecimalOffset != true)
                        {
                            decimalOffset = decimalOffset * 10;
                        }

                        if (intHolder != 0)
                        {
                            hasDecimalOffset = true;
                        }

                        isNumber = true;
                    }
                    else
                    {
                        if (!isNumber)
                        {
                            prefix = prefix + c;
                        }
                        else
                        {
                            postfix = postfix + c;
                        }
                    }
                }

                // int.Parse throws when the parsed part of the pattern holds no digits.
                startIndex = int.Parse(startIndexHolder);
                // A lone "0" is not padding: "x_0" gives decimalOffset 0, so GetName(12) returns
                // "x_12".
                if (startIndex == 0 && decimalOffset == 10)
                {
                    decimalOffset = 0;
                }
            }
        }

        public string GetName(int index)
        {
            if (!hasPattern)
            {
                return null;
            }

            var resultIndex = startIndex + index;
            var numberIndex = resultIndex.ToString();

            if (decimalOffset > 1)
            {
                var totalLength = decimalOffset.ToString().Length - 1;
                var currLength = startIndex.ToString().Length;

                // offset is how many digits the number has grown past startIndex, and that many
                // fewer zeros are added, so "007" plus 5 gets one pad zero and becomes "012".
                var offset = numberIndex.Length - currLength;
                var diff = totalLength - offset;
                if (diff > 0)
                {
                    for (var i = 0; i < diff; i++)
                    {
                        numberIndex = "0" + numberIndex;
                    }
                }
            }

            var result = prefix + numberIndex + postfix;
            return result;
        }
    }
}
