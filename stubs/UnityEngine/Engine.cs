// Stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, Destroy, scene
// loads) and Time. Engine itself is not Unity API: its public members are the host-side controls
// that the host program and the tests use to load the first scene, build objects as a scene file
// would, run frames, feed input and focus, and clear everything for a fresh run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Max(0f, value); }
        }

        /// <summary>
        /// Time moves only when the host calls Engine.Frame, by the fixed step chosen there, so
        /// deltaTime never follows the wall clock; in Unity, deltaTime is the measured time between
        /// frames.
        /// </summary>
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = 0f;
            frameCount = 0;
            captureFramerate = 0;
            fixedDeltaTime = 0.02f;
            scale = 1f;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float waitUntil = -1f;
        internal int waitFrame;
        internal Coroutine waitFor;
    }

    /// <summary>A script's message methods, found once per type by reflection (any visibility).</summary>
    sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, Func<MonoBehaviour, object>> byName = new Dictionary<string, Func<MonoBehaviour, object>>();

        public Action<MonoBehaviour> Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnBecameVisible, OnBecameInvisible;
        /// <summary>
        /// Only these messages are looked up. A script's FixedUpdate, OnTriggerExit and collision
        /// messages never run here, while Unity sends them.
        /// </summary>
        public Action<MonoBehaviour, Collider> OnTriggerEnter, OnTriggerStay;
        public Action<MonoBehaviour, bool> OnApplicationFocus;

        public static Messages For(Type type)
        {
            Messages m;
            if (cache.TryGetValue(type, out m)) return m;
            m = new Messages();
            m.Awake = Plain(type, "Awake");
            m.OnEnable = Plain(type, "OnEnable");
            m.Start = Plain(type, "Start");
            m.Update = Plain(type, "Update");
            m.LateUpdate = Plain(type, "LateUpdate");
            m.OnGUI = Plain(type, "OnGUI");
            m.OnDisable = Plain(type, "OnDisable");
            m.OnDestroy = Plain(type, "OnDestroy");
            m.OnBecameVisible = Plain(type, "OnBecameVisible");
            m.OnBecameInvisible = Plain(type, "OnBecameInvisible");
            m.OnTriggerEnter = WithArg<Collider>(type, "OnTriggerEnter");
            m.OnTriggerStay = WithArg<Collider>(type, "OnTriggerStay");
            m.OnApplicationFocus = WithArg<bool>(type, "OnApplicationFocus");
            cache[type] = m;
            return m;
        }

        static MethodInfo Find(Type type, string name, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (mi != null) return mi;
            }
            return null;
        }

        static Func<MonoBehaviour, object> Compile(MethodInfo mi)
        {
            ParameterExpression p = Expression.Parameter(typeof(MonoBehaviour));
            Expression call = Expression.Call(Expression.Convert(p, mi.DeclaringType), mi);
            Expression body = mi.ReturnType == typeof(void)
                ? (Expression)Expression.Block(call, Expression.Constant(null))
                : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<MonoBehaviour, object>>(body, p).Compile();
        }

        static Action<MonoBehaviour> Plain(Type type, string name)
        {
            MethodInfo mi = Find(type, name, Type.EmptyTypes);
            if (mi == null) return null;
            Func<MonoBehaviour, object> f = Compile(mi);
            // A message written as a coroutine (IEnumerator Start) runs as one.
            if (mi.ReturnType == typeof(IEnumerator)) return mb => mb.StartCoroutine((IEnumerator)f(mb));
            return mb => f(mb);
        }

        static Action<MonoBehaviour, T> WithArg<T>(Type type, string name)
        {
            MethodInfo mi = Find(type, name, new Type[] { typeof(T) });
            if (mi == null) return null;
            ParameterExpression p = Expression.Parameter(typeof(MonoBehaviour));
            ParameterExpression a = Expression.Parameter(typeof(T));
            return Expression.Lambda<Action<MonoBehaviour, T>>(Expression.Call(Expression.Convert(p, mi.DeclaringType), mi, a), p, a).Compile();
        }

        /// <summary>Invoke and StartCoroutine by method name: a parameterless method of the script.</summary>
        public static object CallByName(MonoBehaviour mb, string name)
        {
            Type type = mb.GetType();
            string key = type.FullName + ":" + name;
            Func<MonoBehaviour, object> f;
            if (!byName.TryGetValue(key, out f))
            {
                MethodInfo mi = Find(type, name, Type.EmptyTypes);
                f = mi == null ? null : Compile(mi);
                byName[key] = f;
            }
            if (f == null)
            {
                Debug.LogError("Trying to Invoke method: " + type.Name + "." + name + " couldn't be called.");
                return null;
            }
            try
            {
                return f(mb);
            }
            catch (Exception e)
            {
                Engine.Report(e);
                return null;
            }
        }
    }

    public static class Engine
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
            public bool cancelled;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> guiDrawers = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> watchers = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<GameObject> built;
        static int building;
        static string pendingScene;
        static bool dirty;

        /// <summary>Host side: seconds of game time a frame runs (60 frames a second).</summary>
        public static float Step = 1f / 60f;

        /// <summary>Host side: set by Application.Quit; the host's loop ends.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Host side: exceptions thrown by scripts (logged, as Unity does, and counted).</summary>
        public static int ExceptionCount { get; private set; }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ExceptionCount++;
            Debug.LogException(e);
        }

        /// <summary>Host side: destroys everything and clears time, input and screen for a fresh run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            cameras.Clear();
            updaters.Clear();
            lateUpdaters.Clear();
            guiDrawers.Clear();
            watchers.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            timedDestroys.Clear();
            destroyQueue.Clear();
            built = null;
            building = 0;
            pendingScene = null;
            QuitRequested = false;
            ExceptionCount = 0;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Physics.Reset();
            PlayerPrefs.Reload();
            SceneManager.Reset();
        }

        /// <summary>
        /// Host side: runs build with the Awake/OnEnable of the objects it creates held back until it
        /// is done, so their fields are all set first, as a scene file would give them.
        /// </summary>
        public static void Build(Action build)
        {
            if (building == 0) built = new List<GameObject>();
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building > 0) return;
            List<GameObject> list = built;
            built = null;
            foreach (GameObject go in list) go.pendingBuild = false;
            foreach (GameObject go in list)
            {
                if (!go.destroyed && go.activeInHierarchy) WakeObject(go);
            }
        }

        /// <summary>Host side: loads the first scene at once.</summary>
        public static void LoadFirstScene(string name)
        {
            DoLoad(name);
        }

        /// <summary>Host side: focus gained or lost, sent to the active scripts.</summary>
        public static void SetFocus(bool hasFocus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.messages.OnApplicationFocus != null && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    try { mb.messages.OnApplicationFocus(mb, hasFocus); } catch (Exception e) { Report(e); }
                }
            }
        }

        /// <summary>Host side: one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance(Time.captureFramerate > 0 ? 1f / Time.captureFramerate : Step);
            Input.BeginFrame();
            RunStarts();
            // Physics is simulated once per frame over the whole scaled deltaTime, and no
            // FixedUpdate is sent. Unity instead steps physics in fixedDeltaTime steps and sends
            // FixedUpdate before each, which can mean several steps or none in a frame.
            if (Time.deltaTime > 0f) Physics.Simulate(Time.deltaTime);
            RunStarts();
            RunPhase(updaters, m => m.Update);
            RunInvokes();
            RunCoroutines();
            RunPhase(lateUpdaters, m => m.LateUpdate);
            RunPhase(guiDrawers, m => m.OnGUI);
            RunVisibility();
            EndOfFrame();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building > 0)
            {
                go.pendingBuild = true;
                built.Add(go);
            }
        }

        internal static void RegisterComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.messages = Messages.For(mb.GetType());
                behaviours.Add(mb);
                if (mb.messages.Update != null) updaters.Add(mb);
                if (mb.messages.LateUpdate != null) lateUpdaters.Add(mb);
                if (mb.messages.OnGUI != null) guiDrawers.Add(mb);
                if (mb.messages.OnBecameVisible != null || mb.messages.OnBecameInvisible != null) watchers.Add(mb);
            }
            else if (c is Collider) colliders.Add((Collider)c);
            else if (c is Rigidbody) bodies.Add((Rigidbody)c);
            else if (c is Camera) cameras.Add((Camera)c);
        }

        /// <summary>AddComponent outside a build: an active object's new script wakes at once.</summary>
        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.go.pendingBuild || !c.go.activeInHierarchy) return;
            Wake(mb);
        }

        /// <summary>A finished Instantiate: the copy wakes unless it is inactive or part of a build.</summary>
        internal static void Created(GameObject root)
        {
            if (root.pendingBuild || !root.activeInHierarchy) return;
            WakeTree(root);
        }

        static void Send(MonoBehaviour mb, Action<MonoBehaviour> message)
        {
            if (message == null) return;
            try
            {
                message(mb);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, mb.messages.Awake);
            }
            if (mb.enabled && !mb.enabledState && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledState = true;
                if (!mb.started) pendingStart.Add(mb);
                Send(mb, mb.messages.OnEnable);
            }
        }

        static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) Wake(mb);
            }
        }

        static void WakeTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            WakeObject(go);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.go);
        }

        static void SleepTree(GameObject go)
        {
            if (!go.destroyed && go.active) SleepTreeFrom(go);
        }

        /// <summary>SetActive or a new parent: messages go out when activeInHierarchy changed.</summary>
        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (go.pendingBuild || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now)
            {
                WakeTree(go);
            }
            else
            {
                SleepTreeFrom(go);
            }
        }

        /// <summary>OnDisable for the scripts of a tree that was active, from go down.</summary>
        static void SleepTreeFrom(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    Send(mb, mb.messages.OnDisable);
                }
                StopCoroutines(mb, null, null);
            }
            foreach (Transform child in go.transform.children.ToArray()) SleepTree(child.go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.go == null || mb.go.pendingBuild || !mb.awoken || !mb.go.activeInHierarchy) return;
            if (mb.enabled && !mb.enabledState)
            {
                mb.enabledState = true;
                if (!mb.started) pendingStart.Add(mb);
                Send(mb, mb.messages.OnEnable);
            }
            else if (!mb.enabled && mb.enabledState)
            {
                mb.enabledState = false;
                Send(mb, mb.messages.OnDisable);
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Send(mb, mb.messages.Start);
                }
            }
        }

        static void RunPhase(List<MonoBehaviour> list, Func<Messages, Action<MonoBehaviour>> pick)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = list[i];
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.go.activeInHierarchy) continue;
                Send(mb, pick(mb.messages));
            }
        }

        internal static void SendTrigger(Collider own, Collider other, bool enter)
        {
            foreach (Component c in own.go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                Action<MonoBehaviour, Collider> handler = enter ? mb.messages.OnTriggerEnter : mb.messages.OnTriggerStay;
                if (handler == null) continue;
                try { handler(mb, other); } catch (Exception e) { Report(e); }
            }
        }

        static void RunVisibility()
        {
            Camera cam = Camera.main;
            int count = watchers.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = watchers[i];
                if (mb.destroyed || !mb.go.activeInHierarchy) continue;
                Renderer r = mb.GetComponent<Renderer>();
                bool visible = false;
                if (cam != null && r != null && r.enabled)
                {
                    // Unity sends OnBecameVisible and OnBecameInvisible when a renderer's bounds
                    // come into or leave the view of any camera. Here only the transform's
                    // position is projected through Camera.main, so a large renderer whose
                    // position is off screen counts as invisible.
                    Vector3 p = cam.WorldToScreenPoint(mb.transform.position);
                    visible = p.z >= 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
                }
                if (visible == mb.visibleState) continue;
                mb.visibleState = visible;
                Send(mb, visible ? mb.messages.OnBecameVisible : mb.messages.OnBecameInvisible);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object current = co.routine.Current;
            co.waitUntil = -1f;
            co.waitFor = null;
            co.waitFrame = Time.frameCount;
            if (current is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)current).seconds;
            else if (current is Coroutine) co.waitFor = (Coroutine)current;
            else if (current is IEnumerator) co.waitFor = StartCoroutine(co.owner, (IEnumerator)current);
        }

        static void RunCoroutines()
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                bool ready;
                if (co.waitFor != null) ready = co.waitFor.done;
                else if (co.waitUntil >= 0f) ready = Time.time >= co.waitUntil;
                else ready = Time.frameCount > co.waitFrame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine which, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner != owner) continue;
                if (which != null && co != which) continue;
                if (routine != null && co.routine != routine) continue;
                co.done = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (e.owner == owner && (method == null || e.method == method)) e.cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (!e.cancelled && e.owner == owner && (method == null || e.method == method)) return true;
            }
            return false;
        }

        /// <summary>Invoke fires in scaled time while its script lives, active or not, as in Unity.</summary>
        static void RunInvokes()
        {
            int count = invokes.Count;
            for (int i = 0; i < count; i++)
            {
                InvokeEntry e = invokes[i];
                if (e.cancelled) continue;
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.time < e.at) continue;
                if (e.repeat > 0f) e.at += e.repeat;
                else e.cancelled = true;
                Messages.CallByName(e.owner, e.method);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (t > 0f) timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            dirty = true;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy && !go.pendingBuild) SleepTreeFrom(go);
                DestroyTree(go);
                go.transform.SetParentSilently(null);
                return;
            }
            Component c = obj as Component;
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.enabledState)
                {
                    mb.enabledState = false;
                    Send(mb, mb.messages.OnDisable);
                }
                if (mb != null && mb.awoken) Send(mb, mb.messages.OnDestroy);
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed) Send(mb, mb.messages.OnDestroy);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.go);
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < timedDestroys.Count; i++)
            {
                if (Time.time < timedDestroys[i].Value) continue;
                Destroy(timedDestroys[i].Key, 0f);
                timedDestroys.RemoveAt(i);
                i--;
            }
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in list) DestroyNow(obj);
            }
            if (pendingScene != null) DoLoad(pendingScene);
            if (dirty) Compact();
        }

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        static void DoLoad(string name)
        {
            pendingScene = null;
            SceneManager.Unload();
            // Objects that scripts make while the old scene goes (OnDisable, OnDestroy) go with it.
            for (int pass = 0; pass < 4; pass++)
            {
                List<GameObject> roots = objects.FindAll(g => !g.destroyed && g.transform.m_Parent == null && !g.keepOnLoad);
                if (roots.Count == 0) break;
                foreach (GameObject root in roots) DestroyNow(root);
            }
            destroyQueue.RemoveAll(o => o.destroyed);
            Compact();
            Time.timeSinceLevelLoad = 0f;
            SceneManager.SetActive(name);
            Build(() => SceneManager.RaiseLoaded());
        }

        static void Compact()
        {
            dirty = false;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(o => o.destroyed);
            updaters.RemoveAll(o => o.destroyed);
            lateUpdaters.RemoveAll(o => o.destroyed);
            guiDrawers.RemoveAll(o => o.destroyed);
            watchers.RemoveAll(o => o.destroyed);
            timedDestroys.RemoveAll(p => p.Key.destroyed);
            Physics.Forget();
        }
    }
}
