// Stand-in of the Unity engine: Engine, the stand-in-only driver of the player loop, used by the host and the
// tests. One Step is one frame on a simulated clock advanced by FixedStep, so runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class InvokeEntry
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal double Time;
            internal float Repeat;
            internal bool Cancelled;
        }

        private static readonly object s_Lock = new object();
        private static int s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
        private static int s_Seed = 12345;
        internal static double s_Time;
        private static int s_DeferDepth;
        [ThreadStatic] private static int t_AssetDepth;

        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<Component> s_PendingComponents = new List<Component>();
        private static List<GameObject> s_PendingActivation = new List<GameObject>();
        private static List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static List<Action> s_NextFrame = new List<Action>();
        internal static readonly List<Transform> s_AssetRoots = new List<Transform>();

        #region Driver API

        // Length of one frame on the simulated clock, in seconds (Time.deltaTime).
        public static float FixedStep { get; set; } = 1f / 30f;

        // Number of frames started by Step so far.
        public static int FrameCount { get; private set; }

        // Set by Application.Quit.
        public static bool QuitRequested { get; private set; }

        // Seed of UnityEngine.Random; setting it re-seeds, Reset re-seeds with it.
        public static int RandomSeed
        {
            get => s_Seed;
            set
            {
                s_Seed = value;
                Random.Seed(value);
            }
        }

        // Destroys every object (scenes, DontDestroyOnLoad, assets), forgets registered scenes, prefabs and assets,
        // and puts the clock, Input, Application, Screen and the other settings back to their defaults. FixedStep
        // and RandomSeed are kept (Random is re-seeded with it).
        public static void Reset()
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            List<Transform> roots = new List<Transform>();
            lock (s_Lock)
            {
                foreach (SceneData scene in SceneManager.AllScenes())
                {
                    roots.AddRange(scene.roots);
                }
                roots.AddRange(s_AssetRoots);
            }
            foreach (Transform root in roots)
            {
                try
                {
                    DestroyNow(root.m_GameObject, true);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            lock (s_Lock)
            {
                s_Components.Clear();
                s_PendingComponents.Clear();
                s_PendingActivation = new List<GameObject>();
                s_PendingDestroy = new List<Object>();
                s_AssetRoots.Clear();
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_NextFrame = new List<Action>();
            s_DeferDepth = 0;
            s_Time = 0;
            FrameCount = 0;
            QuitRequested = false;
            Random.Seed(s_Seed);
            SceneManager.ResetState();
            Resources.ResetState();
            Input.ResetDefaults();
            Application.ResetDefaults();
            Screen.ResetDefaults();
            SystemInfo.ResetDefaults();
            QualitySettings.ResetDefaults();
            Cursor.ResetDefaults();
            Debug.isDebugBuild = false;
        }

        // One frame: input edges, pending scene loads and async operations, pending Awake/OnEnable, Start,
        // FixedUpdate, Update, Invoke, coroutines, EngineUpdate hooks, LateUpdate, OnGUI, end-of-frame coroutines,
        // pending destroys; then the clock advances by FixedStep.
        public static void Step()
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            FrameCount++;
            try
            {
                Input.BeginFrame();
                MergePendingComponents();
                RunNextFrameActions();
                FlushActivations();
                RunStarts();
                // Unity calls FixedUpdate zero or more times per frame, once per
                // Time.fixedDeltaTime of elapsed time, but here it runs exactly once in every
                // Step.
                RunFrameMessage(s => s.FixedUpdate);
                RunFrameMessage(s => s.Update);
                RunInvokes();
                RunCoroutines(false);
                RunEngineUpdates();
                RunFrameMessage(s => s.LateUpdate);
                // Unity calls OnGUI once per GUI event, so at least twice a frame (layout and
                // repaint), but here it runs once per Step with no event.
                RunFrameMessage(s => s.OnGUI);
                RunCoroutines(true);
                ProcessPendingDestroys();
                Compact();
            }
            finally
            {
                s_Time += FixedStep;
            }
        }

        // Runs that many frames (fewer if Application.Quit is called).
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        // Steps until the condition holds (checked before each frame and after the last), at most maxFrames frames
        // and no further once Application.Quit is called. Returns whether it held.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                if (QuitRequested)
                {
                    return false;
                }
                Step();
            }
            return condition();
        }

        #endregion

        #region Threads, deferral and assets

        internal static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == s_MainThreadId;

        // While deferred (building a scene or a clone), Awake/OnEnable wait until the whole batch exists.
        internal static void BeginDefer()
        {
            if (IsMainThread)
            {
                s_DeferDepth++;
            }
        }

        internal static void EndDefer()
        {
            if (IsMainThread && --s_DeferDepth == 0)
            {
                FlushActivations();
            }
        }

        // Objects created between BeginAssetMode and EndAssetMode (on this thread) are assets: no scene, no messages.
        internal static void BeginAssetMode() => t_AssetDepth++;
        internal static void EndAssetMode() => t_AssetDepth--;

        internal static void EnqueueNextFrame(Action action)
        {
            lock (s_Lock)
            {
                s_NextFrame.Add(action);
            }
        }

        private static void RunNextFrameActions()
        {
            List<Action> actions;
            lock (s_Lock)
            {
                actions = s_NextFrame;
                s_NextFrame = new List<Action>();
            }
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #endregion

        #region Objects and components

        internal static void InitGameObject(GameObject go, string name, bool rectTransform)
        {
            go.m_Name = name;
            go.m_IsAsset = t_AssetDepth > 0;
            Transform transform = rectTransform ? new RectTransform() : new Transform();
            transform.m_GameObject = go;
            go.m_Transform = transform;
            go.m_Components.Add(transform);
            lock (s_Lock)
            {
                if (go.m_IsAsset)
                {
                    s_AssetRoots.Add(transform);
                }
                else
                {
                    go.m_Scene = SceneManager.RegistrationTarget;
                    go.m_Scene.roots.Add(transform);
                }
            }
            RegisterComponent(transform);
        }

        private static void RegisterComponent(Component component)
        {
            if (component.m_GameObject.m_IsAsset)
            {
                return;
            }
            if (IsMainThread)
            {
                s_Components.Add(component);
            }
            else
            {
                // Unity throws when a GameObject or component is created off the main thread. Here
                // the component is queued instead, and it joins s_Components only when
                // MergePendingComponents next runs on the main thread.
                lock (s_Lock)
                {
                    s_PendingComponents.Add(component);
                }
            }
        }

        private static void MergePendingComponents()
        {
            if (!IsMainThread)
            {
                return;
            }
            lock (s_Lock)
            {
                s_Components.AddRange(s_PendingComponents);
                s_PendingComponents.Clear();
            }
        }

        internal static void AttachComponent(GameObject go, Component component)
        {
            component.m_GameObject = go;
            go.m_Components.Add(component);
            RegisterComponent(component);
            if (!go.m_IsAsset && go.activeInHierarchy)
            {
                RequestActivation(go);
            }
        }

        internal static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rect = new RectTransform();
            rect.m_GameObject = go;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            Vector3 localPosition = old.m_LocalPosition;
            lock (s_Lock)
            {
                List<Transform> siblings = old.SiblingList;
                int index = siblings != null ? siblings.IndexOf(old) : -1;
                if (index >= 0)
                {
                    siblings[index] = rect;
                }
                rect.m_Parent = old.m_Parent;
                rect.m_Children = old.m_Children;
                foreach (Transform child in rect.m_Children)
                {
                    child.m_Parent = rect;
                }
                old.m_Children = new List<Transform>();
                old.m_Parent = null;
                go.m_Components[go.m_Components.IndexOf(old)] = rect;
                go.m_Transform = rect;
                old.m_Destroyed = true;
            }
            rect.SetLocalPosition(localPosition);
            RegisterComponent(rect);
            return rect;
        }

        internal static List<Transform> RootList(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return s_AssetRoots;
            }
            return go.m_Scene?.roots;
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.m_Destroyed || ReferenceEquals(parent, t.m_Parent))
            {
                return;
            }
            if (parent != null && parent.m_Destroyed)
            {
                return;
            }
            for (Transform p = parent; p != null; p = p.m_Parent)
            {
                if (ReferenceEquals(p, t))
                {
                    Debug.LogError("Cannot set the parent of '" + t.name + "': it would create a cycle in the hierarchy.");
                    return;
                }
            }
            GameObject go = t.m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPosition = t.position;
            Quaternion worldRotation = t.rotation;
            Vector3 worldScale = t.lossyScale;
            SceneData scene = go.Scene;
            lock (s_Lock)
            {
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    RootList(go)?.Remove(t);
                }
                t.m_Parent = parent;
                if (parent != null)
                {
                    parent.m_Children.Add(t);
                }
                else
                {
                    go.m_Scene = scene;
                    RootList(go)?.Add(t);
                }
            }
            if (worldPositionStays)
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
                Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
                t.m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            OnHierarchyActiveChanged(go, wasActive);
        }

        private static float Divide(float value, float by) => by == 0f ? value : value / by;

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null || go.m_IsAsset)
            {
                return;
            }
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            lock (s_Lock)
            {
                go.m_Scene?.roots.Remove(go.m_Transform);
                go.m_Scene = SceneManager.s_DontDestroyOnLoad;
                go.m_Scene.roots.Add(go.m_Transform);
            }
        }

        #endregion

        #region Activation

        private static void RequestActivation(GameObject go)
        {
            // Off the main thread Unity throws instead of queueing. Here Awake and OnEnable wait
            // in s_PendingActivation until FlushActivations runs on the main thread, at the end of
            // a deferral or during Step.
            if (!IsMainThread || s_DeferDepth > 0)
            {
                lock (s_Lock)
                {
                    if (!go.m_PendingActivation)
                    {
                        go.m_PendingActivation = true;
                        s_PendingActivation.Add(go);
                    }
                }
                return;
            }
            ActivateTree(go);
        }

        private static void FlushActivations()
        {
            MergePendingComponents();
            while (true)
            {
                List<GameObject> pending;
                lock (s_Lock)
                {
                    if (s_PendingActivation.Count == 0)
                    {
                        return;
                    }
                    pending = s_PendingActivation;
                    s_PendingActivation = new List<GameObject>();
                    foreach (GameObject go in pending)
                    {
                        go.m_PendingActivation = false;
                    }
                }
                foreach (GameObject go in pending)
                {
                    ActivateTree(go);
                }
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (go.m_IsAsset || go.m_Destroyed || wasActive == isActive)
            {
                return;
            }
            if (isActive)
            {
                RequestActivation(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        // Awake (first time only) and OnEnable for the components of an object that is active in the hierarchy,
        // then for its active children.
        private static void ActivateTree(GameObject go)
        {
            if (go.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c.m_Destroyed)
                {
                    continue;
                }
                if (!c.m_Awakened)
                {
                    c.m_Awakened = true;
                    Send(c, Messages.For(c.GetType()).Awake);
                }
                if (c is Behaviour b && b.m_Enabled && !b.m_EnableNotified && !b.m_Destroyed && go.activeInHierarchy)
                {
                    b.m_EnableNotified = true;
                    Send(b, Messages.For(b.GetType()).OnEnable);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    ActivateTree(child.m_GameObject);
                }
            }
        }

        // OnDisable for the enabled behaviours of an object that stopped being active in the hierarchy, and of its
        // children; their coroutines stop.
        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                if (c is Behaviour b && b.m_EnableNotified)
                {
                    b.m_EnableNotified = false;
                    Send(b, Messages.For(b.GetType()).OnDisable);
                }
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    DeactivateTree(child.m_GameObject);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || go == null || go.m_IsAsset || !go.activeInHierarchy)
            {
                return;
            }
            if (b.m_Enabled)
            {
                if (!b.m_Awakened)
                {
                    RequestActivation(go);
                }
                else if (!b.m_EnableNotified)
                {
                    b.m_EnableNotified = true;
                    Send(b, Messages.For(b.GetType()).OnEnable);
                }
            }
            else if (b.m_EnableNotified)
            {
                b.m_EnableNotified = false;
                Send(b, Messages.For(b.GetType()).OnDisable);
            }
        }

        private static object Send(Component c, MethodInfo method, object[] args = null)
        {
            return method == null ? null : Messages.Invoke(c, method, args);
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!CheckDestroyable(obj))
            {
                return;
            }
            lock (s_Lock)
            {
                if (!s_PendingDestroy.Contains(obj))
                {
                    s_PendingDestroy.Add(obj);
                }
            }
        }

        private static bool CheckDestroyable(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return false;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component of '" + obj.name + "' is not permitted. Destroy the GameObject instead.");
                return false;
            }
            bool asset = obj is GameObject g ? g.m_IsAsset : obj is Component c ? c.m_GameObject != null && c.m_GameObject.m_IsAsset : obj.m_IsResourceAsset;
            if (asset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return false;
            }
            return true;
        }

        internal static void DestroyNow(Object obj, bool evenAssets = false)
        {
            if (!evenAssets && !CheckDestroyable(obj))
            {
                return;
            }
            // Unity throws when Destroy or DestroyImmediate is called off the main thread. This
            // stub queues the object, and ProcessPendingDestroys in the next Step destroys it.
            if (!IsMainThread)
            {
                QueueDestroy(obj);
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            if (!go.m_IsAsset)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go);
                }
                SendDestroyTree(go);
                if (go.m_Destroyed)
                {
                    return;
                }
            }
            Transform t = go.m_Transform;
            lock (s_Lock)
            {
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    RootList(go)?.Remove(t);
                }
            }
            t.m_Parent = null;
            MarkDestroyedTree(go);
        }

        private static void SendDestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awakened && !c.m_Destroyed)
                {
                    Send(c, Messages.For(c.GetType()).OnDestroy);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                SendDestroyTree(child.m_GameObject);
            }
        }

        private static void MarkDestroyedTree(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    CancelAllInvokes(mb);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkDestroyedTree(child.m_GameObject);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            GameObject go = c.m_GameObject;
            if (go != null && !go.m_IsAsset)
            {
                if (c is Behaviour b && b.m_EnableNotified)
                {
                    b.m_EnableNotified = false;
                    Send(b, Messages.For(b.GetType()).OnDisable);
                }
                if (c.m_Awakened && !c.m_Destroyed)
                {
                    Send(c, Messages.For(c.GetType()).OnDestroy);
                }
            }
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelAllInvokes(mb);
            }
            c.m_Destroyed = true;
            go?.m_Components.Remove(c);
        }

        private static void ProcessPendingDestroys()
        {
            for (int round = 0; round < 64; round++)
            {
                List<Object> pending;
                lock (s_Lock)
                {
                    if (s_PendingDestroy.Count == 0)
                    {
                        return;
                    }
                    pending = s_PendingDestroy;
                    s_PendingDestroy = new List<Object>();
                }
                foreach (Object obj in pending)
                {
                    if (!obj.m_Destroyed)
                    {
                        DestroyNow(obj, true);
                    }
                }
            }
        }

        // Destroys every object of a scene at once (scene unload).
        internal static void DestroyScene(SceneData scene)
        {
            Transform[] roots;
            lock (s_Lock)
            {
                roots = scene.roots.ToArray();
            }
            foreach (Transform root in roots)
            {
                DestroyNow(root.m_GameObject, true);
            }
            lock (s_Lock)
            {
                s_PendingDestroy.RemoveAll(o => o.m_Destroyed);
            }
        }

        private static void Compact()
        {
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(i => i.Cancelled);
        }

        #endregion

        #region Frame messages

        private static IEnumerable<Component> ActiveComponents()
        {
            int count = s_Components.Count;
            for (int i = 0; i < count && i < s_Components.Count; i++)
            {
                Component c = s_Components[i];
                if (!c.m_Destroyed && c.m_Awakened && c.m_GameObject.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        private static void RunStarts()
        {
            int count = s_Components.Count;
            for (int i = 0; i < count && i < s_Components.Count; i++)
            {
                Component c = s_Components[i];
                if (c.m_Started || !c.m_Awakened || c.m_Destroyed || !c.IsEnabledInternal || !c.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                c.m_Started = true;
                MethodInfo start = Messages.For(c.GetType()).Start;
                if (start != null)
                {
                    object result = Send(c, start);
                    if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.m_Destroyed)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
        }

        private static void RunFrameMessage(Func<Messages.Set, MethodInfo> pick)
        {
            int count = s_Components.Count;
            for (int i = 0; i < count && i < s_Components.Count; i++)
            {
                Component c = s_Components[i];
                if (!c.m_Started || c.m_Destroyed)
                {
                    continue;
                }
                Messages.Set set = Messages.For(c.GetType());
                if (!set.HasFrameMessages)
                {
                    continue;
                }
                MethodInfo method = pick(set);
                if (method != null && c.IsEnabledInternal && c.m_GameObject.activeInHierarchy)
                {
                    Send(c, method);
                }
            }
        }

        private static void RunEngineUpdates()
        {
            float deltaTime = FixedStep;
            int count = s_Components.Count;
            for (int i = 0; i < count && i < s_Components.Count; i++)
            {
                Component c = s_Components[i];
                if (c.m_Destroyed || !c.m_Awakened || !c.IsEnabledInternal || !c.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    c.EngineUpdate(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void SendLevelWasLoaded(int buildIndex)
        {
            Broadcast(m => m.OnLevelWasLoaded, new object[] { buildIndex });
        }

        // Sends a message to the scripts of the active objects (those destroyed on the way get nothing).
        private static void Broadcast(Func<Messages.Set, MethodInfo> message, object[] args = null)
        {
            foreach (Component c in new List<Component>(ActiveComponents()))
            {
                MethodInfo method = message(Messages.For(c.GetType()));
                if (method != null && !c.m_Destroyed)
                {
                    Send(c, method, args);
                }
            }
        }

        internal static void RequestQuit()
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            Broadcast(m => m.OnApplicationQuit);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!owner.IsAlive)
            {
                return null;
            }
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        private static void Resume(Coroutine c)
        {
            if (c.m_Done)
            {
                return;
            }
            c.m_Wait = Coroutine.WaitKind.None;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            if (c.m_Done)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            Wait(c, c.m_Routine.Current);
        }

        private static void Wait(Coroutine c, object yielded)
        {
            c.m_YieldFrame = FrameCount;
            c.m_Async = null;
            c.m_Custom = null;
            switch (yielded)
            {
                case null:
                    c.m_Wait = Coroutine.WaitKind.NextFrame;
                    break;
                case WaitForSeconds seconds:
                    c.m_Wait = Coroutine.WaitKind.Seconds;
                    c.m_ResumeTime = s_Time + seconds.m_Seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.m_Wait = Coroutine.WaitKind.EndOfFrame;
                    break;
                case Coroutine other:
                    if (other.m_Done)
                    {
                        c.m_Wait = Coroutine.WaitKind.NextFrame;
                    }
                    else
                    {
                        c.m_Wait = Coroutine.WaitKind.Coroutine;
                        (other.m_Waiters ??= new List<Coroutine>()).Add(c);
                    }
                    break;
                case AsyncOperation operation:
                    c.m_Wait = Coroutine.WaitKind.Async;
                    c.m_Async = operation;
                    break;
                case CustomYieldInstruction custom:
                    c.m_Wait = Coroutine.WaitKind.Custom;
                    c.m_Custom = custom;
                    break;
                case IEnumerator nested:
                    // Runs as a coroutine of its own (at once, until its first yield); this one waits for its end.
                    Coroutine child = new Coroutine(c.m_Owner, nested);
                    c.m_NestedChild = child;
                    c.m_Wait = Coroutine.WaitKind.Coroutine;
                    child.m_Waiters = new List<Coroutine> { c };
                    s_Coroutines.Add(child);
                    Resume(child);
                    break;
                default:
                    c.m_Wait = Coroutine.WaitKind.NextFrame;
                    break;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_NestedChild = null;
            List<Coroutine> waiters = c.m_Waiters;
            c.m_Waiters = null;
            if (waiters == null)
            {
                return;
            }
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.WaitKind.Coroutine && waiter.m_Owner.IsAlive)
                {
                    Resume(waiter);
                }
            }
        }

        private static void Stop(Coroutine c)
        {
            while (c != null && !c.m_Done)
            {
                c.m_Done = true;
                c.m_Waiters = null;
                Coroutine child = c.m_NestedChild;
                c.m_NestedChild = null;
                c = child;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count && i < s_Coroutines.Count; i++)
            {
                Coroutine c = s_Coroutines[i];
                if (c.m_Done)
                {
                    continue;
                }
                if (!c.m_Owner.IsAlive)
                {
                    Stop(c);
                    continue;
                }
                bool ready;
                if (endOfFrame)
                {
                    ready = c.m_Wait == Coroutine.WaitKind.EndOfFrame;
                }
                else
                {
                    bool later = c.m_YieldFrame < FrameCount;
                    switch (c.m_Wait)
                    {
                        case Coroutine.WaitKind.NextFrame:
                            ready = later;
                            break;
                        case Coroutine.WaitKind.Seconds:
                            ready = later && s_Time >= c.m_ResumeTime - 1e-9;
                            break;
                        case Coroutine.WaitKind.Async:
                            ready = later && c.m_Async.m_IsDone;
                            break;
                        case Coroutine.WaitKind.Custom:
                            ready = later && !KeepWaiting(c.m_Custom);
                            break;
                        default:
                            ready = false;
                            break;
                    }
                }
                if (ready)
                {
                    Resume(c);
                }
            }
        }

        private static bool KeepWaiting(CustomYieldInstruction instruction)
        {
            try
            {
                return instruction.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, owner))
            {
                Stop(routine);
            }
        }

        // Unity stops by name only the coroutines started by name (StartCoroutine(string)); nothing here starts
        // them that way, so no coroutine matches.
        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner))
                {
                    Stop(c);
                }
            }
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = methodName, Time = s_Time + time, Repeat = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (ReferenceEquals(entry.Owner, owner) && entry.Method == methodName)
                {
                    entry.Cancelled = true;
                }
            }
        }

        private static void CancelAllInvokes(MonoBehaviour owner)
        {
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (ReferenceEquals(entry.Owner, owner))
                {
                    entry.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry entry in s_Invokes)
            {
                if (!entry.Cancelled && ReferenceEquals(entry.Owner, owner) && entry.Method == methodName)
                {
                    return true;
                }
            }
            return false;
        }

        // Invoke and InvokeRepeating run on the simulated clock, after Update, even on disabled behaviours.
        private static void RunInvokes()
        {
            int count = s_Invokes.Count;
            for (int i = 0; i < count && i < s_Invokes.Count; i++)
            {
                InvokeEntry entry = s_Invokes[i];
                if (entry.Cancelled)
                {
                    continue;
                }
                if (!entry.Owner.IsAlive)
                {
                    entry.Cancelled = true;
                    continue;
                }
                if (s_Time < entry.Time - 1e-9)
                {
                    continue;
                }
                if (entry.Repeat > 0f)
                {
                    entry.Time += entry.Repeat;
                }
                else
                {
                    entry.Cancelled = true;
                }
                MethodInfo method = Messages.FindParameterless(entry.Owner.GetType(), entry.Method);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(entry.Owner, method);
            }
        }

        #endregion

        #region Finding

        private static List<Transform> AllRoots()
        {
            List<Transform> roots = new List<Transform>();
            lock (s_Lock)
            {
                foreach (SceneData scene in SceneManager.AllScenes())
                {
                    roots.AddRange(scene.roots);
                }
            }
            return roots;
        }

        private static IEnumerable<GameObject> ActiveObjects()
        {
            Stack<Transform> stack = new Stack<Transform>();
            List<Transform> roots = AllRoots();
            for (int i = roots.Count - 1; i >= 0; i--)
            {
                stack.Push(roots[i]);
            }
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.m_GameObject;
                if (go.m_Destroyed || !go.m_ActiveSelf)
                {
                    continue;
                }
                yield return go;
                for (int i = t.m_Children.Count - 1; i >= 0; i--)
                {
                    stack.Push(t.m_Children[i]);
                }
            }
        }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == null)
            {
                return found;
            }
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in ActiveObjects())
                {
                    found.Add(go);
                }
                return found;
            }
            MergePendingComponents();
            foreach (Component c in s_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        // GameObject.Find: active objects only; "a/b/c" is a path of names (a leading "/" anchors it at a root).
        internal static GameObject FindGameObject(string name)
        {
            if (name == null)
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in ActiveObjects())
            {
                if (go.m_Name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.m_GameObject.m_Name != parts[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!rooted || t.m_Parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Unity throws a UnityException for a tag that is not defined in its tag manager. Here any
        /// string is compared, so an unknown tag just gives null.
        /// </summary>
        internal static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in ActiveObjects())
            {
                if (go.m_Tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        #endregion
    }
}
