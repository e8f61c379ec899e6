/*
 * Makes random strings of letters and digits with Unity's generator.
 */
using System.Text;

namespace Assets.Scripts.Common.Utils
{
    public static class StringUtils
    {
        private const string Chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static string MakeRandomString(int length)
        {
            // A negative length throws here because a capacity cannot be negative; a length of 0
            // skips the loop.
            var sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                sb.Append(Chars[UnityEngine.Random.Range(0, Chars.Length)]);
            return sb.ToString();
        }
    }
}
