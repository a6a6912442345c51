// Stand-in for the Unity engine (UnityEngine): the host's side of the stand-in. Not Unity API.
// Host drives the player loop the Unity player would run (Frame), presses keys, and holds the
// engine's bookkeeping: live objects, behaviours, coroutines, pending destruction, magic methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<Coroutine> coroutines = new();
        static readonly List<Object> pendingDestroy = new();
        internal static HashSet<KeyCode> keys = new(), pressed = new();

        public static event Action LateFrame;
        public static bool QuitRequested { get; set; }

        public static IEnumerable<GameObject> Roots =>
            objects.Where(g => !g.m_Destroyed && g.transform.m_Parent is null).ToList();

        public static void PressKey(KeyCode key) => pressed.Add(key);

        // One player-loop frame: time, Starts, Updates, coroutines, LateFrame hooks, destruction.
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.timeD += Time.deltaTime;
            keys = pressed;
            pressed = new HashSet<KeyCode>();

            var snapshot = behaviours.ToArray();
            foreach (var b in snapshot)
                if (b.m_Awoken && !b.m_Started && Runs(b)) { b.m_Started = true; Send(b, Msg.Start); }
            foreach (var b in snapshot)
                if (b.m_Started && Runs(b)) Send(b, Msg.Update);

            foreach (var c in coroutines.ToArray())
            {
                if (c.finished) continue;
                if (!c.owner.gameObject.activeInHierarchy) c.Stop();
                else if (c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.finished);

            if (LateFrame != null)
                foreach (Action hook in LateFrame.GetInvocationList())
                    try { hook(); } catch (Exception e) { Debug.LogException(e); }

            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            objects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
            keys = new HashSet<KeyCode>();
        }

        // Destroys every live object at once (without OnDestroy) and puts the loop back to its start.
        public static void Reset()
        {
            foreach (var g in objects)
            {
                foreach (var c in g.components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            foreach (var c in coroutines) c.finished = true;
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            keys = new HashSet<KeyCode>();
            pressed = new HashSet<KeyCode>();
            Time.timeD = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            QuitRequested = false;
        }

        static bool Runs(MonoBehaviour b) => !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;

        // ---- magic methods, found by reflection and cached per type ----
        internal enum Msg { Awake, Start, Update, OnDestroy, OnApplicationQuit }
        /// <summary>
        /// Only these five messages are looked up and sent, so OnEnable, OnDisable, LateUpdate,
        /// FixedUpdate and any other message a script declares never run here, unlike in Unity,
        /// which calls them at their points of the player loop.
        /// </summary>
        static readonly string[] msgNames = Enum.GetNames(typeof(Msg));
        static readonly Dictionary<Type, MethodInfo[]> messages = new();

        static void Send(MonoBehaviour b, Msg msg)
        {
            var type = b.GetType();
            if (!messages.TryGetValue(type, out var methods))
            {
                methods = new MethodInfo[msgNames.Length];
                for (int i = 0; i < methods.Length; i++)
                    for (var t = type; t != typeof(MonoBehaviour) && methods[i] == null; t = t.BaseType)
                        methods[i] = t.GetMethod(msgNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[type] = methods;
            }
            var m = methods[(int)msg];
            if (m == null) return;
            // An iterator Start or other message that returns IEnumerator only has its enumerator
            // created and thrown away here, so its body never runs; Unity instead starts such a
            // Start as a coroutine.
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- creation, activation ----
        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.m_Awoken || b.m_Destroyed) return;
            b.m_Awoken = true;
            Send(b, Msg.Awake);
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb) Awake(mb);
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.activeInHierarchy) AwakeTree(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool wasActiveInHierarchy)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActiveInHierarchy) AwakeTree(go);
            else if (!now && wasActiveInHierarchy) StopTree(go);
        }

        // Unity stops the coroutines of behaviours whose object is deactivated.
        static void StopTree(GameObject go)
        {
            foreach (var c in go.components) if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            foreach (var child in go.transform.m_Children) StopTree(child.gameObject);
        }

        // Raw re-parenting (appends as last child); callers handle activation.
        internal static void Attach(Transform t, Transform parent)
        {
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = parent;
            parent?.m_Children.Add(t);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o)
        {
            if (o is null || o.m_Destroyed || pendingDestroy.Contains(o)) return;
            pendingDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            switch (o)
            {
                case GameObject go:
                    foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToArray()) if (c is not Transform) DestroyComponent(c);
                    Attach(go.transform, null);
                    go.transform.m_Destroyed = true;
                    go.m_Destroyed = true;
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.m_Awoken) Send(mb, Msg.OnDestroy);
            }
            c.m_GameObject.components.Remove(c);
            c.m_Destroyed = true;
        }

        internal static void Quit()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.m_Destroyed) Send(b, Msg.OnApplicationQuit);
            QuitRequested = true;
        }
    }
}
