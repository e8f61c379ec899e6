/*
 * Fills a settings object from the "prop" children of an XML node. Parse runs each value through
 * LangDm.ins.Rpl when LangDm.ins is set. It then writes the value into the same-named public
 * property of the runtime subclass via reflection. Props marked dynamic are stored as raw strings
 * in dic for the GetDic readers instead. Parse must run before GetDicString, which touches dic
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using UnityEngine;

namespace App.EvneMex
{
    public class GroupParamsBase
    {
        public Dictionary<string, string> dic;

        public GroupParamsBase()
        {
        }

        public virtual void Parse(System.Xml.XmlNode node)
        {
            // dic is replaced on every call, so a second Parse drops the dynamic values from the
            // first.
            this.dic = new Dictionary<string, string>();

            var target = this;
            // GetType returns the runtime type, so properties declared on subclasses such as
            // LmsBookParams are found by key.
            var type = target.GetType();

            var props = node.SelectNodes("prop");

            var count = props.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var prop = props[i];

                    var key = ((XmlNode) prop.Attributes["key"]).Value;
                    var dynamic = prop.Attributes["dynamic"].BoolValue(false);
                    var val = prop.InnerText;

                    if (LangDm.ins != null)
                    {
                        val = LangDm.ins.Rpl(val);
                    }

                    if (!dynamic)
                    {
                        
                        var prop2 = type.GetProperty(key);

                        // A key with no matching public property is logged and skipped; the
                        // remaining props are still read.
                        if (prop2 == null)
                        {
                            Debug.LogError(key+ " propertyinfo hatası");
                            continue;
                        }

                        if (prop2.PropertyType == typeof(string))
                        {
                            prop2.SetValue(target, val, null);
                        }
                        else if (prop2.PropertyType == typeof(int))
                        {
                            // Convert.ToInt32 throws on text that isn't a whole number, which
                            // aborts the rest of Parse.
                            prop2.SetValue(target, Convert.ToInt32(val), null);
                        }
                        else if (prop2.PropertyType == typeof(bool))
                        {
                            // Case-insensitive: "True" and "TRUE" both give true; any other text
                            // gives false.
                            var bval = val.ToLower() == "true";
                            prop2.SetValue(target, bval, null);
                        }
                        else if (prop2.PropertyType == typeof(float))
                        {
                            // Commas become dots before parsing with the invariant culture, so
                            // "1,5" and "1.5" both give 1.5.
                            prop2.SetValue(target, float.Parse(val.Replace(',', '.'),
                                                               NumberStyles.Any,
                                                               CultureInfo.InvariantCulture), null);
                        }
                        else if (prop2.PropertyType == typeof(long))
                        {
                            prop2.SetValue(target, long.Parse(val), null);
                        }
                        else
                        {
                            // Property types other than string, int, bool, float and long are
                            // logged and left unset.
                            Debug.LogError(key + " prop u type  sorunu");
                        }
                    }
                    else
                    {
                        // A later dynamic prop with the same key overwrites the earlier value.
                        dic[key] = val;
                    }
                }
            }
        }

        public string GetDicString(string key, string defaultVal = null)
        {
            if (this.dic.TryGetValue(key, out var val))
            {
                return val;
            }

            return defaultVal;
        }

        /// <summary>
        /// A one-argument call binds to this overload rather than the one with a default, so it
        /// throws KeyNotFoundException when the key is absent. The match is case-sensitive: only
        /// "true" gives true.
        /// </summary>
        public bool GetDicBool(string key)
        {
            return this.dic[key] == "true";
        }

        public bool GetDicBool(string key, bool defaultVal = false)
        {
            if (this.dic != null && this.dic.TryGetValue(key, out var val))
            {
                return val == "true";
            }

            return defaultVal;
        }

        public bool? GetDicNullableBool(string key, bool? defaultVal = null)
        {
            if (this.dic != null && this.dic.TryGetValue(key, out var val))
            {
                if (val == "true") return true;
                if (val == "false") return false;
                // Any other text, including "True", falls through to defaultVal.
                if (val == "null") return null;
            }


            return defaultVal;
        }

        public int GetDicInt(string key, int defaultVal = 0)
        {
            if (this.dic != null && this.dic.TryGetValue(key, out var val))
            {
                // int.Parse throws on a present but non-numeric value; only a missing key or a
                // null dic gives defaultVal.
                return int.Parse(val);
            }


            return defaultVal;
        }

        public float GetDicFloat(string key, float defaultVal = 0f)
        {
            if (this.dic != null && this.dic.TryGetValue(key, out var val))
            {
                // Same comma rule as Parse: "2,5" gives 2.5.
                return float.Parse(val.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            return defaultVal;
        }
    }
}
