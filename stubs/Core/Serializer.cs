// Stand-in for the Unity engine (not the real thing): serialized fields, as filled on creation and copied by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // Engine classes keep every instance field but [NonSerialized] ones; project classes follow Unity's rules.
        static FieldInfo[] Fields(Type type)
        {
            if (!cache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && (IsEngine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType))))
                        {
                            list.Add(f);
                        }
                    }
                }
                cache[type] = fields = list.ToArray();
            }
            return fields;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type e = Element(t);
            if (e != null)
            {
                return (!t.IsArray || t.GetArrayRank() == 1) && Element(e) == null && Serializable(e);
            }
            return IsPlainSerializable(t);
        }

        static bool IsPlainSerializable(Type t)
        {
            return !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t);
        }

        // As Unity's serializer leaves a new object: null strings "", null arrays and lists empty, null [Serializable] objects new.
        internal static void Fill(object o, int depth)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (IsEngine(f.DeclaringType))
                {
                    continue;
                }
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string))
                    {
                        v = "";
                    }
                    else if (t.IsArray)
                    {
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (IsList(t) || (IsPlainSerializable(t) && depth < MaxDepth))
                    {
                        v = New(t);
                    }
                    f.SetValue(o, v);
                }
                if (v != null && depth < MaxDepth)
                {
                    if (t.IsClass && IsPlainSerializable(t))
                    {
                        Fill(v, depth + 1);
                    }
                    else if (v is IList items && Element(t).IsClass && IsPlainSerializable(Element(t)))
                    {
                        foreach (object item in items)
                        {
                            if (item != null)
                            {
                                Fill(item, depth + 1);
                            }
                        }
                    }
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        // Arrays, lists, dictionaries and [Serializable] objects are copied; references into the copied hierarchy remapped.
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the copy, where Unity's serializer would give the clone
            // an empty string, an empty array or list, or a new [Serializable] object, as Fill
            // does on creation.
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    list.Add(Copy(item, map, depth));
                }
                return list;
            }
            if (v is IDictionary d && t.IsGenericType)
            {
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d)
                {
                    dict[e.Key] = Copy(e.Value, map, depth);
                }
                return dict;
            }
            if (depth < MaxDepth && IsPlainSerializable(t))
            {
                object copy = New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
