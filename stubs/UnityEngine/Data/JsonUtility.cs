// Stand-in for the Unity engine: JsonUtility (Unity's serializer rules over System.Text.Json).
// Fields only: public instance fields and [SerializeField] non-public ones of the type and its bases (bases
// first); nested classes/structs only when [Serializable]; List<T> and T[] of serializable items; numbers for
// enums; a value of the wrong kind is skipped; nesting deeper than 10 is cut off, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        public static T FromJson<T>(string json)
        {
            var o = FromJson(json, typeof(T));
            return o == null ? default(T) : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json) || type == null) return null;
            // Any type is created here, including Unity objects such as MonoBehaviour or
            // ScriptableObject, for which Unity's FromJson throws an ArgumentException instead of
            // creating one.
            var obj = Create(type);
            Overwrite(json, obj);
            return obj;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            var opts = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
            using (var w = new Utf8JsonWriter(ms, opts))
            {
                var t = obj.GetType();
                if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray || IsList(t)) { w.WriteStartObject(); w.WriteEndObject(); }
                else WriteObject(w, obj, t, 0);
            }
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Unity exposes this step as the public FromJsonOverwrite; in this stub it is private, and
        /// only FromJson reaches it, always on a newly created object.
        /// </summary>
        static void Overwrite(string json, object obj)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadObject(doc.RootElement, obj, obj.GetType(), 0);
            }
        }

        static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        static FieldInfo[] Fields(Type t)
        {
            lock (FieldCache)
            {
                if (FieldCache.TryGetValue(t, out var cached)) return cached;
                var chain = new List<Type>();
                for (var b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) chain.Insert(0, b);
                var list = new List<FieldInfo>();
                foreach (var b in chain)
                    foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !HasAttr(f, "SerializeField")) continue;
                        if (!IsSerializableType(f.FieldType, true)) continue;
                        list.Add(f);
                    }
                var arr = list.ToArray();
                FieldCache[t] = arr;
                return arr;
            }
        }

        static bool HasAttr(FieldInfo f, string name)
        {
            foreach (var a in f.CustomAttributes) if (a.AttributeType.Name == name) return true;
            return false;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static Type ItemType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        static bool IsSimple(Type t)
        {
            return t == typeof(string) || t.IsEnum || t == typeof(bool) || t == typeof(int) || t == typeof(long) || t == typeof(float)
                || t == typeof(double) || t == typeof(short) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(ushort)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(char);
        }

        static bool IsNested(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsPointer || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && !typeof(IEnumerable).IsAssignableFrom(t)) return true;
            return t.IsValueType && t.Namespace == "UnityEngine"; // Vector3, Color, Rect ...
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (IsSimple(t) || IsNested(t)) return true;
            var item = ItemType(t);
            return allowCollection && item != null && (t.IsArray ? t.GetArrayRank() == 1 : true) && IsSerializableType(item, false);
        }

        // ---- reading ----
        static void ReadObject(JsonElement e, object obj, Type t, int depth)
        {
            foreach (var f in Fields(t))
            {
                if (!e.TryGetProperty(f.Name, out var v)) continue;
                var cur = f.GetValue(obj);
                if (TryRead(v, f.FieldType, cur, depth, out var val)) f.SetValue(obj, val);
            }
        }

        static bool TryRead(JsonElement v, Type t, object current, int depth, out object val)
        {
            val = null;
            if (t == typeof(string))
            {
                if (v.ValueKind == JsonValueKind.String) { val = v.GetString(); return true; }
                if (v.ValueKind == JsonValueKind.Null) return true;
                return false;
            }
            if (t == typeof(bool))
            {
                if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { val = v.GetBoolean(); return true; }
                return false;
            }
            if (IsSimple(t))
            {
                if (v.ValueKind != JsonValueKind.Number) return false;
                var nt = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                object n;
                if (nt == typeof(float) || nt == typeof(double)) n = v.GetDouble();
                else if (v.TryGetInt64(out var l)) n = l;
                else if (nt == typeof(ulong) && v.TryGetUInt64(out var ul)) n = ul;
                else n = Math.Truncate(v.GetDouble());
                try { val = Convert.ChangeType(n, nt, System.Globalization.CultureInfo.InvariantCulture); }
                catch (OverflowException) { return false; }
                if (t.IsEnum) val = Enum.ToObject(t, val);
                return true;
            }
            var item = ItemType(t);
            if (item != null)
            {
                if (v.ValueKind == JsonValueKind.Null) return true;
                if (v.ValueKind != JsonValueKind.Array || depth >= MaxDepth) return false;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (var el in v.EnumerateArray())
                    list.Add(TryRead(el, item, null, depth + 1, out var x) && x != null ? x : DefaultItem(item));
                if (t.IsArray) { var arr = Array.CreateInstance(item, list.Count); list.CopyTo(arr, 0); val = arr; }
                else val = list;
                return true;
            }
            // nested serializable class or struct
            if (v.ValueKind == JsonValueKind.Null) { if (t.IsValueType) return false; return true; }
            if (v.ValueKind != JsonValueKind.Object || depth >= MaxDepth) return false;
            var obj = current ?? Create(t);
            ReadObject(v, obj, t, depth + 1);
            val = obj;
            return true;
        }

        static object DefaultItem(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            return Create(t); // Unity has no null class items
        }

        // ---- writing ----
        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(t))
            {
                var ft = f.FieldType;
                if (depth >= MaxDepth && !IsSimple(ft)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), ft, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (v == null && t.IsValueType) v = Activator.CreateInstance(t);
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue(v != null && (bool)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue(v == null ? 0 : (char)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
            if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (IsSimple(t)) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            var item = ItemType(t);
            if (item != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, item, depth + 1);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? Create(t), t, depth + 1);
        }
    }
}
