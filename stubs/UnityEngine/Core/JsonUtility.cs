// Stand-in for Unity's JsonUtility: the fields Unity serializes (public or [SerializeField], not
// [NonSerialized]; no properties) of [Serializable] types, lists and arrays, enums as numbers.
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
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var stream = new System.IO.MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    WriteObject(w, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                // Any type is created here, MonoBehaviour and ScriptableObject included; Unity's
                // FromJson rejects those with an ArgumentException and asks for FromJsonOverwrite
                // instead.
                object obj = Activator.CreateInstance(type, true);
                ReadObject(doc.RootElement, obj);
                return obj;
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public readonly fields pass this filter, so they are written and read back
                    // through reflection; Unity's serializer skips readonly fields whatever their
                    // access.
                    if (f.IsNotSerialized || f.IsInitOnly && !f.IsPublic) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
            }
        }

        static bool IsList(Type t)
        {
            return t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (IsList(t)) return !IsList(ElementType(t)) && Serializable(ElementType(t));
            return t.IsValueType && t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth < 10)
            {
                foreach (var f in SerializedFields(obj.GetType()))
                {
                    if (!Serializable(f.FieldType)) continue;
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (IsList(t))
            {
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (var item in (IEnumerable)v) WriteValue(w, item, ElementType(t), depth);
                }
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true), depth);
        }

        static void ReadObject(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                JsonElement value;
                if (!Serializable(f.FieldType) || !e.TryGetProperty(f.Name, out value)) continue;
                f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
            }
        }

        static object ReadValue(JsonElement e, Type t, object existing)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : existing;
            if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : existing;
            if (t.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number) return existing;
                return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (IsList(t))
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                Type et = ElementType(t);
                var items = new List<object>();
                foreach (var item in e.EnumerateArray()) items.Add(ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            object target = Activator.CreateInstance(t, true);
            ReadObject(e, target);
            return target;
        }
    }
}
