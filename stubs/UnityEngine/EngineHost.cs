// Engine stand-in: the host's part of Unity. It keeps the scene's objects, steps frames (Start,
// Update, coroutines, Invokes, LateUpdate, OnPostRender, end-of-frame coroutines, deferred Destroy,
// scene loads), holds the simulated input, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static int order;
        internal static bool loading;
        internal static int frameCount;
        internal static int pendingScene = -1;

        /// <summary>Exceptions thrown by game scripts during a frame: logged, as Unity does, and kept here.</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        /// <summary>Called after a LoadScene has emptied the scene, so the host can build the new one.</summary>
        public static Action<Scene> sceneLoaded;

        class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }

        internal static int NextOrder() { return ++order; }
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        /// <summary>Clears every object, the clock, input, prefs, the build list and what was recorded.</summary>
        public static void Reset()
        {
            objects.Clear(); destroyQueue.Clear(); invokes.Clear(); errors.Clear();
            loading = false; frameCount = 0; pendingScene = -1; sceneLoaded = null;
            Time.time = 0f; Time.deltaTime = 0f;
            Input.Reset();
            SceneManager.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            UnityEngine.VR.VRSettings.loadedDeviceName = "";
            HostHooks.RaiseReset();
        }

        /// <summary>Objects built between BeginLoad and EndLoad wake (Awake, OnEnable) together, as a loaded scene does.</summary>
        public static void BeginLoad() { loading = true; }
        public static void EndLoad()
        {
            if (!loading) return;
            loading = false;
            foreach (GameObject go in AllObjects()) go.Activate();
        }

        /// <summary>Makes an object a prefab asset: out of the scene (no frames, not found), cloned into it by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants()) objects.Remove(t.gameObject);
            return go;
        }

        public static void SetBuildScenes(params string[] names) { SceneManager.buildScenes = names.ToList(); }
        public static void SetActiveScene(int buildIndex) { SceneManager.activeIndex = buildIndex; }
        public static void SetPersistentDataPath(string path) { Directory.CreateDirectory(path); Application.dataPath = path; }
        public static void SetEditor(bool isEditor) { Application.editor = isEditor; }

        /// <summary>Holds a key (by Unity's name, e.g. "e", "return", "escape") or a button ("Fire1") until Release.</summary>
        public static void Hold(string keyOrButton) { Input.held.Add(keyOrButton.ToLowerInvariant()); }
        public static void Release(string keyOrButton) { Input.held.Remove(keyOrButton.ToLowerInvariant()); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

        /// <summary>
        /// A trigger contact as Unity's physics sends it: the message (OnTriggerEnter, OnTriggerStay,
        /// OnTriggerExit) goes to the trigger's object with the other collider; what a script throws
        /// is logged and kept in errors.
        /// </summary>
        public static void SendTrigger(GameObject trigger, string message, Collider other)
        {
            // Only the trigger's own object receives the message, and no Rigidbody is needed. In
            // Unity both objects in the contact receive it, and one of them must have a Rigidbody.
            Guard(() => trigger.SendMessage(message, other, SendMessageOptions.DontRequireReceiver));
        }

        /// <summary>Runs frames of dt seconds until the given simulated time has passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step(float dt)
        {
            EndLoad();
            frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            Input.BeginFrame();
            HostHooks.RaiseFrame();

            // No FixedUpdate or physics step runs in this frame, unlike Unity, which calls
            // FixedUpdate at its fixed timestep. Trigger contacts happen only through SendTrigger.
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour m in live)
                if (!m.started && m.isActiveAndEnabled && !m.destroyed) { m.started = true; Guard(() => m.CallMessage("Start")); }
            foreach (MonoBehaviour m in live)
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Guard(() => m.CallMessage("Update"));
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour m in Behaviours())
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Guard(() => m.CallMessage("LateUpdate"));
            foreach (MonoBehaviour m in Behaviours())
            {
                Camera cam = m.gameObject.GetComponent<Camera>();
                if (cam != null && cam.enabled && m.isActiveAndEnabled) Guard(() => m.CallMessage("OnPostRender"));
            }
            RunCoroutines(true);

            foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();

            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                foreach (GameObject go in AllObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
                objects.Clear(); destroyQueue.Clear(); invokes.Clear();
                SceneManager.activeIndex = index;
                sceneLoaded?.Invoke(SceneManager.GetActiveScene());
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy)
                          .SelectMany(g => g.components.OfType<MonoBehaviour>())
                          .OrderBy(c => c.creationOrder).ToList();
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { errors.Add(e); Debug.LogError(e.ToString()); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            var all = objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>())
                             .SelectMany(m => m.coroutines.ToList()).ToList();
            foreach (Coroutine co in all)
                if (!co.done && !co.owner.destroyed && Coroutines.IsDue(co, endOfFrame)) Guard(() => Coroutines.Advance(co));
        }

        internal static void AddInvoke(MonoBehaviour m, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = m, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static bool IsInvoking(MonoBehaviour m, string method) { return invokes.Any(i => i.target == m && i.method == method); }
        internal static void CancelInvoke(MonoBehaviour m, string method) { invokes.RemoveAll(i => i.target == m && i.method == method); }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.Where(i => i.at <= Time.time + 1e-5f).OrderBy(i => i.at).ToList())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                Guard(() => i.target.CallMessage(i.method));
            }
        }

        internal static void ScheduleDestroy(Object obj, float at) { destroyQueue.Add((obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) go.Deactivate();
                foreach (Component c in go.components.ToList()) { if (c.awoken) Guard(() => c.CallMessage("OnDestroy")); c.destroyed = true; }
                go.transform.SetParent(null, false);
                go.destroyed = true;
                invokes.RemoveAll(i => i.target.owner == go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole object here. Unity refuses to destroy
                // a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b) Guard(() => b.NotifyDisabled());
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                if (c.awoken) Guard(() => c.CallMessage("OnDestroy"));
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    /// <summary>Lets other stand-ins (SteamVR, Omni) clear their state on reset and read input at each frame.</summary>
    public static class HostHooks
    {
        public static event Action Resetting;
        public static event Action FrameStarting;
        internal static void RaiseReset() { Resetting?.Invoke(); }
        internal static void RaiseFrame() { FrameStarting?.Invoke(); }
    }

    /// <summary>Unity's serialized defaults: empty lists and arrays, new instances of [Serializable] classes.</summary>
    internal static class Serialization
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (Type cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(Behaviour) && cur != typeof(Component) && cur != typeof(Object); cur = cur.BaseType)
                foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static void ApplyDefaults(object target, int depth = 0)
        {
            if (depth > 4) return;
            foreach (FieldInfo f in Fields(target.GetType()).Where(IsSerialized))
            {
                object v = f.GetValue(target);
                Type ft = f.FieldType;
                if (v == null)
                {
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (IsSerializableClass(ft)) { object o = Activator.CreateInstance(ft, true); ApplyDefaults(o, depth + 1); f.SetValue(target, o); }
                }
                else if (v is Array arr && IsSerializableClass(ft.GetElementType()))
                {
                    for (int i = 0; i < arr.Length; i++)
                        if (arr.GetValue(i) == null) arr.SetValue(Activator.CreateInstance(ft.GetElementType(), true), i);
                }
            }
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                   && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }
    }

    /// <summary>Instantiate: clones a hierarchy with its components and points references into the original at the clones.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject go) return CloneHierarchy(go, position, rotation);
            if (original is Component c)
            {
                GameObject clone = CloneHierarchy(c.gameObject, position, rotation);
                int index = c.gameObject.components.IndexOf(c);
                return clone.components[index];
            }
            // MemberwiseClone copies fields shallowly, so a cloned Material shares its colors,
            // floats, textureOffsets and keywords collections with the original, and a change to
            // one shows in both. Unity's Instantiate gives an independent copy.
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.creationOrder = EngineHost.NextOrder();
            return copy;
        }

        static GameObject CloneHierarchy(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = EngineHost.loading;
            EngineHost.loading = true;
            GameObject root = null;
            try
            {
                foreach (Transform t in original.transform.SelfAndDescendants())
                {
                    GameObject src = t.gameObject;
                    var dst = new GameObject(src == original ? src.name + "(Clone)" : src.name, false);
                    dst.tag = src.tag; dst.layer = src.layer; dst.activeSelfValue = src.activeSelfValue;
                    map[src] = dst;
                    foreach (Component sc in src.components)
                    {
                        Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                        dc.owner = dst;
                        dst.components.Add(dc);
                        map[sc] = dc;
                    }
                    if (root == null) root = dst;
                }
                foreach (var pair in map.ToList())
                {
                    if (!(pair.Key is Component sc)) continue;
                    var dc = (Component)pair.Value;
                    if (sc is Transform st)
                    {
                        var dt = (Transform)dc;
                        if (st != original.transform) dt.SetParent((Transform)map[st.parentTransform], false);
                        dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
                        continue;
                    }
                    if (sc is Behaviour sb) ((Behaviour)dc).enabled = sb.enabled;
                    bool engineType = sc.GetType().Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in Serialization.Fields(sc.GetType()))
                    {
                        if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!engineType && !Serialization.IsSerialized(f)) continue;
                        f.SetValue(dc, Remap(f.GetValue(sc), map, 0));
                    }
                }
                Transform rt = root.transform;
                rt.position = position ?? original.transform.position;
                rt.rotation = rotation ?? original.transform.rotation;
                rt.localScale = original.transform.localScale;
            }
            finally { EngineHost.loading = wasLoading; }
            if (!wasLoading)
                foreach (Transform t in root.transform.SelfAndDescendants().ToList()) t.gameObject.Activate();
            return root;
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(Remap(e, map, depth + 1));
                return list;
            }
            // Nested [Serializable] objects are copied only while depth is below 4, where array
            // and list levels also count. Deeper ones keep the same reference as in the original,
            // whereas Unity's clone gets its own copies.
            if (depth < 4 && Serialization.IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // Any other reference, such as a Dictionary in a public field, ends up shared by the
            // original and the clone. Unity does not serialize a Dictionary, so its clone keeps
            // the field's own initial value.
            return v;
        }
    }
}
