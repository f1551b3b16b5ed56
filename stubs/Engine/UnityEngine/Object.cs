// Stand-in for UnityEngine's Object: names, Instantiate's deep clone, Destroy at the end of the frame,
// and a destroyed object comparing equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get { return ownName; }
            set { ownName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Loop.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Here the root of target's hierarchy is kept, even when target is a child object,
            // whereas Unity's DontDestroyOnLoad only works for root GameObjects or components on
            // them.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, (GameObject go) =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        }

        // The clone of a GameObject or of a Component's GameObject; the clone's root has no parent.
        static Object Clone(Object original, Action<GameObject> place)
        {
            // Only a GameObject or a Component can be copied by this stub, and any other Object,
            // such as a Material, fails this cast, whereas Unity's Instantiate also copies such
            // assets.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
            }
            root.name = source.name + "(Clone)";
            if (place != null)
            {
                place(root);
            }
            Loop.Wake(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType());
            map[source] = go;
            go.tag = source.tag;
            go.activeSelf = source.activeSelf;
            source.transform.CopyTo(go.transform);
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Copies the fields the engine would serialize: all of the engine's own, and the game's public
        // or [SerializeField] fields of serializable types. References into the original are re-pointed.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Deep(t);
        }

        static bool Deep(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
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
            Type t = v.GetType();
            if (v is Array)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    list.Add(CloneValue(item, map, depth));
                }
                return list;
            }
            if (Deep(t) && depth < 10)
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, t, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
