// Stand-in for the Unity engine's player loop: the scene's root objects, the life cycle (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke on simulated time,
// delayed Destroy, and scene loading handed to the host (SceneBuilder). The console host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<float, Action>> scheduled = new List<KeyValuePair<float, Action>>();
        private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        private static int suspended;
        private static int building;
        internal static bool Building { get { return building > 0; } }
        private static string pendingScene;

        /// <summary>Seconds of simulated time one frame lasts.</summary>
        public static float FrameSeconds = 0.05f;
        /// <summary>Builds the named scene's root objects (set by the host).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Told each scene change (the host prints it).</summary>
        public static Action<string> SceneLoaded;
        public static bool QuitRequested;
        public static string ActiveSceneName = "";
        public static int ActiveSceneIndex;
        public static int FrameCount;

        public sealed class InvokeEntry
        {
            public readonly string method;
            public float due;
            public readonly float repeat;
            public InvokeEntry(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
        }

        /// <summary>Back to an empty world, for a new run or a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) DestroyNow(go);
            roots.Clear(); destroyQueue.Clear(); scheduled.Clear(); pendingAwake.Clear();
            suspended = 0; building = 0; pendingScene = null; QuitRequested = false; ActiveSceneName = ""; FrameCount = 0;
            Time.Reset();
            Animator.Controllers.Clear();
        }

        public static IEnumerable<GameObject> Roots() { return roots.Where(r => !r.destroyed).ToList(); }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in Roots())
                foreach (Transform t in root.transform.SelfAndDescendants())
                    if (!t.gameObject.destroyed) yield return t.gameObject;
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static void SuspendLifecycle() { suspended++; }
        internal static void ResumeLifecycle() { suspended--; }

        /// <summary>A prefab: an object outside the scene that only Instantiate copies into it.</summary>
        public static GameObject MakePrefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true) { prefab = true };
            foreach (Type t in components) go.AddComponentInternal(t, false);
            return go;
        }

        /// <summary>While a scene is being built, Awake waits until every object of it exists.</summary>
        public static void BeginScene() { suspended++; building++; }

        public static void EndScene()
        {
            suspended--;
            building--;
            foreach (MonoBehaviour mb in pendingAwake.ToList()) SceneWiring.Fill(mb);
            RunPendingAwakes();
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                pendingAwake.Add(mb);
                if (suspended == 0) RunPendingAwakes();
            }
        }

        internal static void Awaken(GameObject go) { if (suspended == 0) RunPendingAwakes(); }

        private static void RunPendingAwakes()
        {
            while (true)
            {
                pendingAwake.RemoveAll(m => m.gameObject.prefab);
                MonoBehaviour next = pendingAwake.FirstOrDefault(m => m.destroyed || m.gameObject.activeInHierarchy);
                if (next == null) return;
                pendingAwake.Remove(next);
                if (next.destroyed) continue;
                Awake(next);
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            CallLifecycle(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallLifecycle(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (suspended > 0 && active) return;
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeSelf && t != go.transform) continue;
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (c is Animator animator && !active) animator.Rebind();
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active)
                    {
                        if (!mb.awoken) { pendingAwake.Remove(mb); Awake(mb); }
                        else if (mb.enabled) CallLifecycle(mb, "OnEnable");
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabled) CallLifecycle(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
            if (active) RunPendingAwakes();
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (!mb.awoken) return;
            CallLifecycle(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void Schedule(float at, Action action) { scheduled.Add(new KeyValuePair<float, Action>(at, action)); }

        public static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                foreach (Transform t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform and logs an error saying to destroy the GameObject instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) CallLifecycle(mb, "OnDisable");
                mb.StopAllCoroutines();
                mb.invokes.Clear();
                if (mb.awoken) CallLifecycle(mb, "OnDestroy");
                pendingAwake.Remove(mb);
            }
            c.destroyed = true;
        }

        public static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        public static void LoadScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Unloads what was not kept with DontDestroyOnLoad and asks the host for the scene.</summary>
        public static void LoadPendingScene()
        {
            while (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject root in roots.ToList()) if (!root.persistent) DestroyNow(root);
                FlushDestroys();
                ActiveSceneName = name;
                SceneLoaded?.Invoke(name);
                BeginScene();
                try { SceneBuilder?.Invoke(name); }
                finally { EndScene(); }
                int index = SceneManagement.SceneManager.GetActiveScene().buildIndex;
                foreach (MonoBehaviour mb in LiveBehaviours()) Messages.Call(mb, "OnLevelWasLoaded", index, false);
            }
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke, Animators, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            LoadPendingScene();
            // Simulated time moves by the fixed FrameSeconds each frame, so deltaTime is the same
            // every frame. In Unity it is the measured length of the last frame.
            Time.Advance(FrameSeconds);
            FrameCount++;
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && IsLive(mb)) { mb.started = true; CallLifecycle(mb, "Start"); }
            foreach (MonoBehaviour mb in live) if (IsLive(mb) && mb.started) CallLifecycle(mb, "Update");
            // Coroutines step only for enabled behaviours on active objects, both here and at the
            // end of the frame. Setting enabled to false therefore pauses them. In Unity a
            // disabled behaviour's coroutines keep running, and only deactivating the GameObject
            // or destroying the behaviour stops them.
            foreach (MonoBehaviour mb in LiveBehaviours()) StepCoroutines(mb, false);
            RunInvokes();
            foreach (Animator a in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToList()) if (!a.destroyed && a.enabled) Guard(() => { a.Tick(Time.deltaTime); return null; });
            foreach (MonoBehaviour mb in live) if (IsLive(mb) && mb.started) CallLifecycle(mb, "LateUpdate");
            foreach (MonoBehaviour mb in LiveBehaviours()) StepCoroutines(mb, true);
            FlushDestroys();
            LoadPendingScene();
        }

        /// <summary>Lets simulated seconds pass, frame after frame.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameSeconds));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>What follows an action from outside the loop (a click): delayed destroys, a scene change.</summary>
        public static void AfterAction()
        {
            FlushDestroys();
            LoadPendingScene();
        }

        private static bool IsLive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.enabled) list.Add(mb);
            }
            return list;
        }

        private static void StepCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            foreach (Coroutine c in mb.coroutines.ToList())
                if (!c.done && c.Ready(endOfFrame)) c.Step();
        }

        private static void RunInvokes()
        {
            float now = Time.time;
            foreach (var entry in scheduled.Where(s => s.Key <= now).ToList())
            {
                scheduled.Remove(entry);
                entry.Value();
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                foreach (InvokeEntry i in mb.invokes.ToList())
                {
                    if (i.due > now || mb.destroyed) continue;
                    if (i.repeat > 0) i.due += i.repeat; else mb.invokes.Remove(i);
                    Messages.Call(mb, i.method, null);
                }
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static void CallLifecycle(MonoBehaviour mb, string method)
        {
            Type type = mb.GetType();
            if (!methodCache.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methodCache[(type, method)] = m;
            }
            if (m == null) return;
            object result = Guard(() => m.Invoke(mb, null));
            if (result is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }

        /// <summary>Runs game code as the engine does: an exception is logged and the loop goes on.</summary>
        public static object Guard(Func<object> action)
        {
            try { return action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
    }
}
