// Stand-in for UnityEngine's JsonUtility (Unity engine is not available here).
// Unity's serializer rules: public fields and [SerializeField] private fields (not static, const,
// readonly or [NonSerialized]) of [Serializable] classes/structs, arrays and List<T> of them;
// no properties, no dictionaries; null strings and null nested objects come out empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || IsList(t)) return "{}";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, t, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException("type");
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Activator.CreateInstance(type, true);
            ReadInto(ref target, Parse(json), type);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
            object target = objectToOverwrite;
            ReadInto(ref target, Parse(json), objectToOverwrite.GetType());
        }

        static JsonElement Parse(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                    return doc.RootElement.Clone();
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static List<FieldInfo> SerializedFields(Type t)
        {
            List<Type> chain = new List<Type>();
            for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType) && !IsEngineType(b); b = b.BaseType) chain.Insert(0, b);
            // Unity's own value types (Vector3, Color, Rect...) serialize as their public fields/properties.
            if (IsEngineType(t) && t.IsValueType) chain.Add(t);
            List<FieldInfo> result = new List<FieldInfo>();
            foreach (Type b in chain)
            {
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("<")) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!CanSerialize(f.FieldType)) continue;
                    result.Add(f);
                }
            }
            return result;
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && CanSerialize(t.GetElementType());
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && CanSerialize(e); }
            if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (IsEngineType(t)) return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Unity's value types whose data is in private fields write their public names.
        static bool TryUnityStruct(object v, out string[] names, out object[] values)
        {
            names = null;
            values = null;
            if (v is Rect)
            {
                Rect r = (Rect)v;
                names = new[] { "x", "y", "width", "height" };
                values = new object[] { r.x, r.y, r.width, r.height };
            }
            else if (v is Bounds)
            {
                Bounds b = (Bounds)v;
                names = new[] { "m_Center", "m_Extent" };
                values = new object[] { b.center, b.extents };
            }
            return names != null;
        }

        static void Indent(StringBuilder sb, bool pretty, int depth)
        {
            if (!pretty) return;
            sb.Append('\n');
            sb.Append(' ', depth * 4);
        }

        static void WriteObject(StringBuilder sb, object obj, Type t, bool pretty, int depth)
        {
            string[] names;
            object[] values;
            sb.Append('{');
            bool first = true;
            if (TryUnityStruct(obj, out names, out values))
            {
                for (int i = 0; i < names.Length; i++)
                {
                    WriteName(sb, names[i], ref first, pretty, depth + 1);
                    WriteValue(sb, values[i], values[i].GetType(), pretty, depth + 1);
                }
            }
            else if (depth < MaxDepth)
            {
                foreach (FieldInfo f in SerializedFields(t))
                {
                    WriteName(sb, f.Name, ref first, pretty, depth + 1);
                    WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
                }
            }
            if (!first) Indent(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteName(StringBuilder sb, string name, ref bool first, bool pretty, int depth)
        {
            if (!first) sb.Append(',');
            first = false;
            Indent(sb, pretty, depth);
            WriteString(sb, name);
            sb.Append(pretty ? ": " : ":");
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t == typeof(float)) { WriteReal(sb, ((float)v).ToString("R", Inv)); return; }
            if (t == typeof(double)) { WriteReal(sb, ((double)v).ToString("R", Inv)); return; }
            if (t == typeof(char)) { sb.Append((int)(char)v); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(Inv)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, Inv)); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = v as Object;
                sb.Append("{\"instanceID\":").Append(o != null ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool any = false;
                if (v != null)
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        if (any) sb.Append(',');
                        any = true;
                        Indent(sb, pretty, depth + 1);
                        WriteValue(sb, item, e, pretty, depth + 1);
                    }
                }
                if (any) Indent(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            if (v == null) v = Activator.CreateInstance(t, true);
            WriteObject(sb, v, t, pretty, depth);
        }

        // Whole numbers keep a decimal point, as Unity writes them (1.0).
        static void WriteReal(StringBuilder sb, string s)
        {
            sb.Append(s);
            if (s.IndexOfAny(new[] { '.', 'E', 'e', 'N', 'I' }) < 0) sb.Append(".0");
        }

        static void WriteString(StringBuilder sb, string s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static void ReadInto(ref object target, JsonElement json, Type t)
        {
            if (t == typeof(Rect))
            {
                Rect r = (Rect)target;
                float f;
                if (TryFloat(json, "x", out f)) r.x = f;
                if (TryFloat(json, "y", out f)) r.y = f;
                if (TryFloat(json, "width", out f)) r.width = f;
                if (TryFloat(json, "height", out f)) r.height = f;
                target = r;
                return;
            }
            foreach (FieldInfo f in SerializedFields(t))
            {
                JsonElement value;
                if (!json.TryGetProperty(f.Name, out value)) continue;
                object current = f.GetValue(target);
                object read;
                if (TryRead(value, f.FieldType, current, out read)) f.SetValue(target, read);
            }
        }

        static bool TryFloat(JsonElement json, string name, out float f)
        {
            JsonElement v;
            f = 0f;
            return json.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number && float.TryParse(v.GetRawText(), NumberStyles.Float, Inv, out f);
        }

        static bool TryRead(JsonElement v, Type t, object current, out object result)
        {
            result = null;
            try
            {
                if (t == typeof(string))
                {
                    if (v.ValueKind == JsonValueKind.String) { result = v.GetString(); return true; }
                    if (v.ValueKind == JsonValueKind.Number) { result = v.GetRawText(); return true; }
                    return false;
                }
                if (t == typeof(bool))
                {
                    if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { result = v.GetBoolean(); return true; }
                    return false;
                }
                if (t.IsPrimitive || t.IsEnum)
                {
                    string raw = v.ValueKind == JsonValueKind.Number ? v.GetRawText() : v.ValueKind == JsonValueKind.String ? v.GetString() : null;
                    if (raw == null) return false;
                    Type nt = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                    object n;
                    if (nt == typeof(float) || nt == typeof(double))
                        n = Convert.ChangeType(double.Parse(raw, NumberStyles.Float, Inv), nt, Inv);
                    else if (nt == typeof(char))
                        n = (char)long.Parse(raw, Inv);
                    else
                        n = Convert.ChangeType(decimal.Parse(raw, NumberStyles.Float, Inv), nt, Inv);
                    result = t.IsEnum ? Enum.ToObject(t, n) : n;
                    return true;
                }
                if (typeof(Object).IsAssignableFrom(t)) return false;
                if (t.IsArray || IsList(t))
                {
                    if (v.ValueKind != JsonValueKind.Array) return false;
                    Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                    foreach (JsonElement item in v.EnumerateArray())
                    {
                        object read;
                        if (!TryRead(item, e, null, out read)) read = e.IsValueType ? Activator.CreateInstance(e) : null;
                        list.Add(read);
                    }
                    if (t.IsArray)
                    {
                        Array arr = Array.CreateInstance(e, list.Count);
                        list.CopyTo(arr, 0);
                        result = arr;
                    }
                    else result = list;
                    return true;
                }
                if (v.ValueKind != JsonValueKind.Object) return false;
                object obj = current ?? Activator.CreateInstance(t, true);
                ReadInto(ref obj, v, t);
                result = obj;
                return true;
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
        }
    }
}
