// Stand-in for the Unity engine: objects, game objects, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            Engine.suspended++;
            GameObject copy = Clone.Hierarchy(source, map);
            copy.name = source.name + "(Clone)";
            if (parent == null)
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            else
            {
                copy.transform.SetParent(parent, false);
            }
            Engine.suspended--;
            Engine.Activated(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                Engine.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Only the keep flag is set, with no check that the object is a root; Unity applies
        /// DontDestroyOnLoad only to root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
                go.keep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keep;
        internal bool asset;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return activeSelfValue && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy)
                Engine.Activated(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform)
            {
                ((Transform)c).Take(transform);
                components[0] = c;
                c.owner = this;
                return c;
            }
            Attach(c);
            if (activeInHierarchy)
                Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    return (T)(object)c;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        // The object itself, then its children depth first; below it, active ones only unless
        // asked (the scripts look into panels before they show them).
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            foreach (Component c in go.components)
                if (c is T && !c.destroyed)
                    list.Add((T)(object)c);
            foreach (Transform child in go.transform.children)
                if (includeInactive || child.gameObject.activeSelf)
                    Collect(child.gameObject, includeInactive, list);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && !go.destroyed && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        internal virtual void OnActivated()
        {
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Inactive objects on the way up are searched too; Unity's GetComponentInParent without
        /// includeInactive returns components on active objects only.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// This is a plain field, so setting it calls no OnEnable or OnDisable, while Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(c => c.owner == this && c.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.coroutines.Remove(routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Instantiate: copies a hierarchy with the serialized fields of each component, pointing
    // references inside the copied hierarchy at the copies, as Unity does.
    static class Clone
    {
        internal static GameObject Hierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = Build(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Behaviour)
                    ((Behaviour)pair.Value).enabled = ((Behaviour)pair.Key).enabled;
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfValue = source.activeSelfValue };
            if (source.transform is RectTransform)
                copy.AddComponent<RectTransform>();
            Transform.CopyPlacement(source.transform, copy.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                Build(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f))
                        f.SetValue(to, Value(f.GetValue(from), map));
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy; for a field of a [Serializable] class, Unity
            // puts a new instance in the copy instead.
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            }
            if (v is Delegate)
                return null;
            if (v is Array)
            {
                var a = (Array)v;
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Value(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v)
                    list.Add(Value(item, map));
                return list;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other reference, such as a dictionary or a class without [Serializable], is
            // shared by the original and the copy; Unity does not serialize such fields, so its
            // copy keeps the value the new component's initializers give.
            return v;
        }
    }
}
