// Stand-in of the Unity engine: JsonAssetReader, fills the serialized fields of an asset from JSON (field names
// as keys, case-sensitive; unknown keys ignored; enums by name or number; object references as resource paths).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class JsonAssetReader
    {
        private const int k_MaxDepth = 10;

        internal static void Fill(object target, JsonElement json, int depth = 0)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            for (Type t = target.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                if (ObjectCopier.IsEngineType(t))
                {
                    FillEngine(target, t, json, depth);
                    continue;
                }
                foreach (FieldInfo field in ObjectCopier.SerializedFields(t))
                {
                    if (json.TryGetProperty(field.Name, out JsonElement value))
                    {
                        field.SetValue(target, Convert(value, field.FieldType, depth + 1));
                    }
                    else if (field.GetValue(target) == null && depth < k_MaxDepth)
                    {
                        // As after Unity's deserialization: no null string, array, list or serializable object.
                        field.SetValue(target, ObjectCopier.EmptyValue(field.FieldType));
                    }
                }
            }
        }

        // Engine types (Vector3, Color, Rect, AnimationCurve, Keyframe...) take their public fields and properties.
        private static void FillEngine(object target, Type type, JsonElement json, int depth)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public;
            foreach (FieldInfo field in type.GetFields(flags))
            {
                if (!field.IsInitOnly && json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, Convert(value, field.FieldType, depth + 1));
                }
            }
            foreach (PropertyInfo property in type.GetProperties(flags))
            {
                if (property.CanWrite && property.GetIndexParameters().Length == 0 && json.TryGetProperty(property.Name, out JsonElement value))
                {
                    property.SetValue(target, Convert(value, property.PropertyType, depth + 1));
                }
            }
        }

        private static object Convert(JsonElement value, Type type, int depth)
        {
            if (value.ValueKind == JsonValueKind.Null || value.ValueKind == JsonValueKind.Undefined)
            {
                return typeof(Object).IsAssignableFrom(type) ? null : ObjectCopier.EmptyValue(type) ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            if (type == typeof(string))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
            if (type == typeof(bool))
            {
                return value.ValueKind == JsonValueKind.True || (value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0);
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
            }
            if (type == typeof(char))
            {
                string s = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                return s.Length > 0 ? s[0] : '\0';
            }
            if (type.IsPrimitive)
            {
                if (value.ValueKind == JsonValueKind.String)
                {
                    return System.Convert.ChangeType(double.Parse(value.GetString(), CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                }
                if (type == typeof(float) || type == typeof(double))
                {
                    return System.Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
                }
                return System.Convert.ChangeType(value.TryGetInt64(out long l) ? l : (long)value.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return value.ValueKind == JsonValueKind.String ? Resources.Load(value.GetString(), type) : null;
            }
            if (depth > k_MaxDepth)
            {
                return null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                List<object> items = ReadArray(value, element, depth);
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in ReadArray(value, type.GetGenericArguments()[0], depth))
                {
                    list.Add(item);
                }
                return list;
            }
            if (value.ValueKind != JsonValueKind.Object)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object result = ObjectCopier.CreateInstance(type);
            Fill(result, value, depth);
            if (result is ISerializationCallbackReceiver receiver)
            {
                receiver.OnAfterDeserialize();
            }
            return result;
        }

        private static List<object> ReadArray(JsonElement value, Type element, int depth)
        {
            List<object> items = new List<object>();
            if (value.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in value.EnumerateArray())
                {
                    items.Add(Convert(item, element, depth + 1));
                }
            }
            return items;
        }
    }
}
