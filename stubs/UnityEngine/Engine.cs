// Stand-in for Unity's player loop. Not a Unity type: hosts and tests drive the game through it.
// Step() runs one frame of 1/60 s of simulated time: pending Starts, Updates, coroutines, tweens,
// physics, audio, then the destroys of that frame. It also keeps the scene's objects, runs the
// lifecycle messages by name with Unity's order, deep-copies objects for Instantiate and fills a
// component's empty serialized references as the editor's UI menu would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame is exactly 1/60 s of simulated time, whereas Unity's frames last as long as
        /// they take to run.
        /// </summary>
        private const float FrameTime = 1f / 60f;

        // Where Resources.Load reads from, and Application.persistentDataPath.
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-save");

        // The pointer device: whoever drives the game sets these; Input reads them each frame.
        public static Vector3 MousePosition;
        public static bool MouseButton;

        // Exceptions and errors logged since the last Reset.
        public static readonly List<string> Errors = new List<string>();
        internal static int FrameCount { get; private set; }

        internal static readonly List<Transform> Roots = new List<Transform>();
        private static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> sPendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<Object> sToDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, List<FieldInfo>> sSerialized = new Dictionary<Type, List<FieldInfo>>();
        private static int sFillDepth;

        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var mb in sPendingStart.ToArray())
            {
                if (!mb.IsAlive) { sPendingStart.Remove(mb); continue; }
                if (!mb.isActiveAndEnabled) continue;
                sPendingStart.Remove(mb);
                mb.m_Started = true;
                SendMessage(mb, "Start", null);
            }
            foreach (var mb in sBehaviours.ToArray())
                if (mb.m_Started && mb.isActiveAndEnabled) SendMessage(mb, "Update", null);
            RunCoroutines();
            DG.Tweening.TweenRunner.Step(Time.deltaTime, Time.unscaledDeltaTime);
            // Physics moves here after Update and the coroutines, once per frame with that frame's
            // delta. In Unity the physics step runs before Update, so here an Update sees the
            // physics state left by the previous Step.
            Physics2D.Step(Time.deltaTime);
            AudioSource.StepAll(Time.deltaTime);
            while (sToDestroy.Count > 0)
            {
                var batch = sToDestroy.ToArray();
                sToDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void SendApplicationQuit()
        {
            foreach (var mb in sBehaviours.ToArray())
                if (mb.IsAlive && mb.m_Awoken) SendMessage(mb, "OnApplicationQuit", null);
        }

        // Forgets the whole scene and every stand-in's state, as a fresh start of the player.
        public static void Reset()
        {
            foreach (var go in sObjects) go.m_Destroyed = true;
            sObjects.Clear();
            Roots.Clear();
            sBehaviours.Clear();
            sPendingStart.Clear();
            sCoroutines.Clear();
            sToDestroy.Clear();
            Errors.Clear();
            FrameCount = 0;
            MousePosition = Vector3.zero;
            MouseButton = false;
            Time.Reset();
            Input.BeginFrame();
            Resources.Reset();
            Camera.sMain = null;
            DG.Tweening.TweenRunner.Reset();
            Physics2D.Reset();
            AudioSource.Reset();
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            Errors.Add(text);
            Console.WriteLine(text);
        }

        internal static void LogError(string text)
        {
            Errors.Add(text);
            Console.WriteLine(text);
        }

        // ---- scene registry ----

        internal static void Register(GameObject go)
        {
            if (go.m_IsAsset) return;
            sObjects.Add(go);
            Roots.Add(go.transform);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !Roots.Contains(go.transform)) Roots.Add(go.transform);
        }

        internal static void RemoveRoot(GameObject go) => Roots.Remove(go.transform);

        internal static List<GameObject> SceneObjects()
        {
            var live = new List<GameObject>();
            foreach (var go in sObjects)
                if (!go.m_Destroyed) live.Add(go);
            return live;
        }

        // ---- messages ----

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (sMessages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { found = m; break; }
                if (found != null) break;
            }
            sMessages[(type, name)] = found;
            return found;
        }

        internal static void SendMessage(Component c, string name, object arg)
        {
            var m = FindMessage(c.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(m.IsStatic ? null : c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // A Start or message written as a coroutine is started as one, as Unity does.
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        // ---- activation and lifecycle ----

        internal static List<(GameObject, bool)> ActiveStates(GameObject go)
        {
            var states = new List<(GameObject, bool)>();
            Walk(go, g => states.Add((g, g.activeInHierarchy)));
            return states;
        }

        private static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.m_Children.ToArray()) Walk(child.gameObject, action);
        }

        internal static void ApplyActivation(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                if (now) BecameActive(go);
                else BecameInactive(go);
            }
        }

        private static void BecameActive(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !go.activeInHierarchy) continue;
                if (!mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    SendMessage(mb, "Awake", null);
                }
                if (mb.enabled && mb.IsAlive && go.activeInHierarchy) SendMessage(mb, "OnEnable", null);
                if (!mb.m_Started && !sPendingStart.Contains(mb)) sPendingStart.Add(mb);
            }
        }

        private static void BecameInactive(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.m_Awoken) continue;
                if (mb.enabled) SendMessage(mb, "OnDisable", null);
                StopCoroutines(mb);
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            // Unity's AddComponent leaves unset reference fields null. Here the fields of a
            // component from the game's own code are filled first (see FillSerializedFields), so
            // the Awake and OnEnable below already see them. The parts of a menu-made Button are
            // added with fill off.
            if (fill) FillSerializedFields(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset)
            {
                sBehaviours.Add(mb);
                if (go.activeInHierarchy)
                {
                    mb.m_Awoken = true;
                    SendMessage(mb, "Awake", null);
                    if (mb.enabled && mb.IsAlive) SendMessage(mb, "OnEnable", null);
                    sPendingStart.Add(mb);
                }
            }
            return c;
        }

        // ---- serialized fields ----

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (sSerialized.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            sSerialized[type] = list;
            return list;
        }

        internal static bool IsGameType(Type type) => type.Assembly != typeof(Engine).Assembly;

        // Each null serialized reference of a Component or GameObject type gets the object named after
        // the field below it, made (if it is not there yet) as the editor's UI menu makes that type.
        internal static void FillSerializedFields(Component c)
        {
            if (!IsGameType(c.GetType()) || sFillDepth > 8) return;
            sFillDepth++;
            try
            {
                foreach (var f in SerializedFields(c.GetType()))
                {
                    var ft = f.FieldType;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    if (f.GetValue(c) is Object existing && (object)existing != null) continue;
                    var value = MakeChildFor(c.gameObject, f.Name, ft);
                    if (value != null) f.SetValue(c, value);
                }
            }
            finally
            {
                sFillDepth--;
            }
        }

        internal static object MakeChildFor(GameObject parent, string name, Type type)
        {
            if (type.IsAbstract && type != typeof(Transform)) return null;
            var child = FindDescendant(parent.transform, name)?.gameObject;
            if (child == null)
            {
                child = new GameObject(name, parent.m_IsAsset, true);
                child.transform.SetParent(parent.transform, false);
            }
            return ComponentOn(child, type);
        }

        // The nearest object of that name below t (breadth first), as the editor would have wired it.
        private static Transform FindDescendant(Transform t, string name)
        {
            var queue = new Queue<Transform>(t.m_Children);
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                if (c.name == name) return c;
                foreach (var child in c.m_Children) queue.Enqueue(child);
            }
            return null;
        }

        // asMenu: a Button made as the editor's UI menu makes it, with its Image and a child text.
        internal static object ComponentOn(GameObject go, Type type, bool asMenu = true)
        {
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (var c in go.m_Components)
                if (type.IsInstanceOfType(c)) return c;
            if (type.IsAbstract) return null;
            if (type == typeof(UI.Button) && asMenu)
            {
                AddComponent(go, typeof(UI.Image), false);
                var button = AddComponent(go, typeof(UI.Button), false);
                var label = new GameObject("Text (TMP)", go.m_IsAsset, true);
                label.transform.SetParent(go.transform, false);
                AddComponent(label, typeof(TMPro.TextMeshProUGUI), false);
                return button;
            }
            return AddComponent(go, type, true);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            Advance(co);
            if (!co.m_Done) sCoroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in sCoroutines)
                if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        private static void RunCoroutines()
        {
            foreach (var co in sCoroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!co.m_Owner.IsAlive || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (co.m_YieldFrame >= FrameCount || !Ready(co)) continue;
                Advance(co);
            }
            sCoroutines.RemoveAll(c => c.m_Done);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_Waiting)
            {
                case WaitForSeconds _: return Time.sTime + 1e-6 >= co.m_WaitUntil;
                case WaitForSecondsRealtime _: return Time.sRealtime + 1e-6 >= co.m_WaitUntil;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes in the next Step, whatever its type, because
                // Advance has already pushed IEnumerators and the frame check in RunCoroutines
                // holds the rest for one frame. Unity gives its other yield instructions, such as
                // the end-of-frame and fixed-update waits, their own resume points.
                default: return true;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Waiting = y;
                co.m_YieldFrame = FrameCount;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.sTime + w.m_Seconds;
                else if (y is WaitForSecondsRealtime r) co.m_WaitUntil = Time.sRealtime + r.m_Seconds;
                return;
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, bool immediate)
        {
            if (!obj) return;
            if (immediate) DestroyNow(obj);
            else if (!sToDestroy.Contains(obj)) sToDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Walk(go, all.Add);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                        {
                            if (mb.enabled && g.activeInHierarchy) SendMessage(mb, "OnDisable", null);
                            SendMessage(mb, "OnDestroy", null);
                        }
                var t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else Roots.Remove(t);
                foreach (var g in all)
                {
                    g.m_Destroyed = true;
                    foreach (var c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
                sObjects.RemoveAll(g => g.m_Destroyed);
                sBehaviours.RemoveAll(b => b.m_Destroyed);
            }
            else if (obj is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error instead; here destroying
                // a Transform destroys its whole GameObject.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) SendMessage(mb, "OnDisable", null);
                    SendMessage(mb, "OnDestroy", null);
                    StopCoroutines(mb);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                if (c is MonoBehaviour b) sBehaviours.Remove(b);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is ScriptableObject so) return so.Clone();
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
                foreach (var f in SerializedFields(from.GetType()))
                {
                    if (f.FieldType.IsSubclassOf(typeof(Delegate))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            if (worldPositionStays && source.transform.parent != null)
            {
                clone.transform.localScale = source.transform.lossyScale;
                clone.transform.localEulerAngles = source.transform.eulerAngles;
                clone.transform.localPosition = source.transform.position;
            }
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            Walk(clone, g => { if (g.activeInHierarchy) BecameActive(g); });
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, false, source.transform is RectTransform);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add((source.transform, go.transform));
            foreach (var c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (copy is MonoBehaviour mb) sBehaviours.Add(mb);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.m_Children)
            {
                if (child.gameObject.m_Destroyed) continue;
                var childClone = CloneTree(child.gameObject, map, pairs);
                Roots.Remove(childClone.transform);
                childClone.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childClone.transform);
            }
            return go;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType:
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                }
            }
            var type = value.GetType();
            // A class not marked Serializable, or a generic type that is not a list such as a
            // Dictionary, is shared here, so the clone's field points at the original's object.
            // Unity does not serialize such fields, so its clone keeps the field's own initial
            // value instead.
            if (type.IsValueType || !type.IsSerializable || type.IsGenericType) return value;
            var clone = Activator.CreateInstance(type, true);
            foreach (var f in SerializedFields(type)) f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }
}
