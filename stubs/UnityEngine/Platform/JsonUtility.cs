// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's serializer rules over a small JSON reader/writer.
// Fields only (public, or non-public with [SerializeField]; not static, readonly or [NonSerialized]), of types:
// primitives, string, enums (as numbers), arrays and List<T>, [Serializable] classes/structs, Unity value types and
// UnityEngine.Object references (written as {"instanceID":n}, not read back). A missing field keeps its value;
// a null string is written as "", a null list/array as [], a null nested class as an object of its defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var type = obj.GetType();
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || IsList(type)) return "{}";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            // ScriptableObject types are created and filled here; Unity's FromJson rejects every
            // UnityEngine.Object type, ScriptableObject included, and leaves them to
            // FromJsonOverwrite.
            var target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : New(type);
            return Fill(target, RootObject(json));
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            Fill(objectToOverwrite, RootObject(json));
        }

        static Dictionary<string, object> RootObject(string json)
        {
            object root;
            try { root = new JsonReader(json).ReadDocument(); }
            catch (FormatException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (!(root is Dictionary<string, object> dict)) throw new ArgumentException("JSON must represent an object type.");
            return dict;
        }

        // Fields that Unity serializes, base class fields first; the engine's own base classes contribute none.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsEngineObjectBase(t); t = t.BaseType) chain.Insert(0, t);
                var result = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                        bool marked = f.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField");
                        if ((f.IsPublic || marked) && Serializable(f.FieldType, true)) result.Add(f);
                    }
                return fieldCache[type] = result.ToArray();
            }
        }

        static bool IsEngineObjectBase(Type t) =>
            typeof(Object).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsEngineValue(Type t) => t.IsValueType && t.Namespace == "UnityEngine";

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t) || IsEngineValue(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) return allowCollection && Serializable(ElementType(t), false);
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        // Unity value types without public fields are written through these properties.
        static readonly Dictionary<string, string[]> valueProperties = new Dictionary<string, string[]>
        {
            ["Rect"] = new[] { "x", "y", "width", "height" },
            ["RectInt"] = new[] { "x", "y", "width", "height" },
            ["Bounds"] = new[] { "center", "extents" },
            ["Vector2Int"] = new[] { "x", "y" },
            ["Vector3Int"] = new[] { "x", "y", "z" },
        };

        static IEnumerable<(string name, Type type, Func<object, object> get, Action<object, object> set)> Members(Type type)
        {
            if (IsEngineValue(type) && valueProperties.TryGetValue(type.Name, out var names) && type.GetProperty(names[0]) != null)
            {
                foreach (var n in names)
                {
                    var p = type.GetProperty(n);
                    yield return (n, p.PropertyType, o => p.GetValue(o), (o, v) => p.SetValue(o, v));
                }
                yield break;
            }
            var fields = IsEngineValue(type)
                ? type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                : Fields(type);
            foreach (var f in fields)
            {
                var field = f;
                yield return (field.Name, field.FieldType, o => field.GetValue(o), (o, v) => field.SetValue(o, v));
            }
        }

        // Writing

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            var type = obj.GetType();
            sb.Append('{');
            bool first = true;
            foreach (var m in Members(type))
            {
                if (depth >= MaxDepth && !m.type.IsPrimitive && m.type != typeof(string) && !m.type.IsEnum) continue;
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, m.name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, m.get(obj), m.type, pretty, depth + 1);
            }
            if (!first) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            if (type == typeof(string)) { WriteString(sb, (string)value ?? ""); return; }
            if (type == typeof(bool)) { sb.Append((bool)value ? "true" : "false"); return; }
            if (type == typeof(float)) { WriteNumber(sb, ((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(double)) { WriteNumber(sb, ((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(char)) { sb.Append((int)(char)value); return; }
            if (type.IsEnum) { sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                sb.Append("{\"instanceID\":").Append(o != null ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            if (type.IsArray || IsList(type))
            {
                var items = value as IList;
                var elementType = ElementType(type);
                sb.Append('[');
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        NewLine(sb, pretty, depth + 1);
                        WriteValue(sb, items[i], elementType, pretty, depth + 1);
                    }
                    NewLine(sb, pretty, depth);
                }
                sb.Append(']');
                return;
            }
            WriteObject(sb, value ?? New(type), pretty, depth);
        }

        static void WriteNumber(StringBuilder sb, string text)
        {
            if (text == "NaN" || text.Contains("Infinity")) text = "0";
            sb.Append(text);
        }

        static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty) sb.Append('\n').Append(' ', depth * 4);
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // Reading

        static object Fill(object target, Dictionary<string, object> json)
        {
            foreach (var m in Members(target.GetType()).ToList())
            {
                if (!json.TryGetValue(m.name, out var raw)) continue;
                var current = m.get(target);
                if (TryConvert(raw, m.type, current, out var value)) m.set(target, value);
            }
            return target;
        }

        static bool TryConvert(object raw, Type type, object current, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                if (raw is string s) { value = s; return true; }
                if (raw is JsonNumber n) { value = n.text; return true; }
                return false;
            }
            if (type == typeof(bool))
            {
                if (raw is bool b) { value = b; return true; }
                if (raw is JsonNumber n) { value = n.text != "0"; return true; }
                return false;
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                if (!(raw is JsonNumber n)) return false;
                var target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object number;
                if (target == typeof(float)) number = (float)n.AsDouble;
                else if (target == typeof(double)) number = n.AsDouble;
                else if (target == typeof(char)) number = (char)(long)n.AsDouble;
                else if (long.TryParse(n.text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) number = Convert.ChangeType(target == typeof(ulong) ? (object)(ulong)l : l, target, CultureInfo.InvariantCulture);
                else if (target == typeof(ulong) && ulong.TryParse(n.text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ul)) number = ul;
                else number = Convert.ChangeType(Math.Truncate(n.AsDouble), target, CultureInfo.InvariantCulture);
                value = type.IsEnum ? Enum.ToObject(type, number) : number;
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type)) return false;
            if (type.IsArray || IsList(type))
            {
                if (!(raw is List<object> items)) return false;
                var elementType = ElementType(type);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items)
                    list.Add(TryConvert(item, elementType, null, out var v) ? v : Default(elementType));
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, list.Count);
                    list.CopyTo(array, 0);
                    value = array;
                }
                else value = list;
                return true;
            }
            if (!(raw is Dictionary<string, object> dict)) return false;
            value = Fill(current ?? New(type), dict);
            return true;
        }

        static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);

        static object Default(Type t) => t == typeof(string) ? "" : t.IsValueType ? Activator.CreateInstance(t) : t.IsArray || IsList(t) || typeof(Object).IsAssignableFrom(t) ? null : New(t);

        internal sealed class JsonNumber
        {
            public readonly string text;
            public JsonNumber(string text) { this.text = text; }
            public double AsDouble => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // A small JSON reader: objects become Dictionary<string, object>, arrays List<object>, numbers JsonNumber.
        internal sealed class JsonReader
        {
            readonly string s;
            int pos;

            public JsonReader(string text) { s = text; }

            public object ReadDocument()
            {
                var value = ReadValue();
                SkipSpace();
                if (pos < s.Length) throw Error("unexpected text after the value");
                return value;
            }

            FormatException Error(string what) => new FormatException(what + " at position " + pos);

            void SkipSpace()
            {
                while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF')) pos++;
            }

            object ReadValue()
            {
                SkipSpace();
                if (pos >= s.Length) throw Error("unexpected end");
                char c = s[pos];
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return ReadString();
                    case 't': Expect("true"); return true;
                    case 'f': Expect("false"); return false;
                    case 'n': Expect("null"); return null;
                }
                if (c == '-' || char.IsDigit(c)) return ReadNumber();
                throw Error("unexpected character '" + c + "'");
            }

            void Expect(string word)
            {
                if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) throw Error("expected " + word);
                pos += word.Length;
            }

            Dictionary<string, object> ReadObject()
            {
                var result = new Dictionary<string, object>();
                pos++;
                SkipSpace();
                if (pos < s.Length && s[pos] == '}') { pos++; return result; }
                while (true)
                {
                    SkipSpace();
                    if (pos >= s.Length || s[pos] != '"') throw Error("expected a property name");
                    var key = ReadString();
                    SkipSpace();
                    if (pos >= s.Length || s[pos] != ':') throw Error("expected ':'");
                    pos++;
                    result[key] = ReadValue();
                    SkipSpace();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == '}') { pos++; return result; }
                    throw Error("expected ',' or '}'");
                }
            }

            List<object> ReadArray()
            {
                var result = new List<object>();
                pos++;
                SkipSpace();
                if (pos < s.Length && s[pos] == ']') { pos++; return result; }
                while (true)
                {
                    result.Add(ReadValue());
                    SkipSpace();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == ']') { pos++; return result; }
                    throw Error("expected ',' or ']'");
                }
            }

            string ReadString()
            {
                var sb = new StringBuilder();
                pos++;
                while (true)
                {
                    if (pos >= s.Length) throw Error("unterminated string");
                    char c = s[pos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (pos >= s.Length) throw Error("unterminated string");
                    char e = s[pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (pos + 4 > s.Length) throw Error("bad \\u escape");
                            sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            pos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
            }

            JsonNumber ReadNumber()
            {
                int start = pos;
                if (s[pos] == '-') pos++;
                while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.' || s[pos] == 'e' || s[pos] == 'E' || s[pos] == '+' || s[pos] == '-')) pos++;
                var text = s.Substring(start, pos - start);
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) throw Error("bad number '" + text + "'");
                return new JsonNumber(text);
            }
        }
    }
}
