// Stand-in for Unity's engine: the serializer's field rules, used to construct new objects and to clone them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldsByType_ = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity serializes: public or [SerializeField], not static, readonly, const or [NonSerialized].
        public static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (fieldsByType_.TryGetValue(type, out result))
                return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                        continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (!IsSerializableType(field.FieldType))
                        continue;
                    list.Add(field);
                }
            }
            result = list.ToArray();
            fieldsByType_[type] = result;
            return result;
        }

        public static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsElementType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementType(type.GetGenericArguments()[0]);
            return IsSerializableClass(type);
        }

        static bool IsElementType(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(type);
        }

        static bool IsSerializableClass(Type type)
        {
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type))
                return false;
            if (type.IsValueType)
                return type.Namespace == "UnityEngine" || type.IsDefined(typeof(SerializableAttribute), false);
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        // What the serializer leaves in a new object: no null lists, arrays, strings or serializable classes.
        public static void ConstructFields(object obj)
        {
            ConstructFields(obj, 0);
        }

        static void ConstructFields(object obj, int depth)
        {
            if (depth > MaxDepth)
                return;
            foreach (var field in SerializedFields(obj.GetType()))
            {
                if (field.GetValue(obj) != null || typeof(Object).IsAssignableFrom(field.FieldType) || field.FieldType.IsValueType)
                    continue;
                var value = NewValue(field.FieldType, depth);
                if (value != null)
                    field.SetValue(obj, value);
            }
        }

        static object NewValue(Type type, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (depth >= MaxDepth)
                return null;
            var value = Create(type);
            if (!(value is IList))
                ConstructFields(value, depth + 1);
            return value;
        }

        // The serializer runs a parameterless constructor when there is one and makes the object bare otherwise.
        static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        // Copies the serialized fields of source into target, as Unity does when it instantiates an object.
        public static void CopyFields(object source, object target, Func<Object, Object> remap)
        {
            CopyFields(source, target, remap, 0);
        }

        static void CopyFields(object source, object target, Func<Object, Object> remap, int depth)
        {
            var receiver = source as ISerializationCallbackReceiver;
            if (receiver != null)
                receiver.OnBeforeSerialize();
            foreach (var field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, remap, depth));
            receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
                receiver.OnAfterDeserialize();
        }

        static object CopyValue(object value, Type type, Func<Object, Object> remap, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return remap((Object)value);
            if (value == null)
                return type.IsValueType ? null : NewValue(type, depth);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; ++i)
                    copy.SetValue(CopyValue(array.GetValue(i), elementType, remap, depth), i);
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                var elementType = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                    copy.Add(CopyValue(element, elementType, remap, depth));
                return copy;
            }
            if (depth >= MaxDepth)
                return null;
            if (type.IsValueType && type.Namespace == "UnityEngine")
                return value;
            // The clone takes the value's runtime type, so a subclass instance in a field declared
            // as its base type keeps its type and extra fields; Unity's serializer, without
            // [SerializeReference], stores such a field by its declared type and drops the rest.
            var actualType = value.GetType();
            var clone = Create(actualType);
            CopyFields(value, clone, remap, depth + 1);
            return clone;
        }
    }
}
