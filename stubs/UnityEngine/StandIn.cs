// Not Unity API. Drives the engine stand-in: the frame step (Step), a reset for tests, input
// controls that the player and tests set (read by UnityEngine.Input), records of errors and Quit,
// and the scene bookkeeping behind the lifecycle (Awake, OnEnable, Start, Update, ...).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        // ---- Contract ----

        /// <summary>Destroys every object at once, clears caches, time and input, then raises OnReset.</summary>
        public static event Action OnReset;

        /// <summary>Raised each frame after Update and coroutines, before LateUpdate (arg = Time.deltaTime).</summary>
        public static event Action<float> OnFrame;

        public static Vector3 MousePosition;
        public static bool MouseHeld;
        public static bool MouseDownThisFrame, MouseUpThisFrame;
        public static readonly HashSet<KeyCode> KeysDownThisFrame = new HashSet<KeyCode>();
        public static readonly List<Touch> Touches = new List<Touch>();

        /// <summary>Errors and exceptions logged through Debug (so tests can assert none happened).</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested;

        public const int DefaultSeed = 12345;

        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static bool s_PendingDown, s_PendingUp;
        static double s_FixedAccumulator;
        static bool s_InStep;

        public static void MousePress(Vector2 p)
        {
            MousePosition = p;
            MouseHeld = true;
            s_PendingDown = true;
        }

        public static void MouseMove(Vector2 p) { MousePosition = p; }

        public static void MouseRelease()
        {
            MouseHeld = false;
            s_PendingUp = true;
        }

        /// <summary>GetKeyDown(key) is true during the next Step only.</summary>
        public static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

        /// <summary>Thread-safe: runs the action on the game thread at the start of the next Step.</summary>
        public static void Post(Action action) { s_Posted.Enqueue(action); }

        /// <summary>Sends OnApplicationPause(paused) to every active, enabled MonoBehaviour.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (Live(mb)) SendTo(mb, "OnApplicationPause", paused);
        }

        /// <summary>Gives null serialized object fields of the game components under root a blank
        /// placeholder (see Resources.cs), as the loader does for prefabs.</summary>
        public static void FillPlaceholders(GameObject root) { Resources.FillPlaceholders(root); }

        /// <summary>One frame: posted actions, input edges, fixed steps (FixedUpdate + physics), Start,
        /// Update, coroutines, OnFrame, LateUpdate, camera messages, deferred destroys, input edges cleared.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            if (s_InStep) throw new InvalidOperationException("StandIn.Step called inside a frame");
            s_InStep = true;
            try
            {
                RunPosted();
                if (s_PendingDown) MouseDownThisFrame = true;
                if (s_PendingUp) MouseUpThisFrame = true;
                s_PendingDown = s_PendingUp = false;
                KeysDownThisFrame.UnionWith(s_PendingKeys);
                s_PendingKeys.Clear();

                Time.BeginFrame(deltaTime);
                RunStarts();
                s_FixedAccumulator += Time.deltaTime;
                float fixedStep = Time.fixedDeltaTime;
                // Each Step runs as many fixed steps as the accumulated time covers, with no upper
                // bound. For example, Step(1f) runs 50 passes of FixedUpdate plus physics at 0.02
                // s each. Unity instead caps this catch-up with Time.maximumDeltaTime.
                while (s_FixedAccumulator >= fixedStep - 1e-6)
                {
                    s_FixedAccumulator -= fixedStep;
                    Time.BeginFixed();
                    try
                    {
                        CallAll("FixedUpdate");
                        if (Physics.autoSimulation) Physics.Simulate(fixedStep);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    finally
                    {
                        Time.EndFixed();
                    }
                }
                RunStarts();
                CallAll("Update");
                Coroutine.ResumeAll();
                // Unity destroys after the Update loop, before LateUpdate and rendering.
                RunDestroys();
                if (OnFrame != null)
                    foreach (Action<float> handler in OnFrame.GetInvocationList())
                    {
                        try { handler(Time.deltaTime); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                CallAll("LateUpdate");
                CameraMessages();
                RunDestroys();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Objects.RemoveAll(g => g.m_Destroyed);
            }
            finally
            {
                MouseDownThisFrame = MouseUpThisFrame = false;
                KeysDownThisFrame.Clear();
                s_InStep = false;
            }
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 10 && s_Objects.Count > 0; pass++)
            {
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    {
                        try { DestroyNow(go); }
                        catch (Exception) { }
                    }
                s_Objects.RemoveAll(g => g.m_Destroyed);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            Coroutine.Clear();
            Camera.s_Cameras.Clear();
            Resources.ClearCache();
            Time.Reset();
            s_FixedAccumulator = 0;
            MousePosition = Vector3.zero;
            MouseHeld = MouseDownThisFrame = MouseUpThisFrame = s_PendingDown = s_PendingUp = false;
            KeysDownThisFrame.Clear();
            s_PendingKeys.Clear();
            Touches.Clear();
            Action ignored;
            while (s_Posted.TryDequeue(out ignored)) { }
            lock (Errors) Errors.Clear();
            // Each Reset reseeds UnityEngine.Random with the fixed DefaultSeed, so every run after
            // a reset gets the same random sequence. Unity instead seeds Random differently at
            // each launch.
            Random.InitState(DefaultSeed);
            PlayerPrefs.Unload();
            QuitRequested = false;
            OnReset?.Invoke();
        }

        // ---- Scene bookkeeping (internal) ----

        internal static int s_BuildingPrefab;
        internal static int s_SuspendLifecycle;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, Message>> s_Messages = new Dictionary<Type, Dictionary<string, Message>>();

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void Attached(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) s_Behaviours.Add(mb);
            c.StandInAttached();
        }

        /// <summary>Scene objects (not prefabs) still alive, in creation order.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed) yield return go;
        }

        /// <summary>Active objects (GameObjects or components) of a type, for FindObjectsOfType.</summary>
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }

        static bool Live(MonoBehaviour mb) { return mb.m_EnabledCalled && !mb.m_Destroyed; }

        // ---- Lifecycle ----

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                SendTo(mb, "Awake", null);
            }
            EnabledChanged(mb);
        }

        /// <summary>Awake (first time) and OnEnable for the behaviours of the active part of the tree.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (s_SuspendLifecycle > 0 || go.m_IsPrefab || go.m_Destroyed || !go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) AwakeAndEnable(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                ActivateTree(child.m_GameObject);
            }
        }

        /// <summary>OnDisable and coroutine stop for the part of the tree that was active.</summary>
        static void DeactivateTree(GameObject go, bool root)
        {
            if (go.m_Destroyed || (!root && !go.m_ActiveSelf)) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                Coroutine.Stop(mb, x => true);
                SetLive(mb, false);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                DeactivateTree(child.m_GameObject, false);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (s_SuspendLifecycle > 0 || go.m_IsPrefab) return;
            if (nowActive) ActivateTree(go);
            else DeactivateTree(go, true);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_Awoken || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            SetLive(mb, mb.m_Enabled);
        }

        /// <summary>OnEnable or OnDisable when the behaviour's live state changes.</summary>
        static void SetLive(MonoBehaviour mb, bool live)
        {
            if (mb.m_EnabledCalled == live) return;
            mb.m_EnabledCalled = live;
            SendTo(mb, live ? "OnEnable" : "OnDisable", null);
        }

        // ---- Destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = new List<Object>();
                float now = Time.time;
                s_PendingDestroy.RemoveAll(p =>
                {
                    if (p.Value > now + 1e-5f) return false;
                    due.Add(p.Key);
                    return true;
                });
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutine.Stop(mb, x => true);
                    SetLive(mb, false);
                    if (mb.m_Awoken) SendTo(mb, "OnDestroy", null);
                }
                if (c.m_Destroyed) return;
                c.m_Destroyed = true;
                if (c.m_GameObject != null) c.m_GameObject.m_Components.RemoveAll(x => ReferenceEquals(x, c));
                c.StandInDetached();
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go, true);
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.m_Awoken && !mb.m_Destroyed) SendTo(mb, "OnDestroy", null);
                }
            if (go.m_Destroyed) return;
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.RemoveAll(x => ReferenceEquals(x, go.m_Transform));
            go.m_Transform.m_Parent = null;
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    if (c.m_Destroyed) continue;
                    c.m_Destroyed = true;
                    c.StandInDetached();
                }
            }
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectTree(child.m_GameObject, into);
        }

        // ---- Messages ----

        /// <summary>A message method with what calling it needs.</summary>
        internal sealed class Message
        {
            public MethodInfo method;
            public Type parameterType;
        }

        /// <summary>The method of that name on the runtime type: the most-derived declaration, any
        /// visibility, with no parameter or one (cached per type).</summary>
        internal static Message FindMessage(Type type, string name)
        {
            lock (s_Messages)
            {
                Dictionary<string, Message> byName;
                if (!s_Messages.TryGetValue(type, out byName))
                    s_Messages[type] = byName = new Dictionary<string, Message>();
                Message found;
                if (byName.TryGetValue(name, out found)) return found;
                MethodInfo best = null;
                ParameterInfo[] bestParams = null;
                for (Type t = type; t != null && t != typeof(object) && best == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length > 1) continue;
                        if (best == null || ps.Length < bestParams.Length)
                        {
                            best = m;
                            bestParams = ps;
                        }
                    }
                if (best != null)
                    found = new Message { method = best, parameterType = bestParams.Length == 1 ? bestParams[0].ParameterType : null };
                byName[name] = found;
                return found;
            }
        }

        /// <summary>Invokes the method (passing value if it takes a parameter); an exception is logged.</summary>
        internal static object Call(MonoBehaviour mb, Message m, object value)
        {
            try
            {
                object[] args = null;
                Type pt = m.parameterType;
                if (pt != null)
                    args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
                return m.method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Sends a message; an IEnumerator result runs as a coroutine. False if there is no such method.</summary>
        internal static bool SendTo(MonoBehaviour mb, string name, object value)
        {
            Message m = FindMessage(mb.GetType(), name);
            if (m == null) return false;
            object result = Call(mb, m, value);
            var routine = result as System.Collections.IEnumerator;
            if (routine != null && !mb.m_Destroyed) mb.StartCoroutine(routine);
            return true;
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && Live(mb)) SendTo(mb, message, null);
        }

        // Start runs once before the first Update; objects made during Start start in the same pass.
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !Live(mb)) continue;
                    mb.m_Started = true;
                    any = true;
                    SendTo(mb, "Start", null);
                }
                if (!any) return;
            }
        }

        static void CameraMessages()
        {
            foreach (Camera cam in Camera.allCameras)
            {
                foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                    foreach (Component c in cam.m_GameObject.m_Components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && Live(mb)) SendTo(mb, message, null);
                    }
            }
        }

        static void RunPosted()
        {
            int n = s_Posted.Count;
            Action a;
            for (int i = 0; i < n && s_Posted.TryDequeue(out a); i++)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
