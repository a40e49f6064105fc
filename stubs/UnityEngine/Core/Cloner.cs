// Part of the stand-in for UnityEngine's Object.Instantiate: copies a GameObject tree with its components' serialized fields (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            if (srcGo == null) srcGo = srcComp.gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);

            Transform t = clone.transform;
            Transform src = srcGo.transform;
            Lifecycle.s_Loading++;
            try
            {
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldSpace && !position.HasValue)
                    {
                        t.position = src.position;
                        t.rotation = src.rotation;
                    }
                }
                else if (!position.HasValue)
                {
                    t.position = src.position;
                    t.rotation = src.rotation;
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally { Lifecycle.s_Loading--; }
            // Awake and OnEnable now, in tree order, when the clone is active.
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is MonoBehaviour) Lifecycle.s_Behaviours.Add((MonoBehaviour)pair.Value);
            if (Lifecycle.s_Loading == 0)
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Value is MonoBehaviour) Lifecycle.Sync((MonoBehaviour)pair.Value);
            return srcComp != null ? map[srcComp] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.transform;
            Transform tt = (Transform)Activator.CreateInstance(st.GetType(), true);
            GameObject go = new GameObject(src.name, tt, src.m_ActiveSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[st] = tt;
            foreach (Component c in src.m_Components)
            {
                if (c == (object)st || c.m_Destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddClonedComponent(cc);
                if (c is Behaviour) ((Behaviour)cc).m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = cc;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cgo = CloneTree(child.gameObject, map);
                cgo.transform.m_Parent = tt;
                tt.m_Children.Add(cgo.transform);
            }
            return go;
        }

        // Engine types (this assembly) keep all their state; scripts keep their serialized fields, as Unity does.
        static FieldInfo[] FieldsOf(Type type)
        {
            lock (s_Fields)
            {
                FieldInfo[] result;
                if (s_Fields.TryGetValue(type, out result)) return result;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                    }
                }
                result = list.ToArray();
                s_Fields[type] = result;
                return result;
            }
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                object value = f.GetValue(src);
                // A null source field is skipped, so the copy keeps whatever value its own
                // constructor gave it. Unity's serializer instead turns null arrays, lists and
                // serializable class fields into empty ones.
                if (value == null) continue;
                bool declaredInEngine = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (!declaredInEngine && !IsSerializable(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(value, map, 0));
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays pass this check and are copied here, as do lists of lists on the next
            // line. Unity does not serialize nested collections, so in Unity such fields are not
            // carried over to the clone.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            // Past this depth, the clone shares the original's object by reference. Unity copies
            // plain serializable class instances inline instead of sharing them between the
            // original and the clone.
            if (depth > 7) return value;
            if (t.IsArray)
            {
                Array a = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in src) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // Building a fresh event drops the persistent listeners as well. Unity's Instantiate
            // keeps the persistent listeners set in the inspector and loses only those added at
            // run time.
            if (IsUnityEvent(t))
            {
                // Runtime listeners are not copied by Instantiate.
                return Activator.CreateInstance(t, true);
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return value;
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                        if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == "UnityEventBase" && t.Namespace == "UnityEngine.Events") return true;
            return false;
        }
    }
}
