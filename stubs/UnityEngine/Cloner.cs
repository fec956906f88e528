// Stand-in for the Unity engine: Instantiate's copy of a hierarchy and the serializer's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static bool Engine(Type t) => t.Assembly == typeof(Cloner).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || Engine(t)))
                        yield return f;
        }

        static bool Serializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsValueType;

        // Unity's serializer leaves no serialized array, list, string or [Serializable] class null.
        internal static void InitSerialized(object o, int depth = 0)
        {
            // Nesting stops after eight levels in this stub, unlike Unity's serializer, which goes
            // ten levels deep before it stops.
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (Serializable(t)) { var v = Activator.CreateInstance(t, true); InitSerialized(v, depth + 1); f.SetValue(o, v); }
            }
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, worldStays && position.HasValue);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            if (copy.inScene)
                foreach (var mb in copy.GetComponentsInChildren<MonoBehaviour>(true)) { World.behaviours.Add(mb); World.Wake(mb); }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.active = src.active;
            map[src] = g;
            Transform st = src.transform, gt = g.transform;
            map[st] = gt;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            if (st is RectTransform sr && gt is RectTransform gr) { gr.sizeDelta = sr.sizeDelta; gr.pivot = sr.pivot; }
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in st.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parentT = gt;
                gt.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
            {
                object v = f.GetValue(from);
                if (v == null || Copyable(v.GetType())) f.SetValue(to, Copy(v, map, depth));
            }
        }

        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || Serializable(t);

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Copy(e, map, depth));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsValueType || depth > 7) return v;
            var n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }
}
