// Stand-in for the engine's serializer: which fields it keeps, the filling of empty ones, and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Serializer
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // Instance fields the engine would save: public or [SerializeField], not [NonSerialized], not readonly, of a type it can save.
        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Saved(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t);

        static bool Composite(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
            && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t);

        static bool Saved(Type t) => Plain(t) || Composite(t)
            || t.IsArray && t.GetArrayRank() == 1 && Saved(t.GetElementType())
            || IsList(t) && Saved(t.GetGenericArguments()[0]);

        // Gives null strings, arrays, lists and [Serializable] class fields empty values, as loading a component does.
        internal static void Fill(object o, int depth)
        {
            // Nested fields are filled only down to depth 7, shallower than Unity's serialization
            // depth limit of 10.
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t) || Composite(t)) v = Activator.CreateInstance(t, true);
                    else continue;
                }
                else if (!Composite(t)) continue;
                if (Composite(t)) Fill(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        internal static Object CloneTree(GameObject original, Component wanted)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = Build(original, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
            root.transform.position = original.transform.position;
            root.transform.rotation = original.transform.rotation;
            if (root.activeInHierarchy) Engine.Activate(root);
            return wanted == null ? root : (Object)map[wanted];
        }

        static GameObject Build(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name) { tag = from.tag, active = from.active };
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.CopyLocal(from.transform);
            foreach (var c in from.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = to;
                to.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in from.transform.children) Build(child.gameObject, map, pairs).transform.Attach(to.transform);
            return to;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (Plain(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly || depth > 7) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(Copy(x, map, depth + 1));
                return r;
            }
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
