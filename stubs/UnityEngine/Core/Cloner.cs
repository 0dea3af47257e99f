// Unity engine stand-in (plain, not the real engine): Instantiate's copy. As Unity's serializer,
// it copies what Unity serializes: public fields of scripts, the state of
// engine components; references into the copied hierarchy point at the copies; the rest keeps
// the values a new instance starts with. Delegates (runtime listeners) are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (root.activeInHierarchy)
            {
                Engine.Activate(root);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, false, source.transform.GetType());
            go.m_Active = source.activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            // Script fields count here only when public and not readonly, so private fields marked
            // [SerializeField] are not copied and keep their new-instance values in this stub,
            // unlike Unity, which copies them.
            return f.DeclaringType.Assembly == typeof(Object).Assembly
                || f.IsPublic && !f.IsInitOnly;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags).Where(Serialized))
                {
                    object v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Skip)
                    {
                        f.SetValue(to, v);
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            object mapped;
            if (v is Object)
            {
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            Type type = v.GetType();
            // Values nested past this depth are dropped in this stub: the field keeps its
            // new-instance value and an array slot gets null. Unity's serializer only stops at a
            // depth of ten levels.
            if (v is Delegate || depth > 7)
            {
                return Skip;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth + 1);
                    if (e != Skip)
                    {
                        list.Add(e);
                    }
                }
                return list;
            }
            if (type.Assembly == typeof(Object).Assembly || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
