// Stand-in of the Unity engine: ObjectCopier, what Instantiate does (and the field rules Resources uses for
// JSON assets): copies an object tree and the serialized fields of its components, remapping references that
// point inside the copied tree.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [NonSerialized] and [Serializable] are what Unity's serializer reads

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        private const int k_MaxDepth = 10;
        private const BindingFlags k_Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly ConcurrentDictionary<Type, bool> s_PlainStructs = new ConcurrentDictionary<Type, bool>();

        #region Instantiate

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || !original.IsAlive)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
            {
                Object copy = (Object)CreateInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.m_Name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Messages.Invoke(copy, Messages.Find(copy.GetType(), "Awake"));
                    Messages.Invoke(copy, Messages.Find(copy.GetType(), "OnEnable"));
                }
                return copy;
            }

            GameObject clone;
            Engine.BeginDefer();
            try
            {
                clone = CloneTree(source, null, map);
                clone.m_Name = source.m_Name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component)
                    {
                        if (pair.Key is ISerializationCallbackReceiver before)
                        {
                            before.OnBeforeSerialize();
                        }
                        CopyFields(pair.Key, pair.Value, map, 0);
                        if (pair.Value is ISerializationCallbackReceiver after)
                        {
                            after.OnAfterDeserialize();
                        }
                    }
                }
                Transform t = clone.m_Transform;
                if (source.m_Transform.m_Parent != null)
                {
                    t.position = source.m_Transform.position;
                    t.rotation = source.m_Transform.rotation;
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.EndDefer();
            }
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.m_Name, source.m_Transform is RectTransform, false);
            go.m_Tag = source.m_Tag;
            go.m_Layer = source.m_Layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            if (parent != null)
            {
                go.m_Transform.SetParent(parent.m_Transform, false);
            }
            foreach (Component component in source.m_Components.ToArray())
            {
                if (component.m_Destroyed || component is Transform)
                {
                    continue;
                }
                Component copy = (Component)CreateInstance(component.GetType());
                Engine.AttachComponent(go, copy);
                map[component] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children.ToArray())
            {
                CloneTree(child.m_GameObject, go, map);
            }
            return go;
        }

        #endregion

        #region Serialized fields

        internal static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

        private static bool IsFrameworkType(Type type)
        {
            string assembly = type.Assembly.GetName().Name ?? "";
            return type.Assembly == typeof(object).Assembly || assembly.StartsWith("System") || assembly.StartsWith("Microsoft") || assembly == "netstandard" || assembly == "mscorlib";
        }

        // The fields Unity serializes, declared by this very type: for engine types every field not marked
        // [NonSerialized]; for game types public or [SerializeField] fields of a serializable type.
        internal static FieldInfo[] SerializedFields(Type declaring) => s_Fields.GetOrAdd(declaring, type =>
        {
            bool engine = IsEngineType(type);
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (FieldInfo field in type.GetFields(k_Declared))
            {
                if (field.IsNotSerialized || field.IsLiteral)
                {
                    continue;
                }
                if (!engine && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)) || !IsSerializableType(field.FieldType)))
                {
                    continue;
                }
                fields.Add(field);
            }
            return fields.ToArray();
        });

        internal static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsPointer)
            {
                return false;
            }
            if (IsEngineType(type))
            {
                return true;
            }
            if (type.IsGenericType || type.IsAbstract || IsFrameworkType(type))
            {
                return false;
            }
            return (type.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static bool IsSerializableElement(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(type);
        }

        internal static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                object instance = RuntimeHelpers.GetUninitializedObject(type);
                if (instance is Object obj)
                {
                    obj.AssignNewInstanceID();
                }
                return instance;
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo field in SerializedFields(t))
                {
                    field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map, engine, depth));
                }
            }
        }

        private static bool IsPlainStruct(Type type) => s_PlainStructs.GetOrAdd(type, t =>
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type f = field.FieldType;
                if (!(f.IsPrimitive || f.IsEnum || (f.IsValueType && f != t && IsPlainStruct(f))))
                {
                    return false;
                }
            }
            return true;
        });

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (value == null)
            {
                return engine ? null : EmptyValue(declared);
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (value is string || type.IsPrimitive || type.IsEnum || value is Delegate)
            {
                return engine || !(value is Delegate) ? value : null;
            }
            if (type.IsValueType && IsPlainStruct(type))
            {
                return value;
            }
            if (depth >= k_MaxDepth)
            {
                return engine ? value : null;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), element, map, engine, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, element, map, engine, depth + 1));
                }
                return list;
            }
            if (engine && value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[CopyValue(entry.Key, typeof(object), map, true, depth + 1)] = CopyValue(entry.Value, typeof(object), map, true, depth + 1);
                }
                return copy;
            }
            bool copyable = IsEngineType(type) || (!IsFrameworkType(type) && ((type.Attributes & TypeAttributes.Serializable) != 0 || type.IsValueType));
            if (!copyable)
            {
                return engine ? value : null;
            }
            if (value is ISerializationCallbackReceiver before)
            {
                before.OnBeforeSerialize();
            }
            // The copy is made with the value's runtime type, so a derived object in a field stays
            // that subclass. Unity's serializer works differently for a plain [Serializable] field
            // without SerializeReference: it rebuilds the value as the field's declared type.
            object result = type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : CreateInstance(type);
            CopyFields(value, result, map, depth + 1);
            if (result is ISerializationCallbackReceiver after)
            {
                after.OnAfterDeserialize();
            }
            return result;
        }

        // A component added at run time starts with its null serialized fields filled, as after Unity's deserialisation.
        internal static void FillEmptyFields(Component component)
        {
            for (Type type = component.GetType(); type != null && !IsEngineType(type); type = type.BaseType)
            {
                foreach (FieldInfo field in SerializedFields(type))
                {
                    if (field.GetValue(component) == null)
                    {
                        field.SetValue(component, EmptyValue(field.FieldType));
                    }
                }
            }
        }

        // Unity never leaves a serialized string, array, list or plain serializable object null.
        internal static object EmptyValue(Type declared)
        {
            if (declared == typeof(string))
            {
                return "";
            }
            if (declared.IsArray)
            {
                return Array.CreateInstance(declared.GetElementType(), 0);
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(declared);
            }
            bool engineSerializable = declared == typeof(AnimationCurve) || typeof(Events.UnityEventBase).IsAssignableFrom(declared);
            if (declared.IsClass && !typeof(Object).IsAssignableFrom(declared) && IsSerializableType(declared) && (engineSerializable || !IsEngineType(declared)))
            {
                try
                {
                    return CreateInstance(declared);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        #endregion
    }
}
