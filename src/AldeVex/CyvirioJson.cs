/*
 * Wraps JSONObject with static helpers that parse text and read fields as strings, unsigned 64-bit
 * numbers or array elements. CyvirioMediaInfo is a plain serializable record of one media item
 * that prints itself as labeled lines.
 */
using System;
using System.Numerics;

namespace AldeVex {
    public class CyvirioJson {

        public static JSONObject ParseObject(string jsonContent) {
            JSONObject jsonObj = new JSONObject(jsonContent);
            return jsonObj;
        }

        /// <summary>
        /// Builds the JSONObject exactly as ParseObject does.
        /// </summary>
        public static JSONObject ParseArray(string jsonContent) {
            JSONObject jsonObj = new JSONObject(jsonContent);
            return jsonObj;
        }

        public static bool ContainsKey(JSONObject obj, string keyName) {
            return obj.HasField(keyName);
        }

        /// <summary>
        /// Nested objects and arrays come back as their serialized JSON text; any other value type
        /// returns its str field.
        /// </summary>
        public static string GetValueAsString(JSONObject obj, String keyName) {
            JSONObject target = obj.GetField(keyName);
            if (target.type == JSONObject.Type.OBJECT || target.type == JSONObject.Type.ARRAY) {
                return target.ToString();
            } else {
                return target.str;
            }
        }

        /// <summary>
        /// Numbers are cast from n; anything else goes through UInt64.Parse, which throws
        /// FormatException on non-numeric text and OverflowException on negative or too-large
        /// values.
        /// </summary>
        public static UInt64 GetValueAsUint64(JSONObject obj, String keyName) {
            JSONObject target = obj.GetField(keyName);
            if (target.type == JSONObject.Type.NUMBER) {
                return (UInt64)target.n;
            } else {
                return UInt64.Parse(target.str);
            }
        }

        /// <summary>
        /// Counts through obj.list until the count reaches n, so n = 2 returns the third element. A
        /// non-array, a negative n or an n at or past the end returns null.
        /// </summary>
        public static JSONObject GetArrayElement(JSONObject obj, int n) {

            int index = 0;

            if (obj.type == JSONObject.Type.ARRAY) {
                foreach (JSONObject el in obj.list) {
                    if (index == n)
                        return el;
                    index++;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class CyvirioMediaInfo {

        public string title = "";
        public string author = "";
        public uint mediaId = 0;
        public uint price = 0;
        public bool purchased = false;

        /// <summary>
        /// Puts five labeled fields on separate lines, with no newline after the last.
        /// </summary>
        public override string ToString() {

            return "MediaId: " + this.mediaId + System.Environment.NewLine +
            "Title: " + this.title + System.Environment.NewLine +
            "Author: " + this.author + System.Environment.NewLine +
            "Price: " + this.price + System.Environment.NewLine +
            "Purchased: " + this.purchased;
        }

    }
}
