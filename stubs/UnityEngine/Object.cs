// Stand-in for Unity's Object: the base of every engine object, with instance ids, Instantiate (a deep copy of the
// object tree whose inner references point at the copies), Destroy and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        private int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;

        private string m_Name;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        public int GetInstanceID() => m_InstanceId;

        /// <summary>
        /// Gives the short type name, as in "Cube (GameObject)", where Unity writes the full one,
        /// as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => $"{name} ({GetType().Name})";

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        public override int GetHashCode() => m_InstanceId;

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneObject(original, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.s_All)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T found)
                {
                    return found;
                }
                foreach (Component c in go.m_Components)
                {
                    if (c is T tc && (!(c is Behaviour b) || b.enabled))
                    {
                        return tc;
                    }
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in GameObject.s_All)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                // Only components are collected here, so asking for GameObject gives an empty
                // array in this stub, while Unity returns the active GameObjects.
                foreach (Component c in go.m_Components)
                {
                    if (c is T tc)
                    {
                        result.Add(tc);
                    }
                }
            }
            return result.ToArray();
        }

        // ---- Instantiate ----

        private static Object CloneObject(Object original, Transform parent)
        {
            if (original is GameObject go)
            {
                return CloneTree(go, parent);
            }
            if (original is Component comp)
            {
                GameObject copy = CloneTree(comp.gameObject, parent);
                int index = comp.gameObject.m_Components.IndexOf(comp);
                return copy.m_Components[index];
            }
            Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<object, object> map = new Dictionary<object, object>();
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CreateShells(original, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            copy.AwakeTree();
            return copy;
        }

        /// <summary>Makes the copies of every object and component of the tree, unlinked, before any field is copied.</summary>
        private static GameObject CreateShells(GameObject original, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform, original.m_ActiveSelf);
            copy.layer = original.layer;
            copy.tag = original.tag;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.CopyLocalFrom(original.transform);
            foreach (Component c in original.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.m_Children)
            {
                GameObject childCopy = CreateShells(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Copies what Unity serializes: in the stand-ins every field, in the game's types the public and
        /// [SerializeField] fields. Other fields keep the values their initialisers gave them.
        /// </summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    if (engine || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false))
                    {
                        fields.Add(f);
                    }
                }
            }
            cached = fields.ToArray();
            s_Fields[type] = cached;
            return cached;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour))
                {
                    continue;
                }
                object value = CopyValue(f.GetValue(from), map, f.DeclaringType.Assembly == typeof(Object).Assembly);
                if (value != s_Skip)
                {
                    f.SetValue(to, value);
                }
            }
        }

        private static readonly object s_Skip = new object();

        /// <summary>
        /// A copy of a serialized value. What Unity would not serialize is skipped in the game's types (the copy keeps
        /// its initial value) and shared in the stand-ins.
        /// </summary>
        private static object CopyValue(object value, Dictionary<object, object> map, bool engine)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            // Delegates are passed on as they are, so in the game's types the copy shares the
            // original's delegate, while Unity does not serialize delegate fields and its copy
            // keeps the field's initial value.
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, true), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, true));
                }
                return copy;
            }
            if ((type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)) && !(value is ICollection))
            {
                object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                // Every field of a struct or [Serializable] class is copied here, private ones
                // included, while Unity copies only the public and [SerializeField] fields of such
                // a type.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fieldValue = CopyValue(f.GetValue(value), map, true);
                    f.SetValue(copy, fieldValue == s_Skip ? f.GetValue(value) : fieldValue);
                }
                return copy;
            }
            return engine ? value : s_Skip;
        }
    }
}
