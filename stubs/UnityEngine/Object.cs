// Stand-in for Unity's object model: Object (with Unity's "destroyed equals null" rule), GameObject,
// Component, Behaviour and MonoBehaviour. The lifecycle (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy), coroutines and the deferred Destroy are run by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        private string m_Name = "";

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        internal virtual bool IsAlive => !m_Destroyed;

        public static implicit operator bool(Object exists) => (object)exists != null && exists.IsAlive;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null, yNull = (object)y == null;
            if (xNull && yNull) return true;
            if (yNull) return !x.IsAlive;
            if (xNull) return !y.IsAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => m_Name;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Engine.Instantiate(original, parent, instantiateInWorldSpace);
        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, true);

        public static void Destroy(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is T t && c.IsAlive) return t;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is T t && c.IsAlive) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        private Transform m_Transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        // Adding a RectTransform makes it a UI object, as in Unity.
        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        internal GameObject(string name, bool isAsset, bool isUI)
        {
            this.name = name;
            m_IsAsset = isAsset;
            m_Transform = isUI ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed || !m_ActiveSelf) return false;
                var parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            var before = Engine.ActiveStates(this);
            m_ActiveSelf = value;
            Engine.ApplyActivation(before);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T), true);
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.m_ActiveSelf) return;
            foreach (var c in go.m_Components)
                if (c is T t && !c.m_Destroyed) found.Add(t);
            foreach (var child in go.m_Transform.m_Children)
                Collect(child.gameObject, found);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed)
                    Engine.SendMessage(c, methodName, value);
        }

        // By name, or by a path "a/b/c" matched against the end of an object's path; active objects only.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform.parent;
                int i = parts.Length - 2;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        internal override bool IsAlive => !m_Destroyed && m_GameObject != null && !m_GameObject.m_Destroyed;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get => m_GameObject.name;
            set => m_GameObject.name = value;
        }

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject.activeInHierarchy)
                    Engine.SendMessage(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }

        internal bool isActiveAndEnabled => m_Enabled && IsAlive && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.m_Done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Waiting;
        internal double m_WaitUntil;
        internal int m_YieldFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
