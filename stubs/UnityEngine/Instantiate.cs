// Stand-in for the Unity engine: Object.Instantiate, a deep clone of an object tree with its components and
// their serialized fields (public fields of serializable types); references to objects inside the cloned
// tree point to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original)
        {
            if (original is GameObject go) return CloneTree(go, null);
            if (original is Component c)
            {
                Dictionary<Object, Object> map;
                CloneTree(c.gameObject, null, out map);
                return map[c];
            }
            Object copy = original.ShallowClone();
            copy.m_Destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent)
        {
            Dictionary<Object, Object> map;
            return CloneTree(src, parent, out map);
        }

        static GameObject CloneTree(GameObject src, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(src, parent, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            foreach (KeyValuePair<Component, Component> p in pairs) p.Value.OnCloned();
            root.name = src.name + "(Clone)";
            return root;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.tag = src.tag;
            if (!src.activeSelf) dst.SetActive(false);
            Transform st = src.transform, dt = dst.transform;
            if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
            // The clone's root has no parent: it takes the original's world position and rotation.
            dt.localPosition = parent == null ? st.position : st.localPosition;
            dt.localRotation = parent == null ? st.rotation : st.localRotation;
            dt.localScale = st.localScale;
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_Children) Build(child.m_GameObject, dt, map, pairs);
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Type type = src.GetType();
            if (src is MonoBehaviour)
            {
                ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (!IsSerializedField(f)) continue;
                        f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
                    }
                }
                return;
            }
            // An engine component: all of its own state.
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(src);
                    if (v is Object o) v = Remap(o, map);
                    f.SetValue(dst, v);
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            // Only public fields count here. Unity also clones private fields marked
            // [SerializeField], which this stub leaves as the new component's constructor set
            // them.
            return f.IsPublic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && IsSerializable(f.FieldType, 0);
        }

        static Object Remap(Object o, Dictionary<Object, Object> map)
        {
            return map.TryGetValue(o, out Object clone) ? clone : o;
        }

        // Unity's serializable types: primitives, enums, strings, engine objects, the engine's value types,
        // one-dimensional arrays and List<T> of those, and [Serializable] classes and structs.
        static bool IsSerializable(Type t, int depth)
        {
            if (depth > 7) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return Remap(o, map);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (t.Namespace == "UnityEngine" || depth > 7) return v;
            // A [Serializable] class or struct: copied field by field.
            object c = Activator.CreateInstance(t, true);
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(Fields))
                {
                    if (IsSerializedField(f)) f.SetValue(c, CloneValue(f.GetValue(v), map, depth + 1));
                }
            }
            return c;
        }
    }
}
