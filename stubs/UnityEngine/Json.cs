// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// JsonUtility over the fields Unity serializes (public or [SerializeField]); objects are made without
// running their constructors when they have no parameterless one, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        /// <summary>
        /// The prettyPrint argument is ignored, so output is always compact; Unity indents the JSON
        /// when it is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            int i = 0;
            // This parser skips over most malformed input instead of rejecting it, while Unity's
            // FromJson throws an ArgumentException on a parse error.
            var tree = Parse(json, ref i);
            var obj = New(type);
            Fill(obj, tree as Dictionary<string, object>);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            int i = 0;
            Fill(objectToOverwrite, Parse(json, ref i) as Dictionary<string, object>);
        }

        static object New(Type t)
        {
            if (t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
            return FormatterServices.GetUninitializedObject(t);
        }

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Runtime.SerializedFields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
            }
            sb.Append('}');
        }
        static void WriteValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (v == null)
            {
                if (t == typeof(string)) sb.Append("\"\"");
                else if (t.IsArray || typeof(IList).IsAssignableFrom(t)) sb.Append("[]");
                else if (typeof(Object).IsAssignableFrom(t)) sb.Append("{\"instanceID\":0}");
                else if (depth < 10) WriteObject(sb, New(t), depth);
                else sb.Append("{}");
                return;
            }
            if (v is string) WriteString(sb, (string)v);
            else if (v is bool) sb.Append((bool)v ? "true" : "false");
            else if (v is Enum) sb.Append(System.Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
            else if (v is float) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (v is double) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (v.GetType().IsPrimitive) sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (v is Object) sb.Append("{\"instanceID\":").Append(((Object)v).GetInstanceID()).Append('}');
            else if (v is IList)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                foreach (var e in (IList)v) { if (!first) sb.Append(','); first = false; WriteValue(sb, e, et, depth + 1); }
                sb.Append(']');
            }
            else if (depth < 10) WriteObject(sb, v, depth);
            else sb.Append("{}");
        }
        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                if (c == '"') sb.Append("\\\"");
                else if (c == '\\') sb.Append("\\\\");
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }

        static void Fill(object obj, Dictionary<string, object> d)
        {
            if (obj == null || d == null) return;
            foreach (var f in Runtime.SerializedFields(obj.GetType()))
            {
                object v;
                if (!d.TryGetValue(f.Name, out v)) continue;
                try { f.SetValue(obj, Convert(v, f.FieldType, f.GetValue(obj))); }
                catch (Exception) { }
            }
        }
        static object Convert(object v, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t == typeof(string)) return v as string ?? "";
            if (t == typeof(bool)) return v is bool ? v : false;
            if (t.IsEnum) return Enum.ToObject(t, System.Convert.ToInt64(v is double ? (double)v : 0, CultureInfo.InvariantCulture));
            if (t.IsPrimitive) return System.Convert.ChangeType(v is double ? v : 0.0, t, CultureInfo.InvariantCulture);
            var list = v as List<object>;
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var a = Array.CreateInstance(et, list == null ? 0 : list.Count);
                for (int i = 0; i < a.Length; i++) a.SetValue(Convert(list[i], et, null), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(t);
                if (list != null) foreach (var e in list) l.Add(Convert(e, et, null));
                return l;
            }
            var o = existing ?? New(t);
            Fill(o, v as Dictionary<string, object>);
            return o;
        }

        static object Parse(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) return null;
            char c = s[i];
            if (c == '{')
            {
                var d = new Dictionary<string, object>();
                i++;
                while (true)
                {
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == '}') { i++; return d; }
                    var key = (string)Parse(s, ref i);
                    Skip(s, ref i); i++;   // ':'
                    d[key ?? ""] = Parse(s, ref i);
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',') i++;
                    else { i++; return d; }
                }
            }
            if (c == '[')
            {
                var l = new List<object>();
                i++;
                while (true)
                {
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ']') { i++; return l; }
                    l.Add(Parse(s, ref i));
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',') i++;
                    else { i++; return l; }
                }
            }
            if (c == '"')
            {
                var sb = new StringBuilder();
                i++;
                while (i < s.Length && s[i] != '"')
                {
                    if (s[i] == '\\' && i + 1 < s.Length)
                    {
                        char e = s[++i];
                        if (e == 'n') sb.Append('\n'); else if (e == 'r') sb.Append('\r'); else if (e == 't') sb.Append('\t');
                        else if (e == 'b') sb.Append('\b'); else if (e == 'f') sb.Append('\f');
                        else if (e == 'u' && i + 4 < s.Length) { sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; }
                        else sb.Append(e);
                    }
                    else sb.Append(s[i]);
                    i++;
                }
                i++;
                return sb.ToString();
            }
            int start = i;
            while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
            var tok = s.Substring(start, i - start);
            if (tok == "true") return true;
            if (tok == "false") return false;
            if (tok == "null") return null;
            double dv;
            return double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out dv) ? (object)dv : null;
        }
        static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
    }
}
