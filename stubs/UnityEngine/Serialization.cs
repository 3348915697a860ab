// Stand-in for the engine's serializer: which fields it keeps, the values it gives a new
// component's fields, the copies Instantiate makes, and assets read from JSON.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// Public and [SerializeField] instance fields of a type the engine saves, base classes'
        /// too.
        /// </summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            if (!_fields.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
                {
                    foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                            && IsSerializable(field.FieldType))
                        {
                            fields.Add(field);
                        }
                    }
                }
                _fields[type] = fields;
            }
            return fields;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializable(type.GetElementType());
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            return type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
        }

        internal static object New(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// As the engine does, fields it saves are never left null: strings and arrays are empty,
        /// serializable classes new. Object references stay null.
        /// </summary>
        internal static void InitDefaults(object target, int depth = 0)
        {
            if (depth > 10)
            {
                return;
            }
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value != null || typeof(Object).IsAssignableFrom(type))
                {
                    if (value != null && !(value is Object) && !type.IsValueType && !type.IsArray && !(value is string))
                    {
                        InitDefaults(value, depth + 1);
                    }
                    continue;
                }
                if (type == typeof(string))
                {
                    value = "";
                }
                else if (type.IsArray)
                {
                    value = Array.CreateInstance(type.GetElementType(), 0);
                }
                else if (!type.IsValueType && !type.IsAbstract)
                {
                    value = New(type);
                    InitDefaults(value, depth + 1);
                }
                field.SetValue(target, value);
            }
        }

        /// <summary>
        /// Copies the saved fields of one object onto another; object references go through map,
        /// which points references inside a copied hierarchy at their copies.
        /// </summary>
        internal static void CopyFields(object from, object to, Func<Object, Object> map)
        {
            foreach (FieldInfo field in Fields(from.GetType()))
            {
                field.SetValue(to, Copy(field.GetValue(from), map));
            }
        }

        private static object Copy(object value, Func<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map(obj);
                case string _:
                    return value;
                case UnityEventBase unityEvent:
                    return unityEvent.Copy(map);
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            object copy = type.IsValueType ? value : New(type);
            CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>
        /// Reads a JSON value as a field of the given type. An Object type takes a string, which
        /// makes a blank placeholder with that name, or an object, which makes a new instance
        /// filled the same way.
        /// </summary>
        internal static object Read(Type type, JsonElement json)
        {
            if (typeof(Object).IsAssignableFrom(type) && json.ValueKind == JsonValueKind.String)
            {
                Object placeholder = (Object)New(type);
                InitDefaults(placeholder);
                placeholder.name = json.GetString();
                return placeholder;
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), type);
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                {
                    array.SetValue(Read(type.GetElementType(), item), i++);
                }
                return array;
            }
            object target = New(type);
            InitDefaults(target);
            foreach (FieldInfo field in Fields(type))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, Read(field.FieldType, value));
                }
            }
            return target;
        }
    }
}
