// Stand-in for the Unity engine (not Unity): which fields Unity serializes, copying them for Instantiate,
// and JsonUtility over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields, not readonly or [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
            return cache[type] = list.ToArray();
        }

        /// <summary>A class or struct of the game's marked [Serializable], serialized field by field.</summary>
        internal static bool IsPlainSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !t.IsEnum && !t.IsPrimitive;
        }

        static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Deep copy of a serialized value; engine objects inside the cloned hierarchy are mapped to their clones.</summary>
        internal static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || depth > 10) return value;
            if (value is Object o) { object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            // A value of any other type, such as a Dictionary, is returned as is here, so the copy
            // shares it. Unity does not serialize such a field, so its Instantiate leaves the
            // clone's field at its initial value instead.
            if (!IsPlainSerializable(t)) return value;
            object result = New(t);
            foreach (FieldInfo f in Fields(t)) f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
            return result;
        }

        /// <summary>As Unity's serializer leaves them: list, array and [Serializable] class fields are never null.</summary>
        internal static void FillNulls(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || f.GetValue(target) != null) continue;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t) && !t.IsAbstract)
                {
                    object value = New(t);
                    FillNulls(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static object Read(JsonElement e, Type t, int depth)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : null;
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : null;
            if (t.IsPrimitive) return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture) : null;
            bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || list)
            {
                if (e.ValueKind != JsonValueKind.Array) return null;
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var values = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement x in e.EnumerateArray()) values.Add(Read(x, item, depth + 1) ?? (item.IsValueType ? Activator.CreateInstance(item) : null));
                if (list) return values;
                Array array = Array.CreateInstance(item, values.Count);
                values.CopyTo(array, 0);
                return array;
            }
            if (!IsPlainSerializable(t) && depth > 0 || e.ValueKind != JsonValueKind.Object) return null;
            object result = New(t);
            Populate(e, result, depth);
            return result;
        }

        internal static void Populate(JsonElement e, object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                object value = Read(v, f.FieldType, depth + 1);
                if (value != null || !f.FieldType.IsValueType) f.SetValue(target, value);
            }
            FillNulls(target, 0);
        }

        internal static void Write(Utf8JsonWriter w, object value, int depth)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); return;
            }
            if (value.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (value is IList items)
            {
                w.WriteStartArray();
                foreach (object item in items) Write(w, item, depth + 1);
                w.WriteEndArray();
                return;
            }
            w.WriteStartObject();
            if (depth < 10)
                foreach (FieldInfo f in Fields(value.GetType()))
                {
                    // Fields holding engine objects are left out of the JSON in this stub, while
                    // Unity's ToJson writes each of them as an object carrying an instanceID.
                    if (f.FieldType == typeof(DateTime) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value), depth + 1);
                }
            w.WriteEndObject();
        }
    }

    /// <summary>JSON to and from an object's serialized fields (public or [SerializeField]), names as written.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return Serialization.Read(doc.RootElement, type, 0);
            }
        }
        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream)) Serialization.Write(w, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
