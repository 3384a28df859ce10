// Stand-in for the Unity engine (UnityEngine.Object and its helpers): the base of every engine object,
// with Unity's "destroyed compares equal to null", Instantiate (clones a GameObject tree with its
// components and their serialized field values), Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId = 1;
        private readonly int instanceId = nextId++;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return (name ?? "") + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        /// <summary>
        /// worldPositionStays is ignored: the copy always keeps its local position under parent.
        /// Unity does this only when the flag is false.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)Cloner.Clone(original, null);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            // Only the position is applied; the rotation argument is ignored, as it is in the
            // overload below. Unity sets the copy's rotation too.
            if (t != null) t.position = position;
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Cloner.Clone(original, parent);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) t.position = position;
            return clone;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            if (t <= 0f) EngineHost.QueueDestroy(obj);
            else EngineHost.Schedule(Time.time + t, () => EngineHost.QueueDestroy(obj));
        }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object this marks its root persistent. Unity honours DontDestroyOnLoad
            // only for root objects and their components, and warns otherwise.
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    /// <summary>Instantiate: copies a GameObject tree, its components and their serialized fields,
    /// pointing references inside the copied tree at the copies, as Unity does.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, parent, null);
            if (original is Component comp)
            {
                GameObject copy = CloneTree(comp.gameObject, parent, null);
                int index = comp.gameObject.components.IndexOf(comp);
                return copy.components[index];
            }
            if (original is ScriptableObject so)
            {
                Object copy = (Object)Activator.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Here any other object comes back as the original itself. Unity's Instantiate returns
            // a new copy of any Object it is given.
            return original; // assets (Sprite, AudioClip, ...) are shared
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            List<GameObject> sources = new List<GameObject>();
            Collect(source.transform, sources);
            EngineHost.SuspendLifecycle();
            GameObject rootCopy = null;
            try
            {
                foreach (GameObject s in sources)
                {
                    GameObject c = new GameObject(s == source ? s.name + "(Clone)" : s.name, true);
                    c.tag = s.tag;
                    c.layer = s.layer;
                    c.activeSelfValue = s.activeSelf;
                    map[s] = c;
                    map[s.transform] = c.transform;
                    c.transform.localPosition = s.transform.localPosition;
                    c.transform.localScale = s.transform.localScale;
                    c.transform.rotation = s.transform.rotation;
                    if (s == source) rootCopy = c;
                    else c.transform.SetParent((Transform)map[s.transform.parent], false);
                }
                foreach (GameObject s in sources)
                {
                    GameObject c = (GameObject)map[s];
                    foreach (Component sc in s.components)
                    {
                        if (sc is Transform) continue;
                        Component cc = c.AddComponentInternal(sc.GetType(), false);
                        map[sc] = cc;
                    }
                }
                foreach (GameObject s in sources)
                    foreach (Component sc in s.components)
                        if (!(sc is Transform)) CopyFields(sc, (Component)map[sc], map);
                foreach (GameObject s in sources)
                    foreach (Component sc in s.components)
                        if (!(sc is Transform)) SceneWiring.Fill((Component)map[sc]);
                if (parent != null) rootCopy.transform.SetParent(parent, false);
                else EngineHost.AddRoot(rootCopy);
            }
            finally { EngineHost.ResumeLifecycle(); }
            EngineHost.Awaken(rootCopy);
            return rootCopy;
        }

        private static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.children.ToList()) Collect(child, into);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialization.IsSerializedField(f) && !IsEngineState(type)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        // The engine's own components (Text, Image, Animator, ...) keep their whole state in a copy.
        private static bool IsEngineState(Type t) { return t.Assembly == typeof(Object).Assembly; }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type t = value.GetType();
            if (value is Object || t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object o in list) copy.Add(CopyValue(o, map));
                return copy;
            }
            if (value is Delegate) return value;
            // Event fields in a copy start with no listeners. Unity's Instantiate copies the
            // listeners set up in the editor along with the other serialized data.
            if (value is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(t);
            if (value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map);
                return copy;
            }
            if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
