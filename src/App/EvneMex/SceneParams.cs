/*
 * Holds a scene's key-value settings read from "prop" elements and a file list built by
 * SceneResParamsHelper, with typed readers on top. Each reader goes through GetValue, which
 * returns null for a missing key. It then either returns a default or parses the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using App.Dm;
using Assets.Scripts.App.EvneMex;
using App.EvneMex.Helpers;
using Assets.Scripts.Common.Extensions;

namespace App.EvneMex
{
    public class SceneParams
    {
        public Dictionary<string, string> sceneParams { get; private set; }

        public Dictionary<string, BundleFileNamePair> fileList;

        /// <summary>
        /// Leaves fileList null, which GetBundleFileNamePair allows for.
        /// </summary>
        public SceneParams()
        {
            this.sceneParams = new Dictionary<string, string>();
        }


        public SceneParams(System.Xml.XmlNode paramsNode)
        {
            this.sceneParams = new Dictionary<string, string>();

            var props = paramsNode.SelectNodes("prop");

            var count = props.Count;

            for (int i = 0; i < count; i++)
            {
                var prop = props[i];

                var key = ((XmlNode) prop.Attributes["key"]).Value;

                // Values are trimmed and passed through LangDm.ins.Rpl; a repeated key keeps the
                // last value.
                var val = prop.InnerText.Trim();

                val = LangDm.ins.Rpl(val);

                this.sceneParams[key] = val;
            }

            this.fileList = SceneResParamsHelper.CreateFileNamePair(paramsNode);
        }

        public string GetValue(string key)
        {
            var val = this.sceneParams;

            if (val.TryGetValue(key, out var res))
            {
                return res;
            }

            return null;
        }

        public string GetStringValue(string key)
        {
            return GetValue(key);
        }

        /// <summary>
        /// Null for a missing or empty value. Splits on commas without trimming: "a, b" gives ["a",
        /// " b"].
        /// </summary>
        public string[] GetStringArray(string key)
        {
            var val = GetValue(key);

            if (string.IsNullOrEmpty(val))
            {
                return null;
            }
            else
            {
                return val.Split(',');
            }
        }

        public bool GetBoolValue(string key, bool defaultVal = false)
        {
            var val = GetValue(key);

            if (val == null)
            {
                return defaultVal;
            }

            // Case-insensitive match on "true"; any other present text gives false, not
            // defaultVal.
            return val.ToLower() == "true";
        }

        public float GetFloatValue(string key, float defaultVal = 0f)
        {
            var val = GetValue(key);

            // Parses with the invariant culture and no comma replacement; a missing or unparsable
            // value gives defaultVal.
            if (float.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out var floatVal))
            {
                return floatVal;
            }

            return defaultVal;
        }

        public int GetIntValue(string key, int defaultVal = 0)
        {
            var val = GetValue(key);

            // Uses the current culture; missing or non-numeric values give defaultVal.
            if (int.TryParse(val, out var intVal))
            {
                return intVal;
            }

            return defaultVal;
        }

        public long GetLongValue(string key)
        {
            var val = GetValue(key);

            if (string.IsNullOrEmpty(val))
            {
                return 0;
            }
            
            // All dots are removed first, so "1.234.567" gives 1234567 and "2.5" gives 25; missing
            // or unparsable text gives 0.
            val = val.Replace(".", "");

            if (long.TryParse(val, out var longVal))
            {
                return longVal;
            }

            return 0;
        }

        /// <summary>
        /// Null when fileList was never built or the key is absent.
        /// </summary>
        public BundleFileNamePair? GetBundleFileNamePair(string key)
        {
            if (this.fileList != null)
            {
                if (this.fileList.TryGetValue(key, out var val))
                {
                    return val;
                }
            }
            

            return null;
        }



    }
}
