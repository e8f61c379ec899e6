/*
 * Scrambles text by dealing its characters round-robin into four columns and joining them in
 * reverse column order, with RallarexPreInitializer.instance.pssDataLite as the separator. Decrypt
 * splits on that separator and re-interleaves the columns. Both methods read the separator at call
 * time, so a round trip needs the same separator and text that does not contain it. For "abcdef"
 * and separator S, Encrypt gives "d"S"c"S"bf"S"ae", which Decrypt turns back into "abcdef".
 * SHA-256 hashing is also provided.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Common.Utils
{
    public class FastCipher
    {

        private static int SEP_COUNT = 4;

        public static string Decrypt(string encryptedText)
        {

            var pssDataLite = RallarexPreInitializer.instance.pssDataLite;

            if (String.IsNullOrWhiteSpace(pssDataLite))
            { 
                Debug.LogError("SEP NULL ERROR");
            }

            // StringSplitOptions.None keeps empty segments, which stand for empty columns when the
            // text is shorter than four characters; fewer than four segments makes splited[i]
            // throw.
            var splited = encryptedText.Split(new string[] {pssDataLite}, StringSplitOptions.None);

            var columns = new StringBuilder[SEP_COUNT];

            int maxColumnLength = 0;
            // Segment i is column 3 - i, undoing the reverse order that Encrypt writes.
            for (int i = 0; i < SEP_COUNT; i++)
            {
                var val = splited[i];
                columns[(SEP_COUNT - i - 1)] = new StringBuilder(val);
                maxColumnLength = Math.Max(val.Length, maxColumnLength);
            }

            var resultBuilder = new StringBuilder();
            // Takes one character from each column per row and skips columns that are used up,
            // which restores the indices 0, 1, 2, 3, 4 and so on.
            for (int i = 0; i < maxColumnLength; i++)
            {
                for (int j = 0; j < SEP_COUNT; j++)
                {
                    StringBuilder column = columns[j];
                    if (i < column.Length)
                    {
                        resultBuilder.Append(column[i]);
                    }
                }
            }

            return resultBuilder.ToString();

        }


        public static string Encrypt(string plainText)
        {
            var columns = new StringBuilder[SEP_COUNT];
            var pssDataLite = RallarexPreInitializer.instance.pssDataLite;

            var length = plainText.Length;

            for (int i = 0; i < SEP_COUNT; i++)
            {
                columns[i] = new StringBuilder();

            }
            
            for (int i = 0; i < length; i++)
            {
                var c = plainText[i];
                int rem = i % SEP_COUNT;
                columns[rem].Append(c);
            }

            
            var sb = new StringBuilder();

            for (int i = SEP_COUNT-1; i >=0; i--)
            {
                sb.Append(columns[i]);
                if (i != 0)
                {
                    sb.Append(pssDataLite);   
                }
            }

            return sb.ToString();

        }



        public static string ComputeSha256Hash(string rawData)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  

                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Convert byte array to a string   
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "x2" keeps leading zeros, so the 32-byte hash always becomes 64 lowercase
                    // hex characters.
                    string hex = bytes[i].ToString("x2");
                    builder.Append(hex);
                }

                var result = builder.ToString();

                return result;
            }
        }
    }
}
