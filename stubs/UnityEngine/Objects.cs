// Engine stand-in for Unity's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Message methods are found by reflection; the frame loop is EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        internal int creationOrder = EngineHost.NextOrder();
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return creationOrder; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        /// <summary>Deferred to the end of the frame in which the delay has passed.</summary>
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type t)
        {
            var list = new List<Object>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (t.IsAssignableFrom(typeof(GameObject))) list.Add(go);
                foreach (Component c in go.components)
                    if (t.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        /// <summary>
        /// Any string can be stored as a tag in this stub with no check, whereas Unity throws when
        /// a tag is assigned that is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            EngineHost.Register(this);
            if (withTransform) AddComponentInternal(typeof(Transform), true);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transform.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            foreach (GameObject go in transform.SelfAndDescendants().Select(t => t.gameObject).ToList())
            {
                if (go != this && !go.activeSelfValue) continue;
                if (now) go.Activate(); else go.Deactivate();
            }
        }

        internal void Activate()
        {
            if (!activeInHierarchy || EngineHost.loading) return;
            foreach (Component c in components.ToList())
            {
                c.Wake();
                if (c is Behaviour b) b.NotifyEnabled();
            }
        }

        internal void Deactivate()
        {
            foreach (Component c in components.ToList())
            {
                if (c is Behaviour b) b.NotifyDisabled();
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            // As in Unity, a game object has one Transform and cannot be given another.
            if (t == typeof(Transform)) { Debug.LogError("Can't add component 'Transform': " + name + " already has one"); return null; }
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            return AddComponentInternal(t, false);
        }

        internal Component AddComponentInternal(Type t, bool isTransform)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.owner = this;
            Serialization.ApplyDefaults(c);
            components.Add(c);
            if (!isTransform && activeInHierarchy && !EngineHost.loading)
            {
                c.Wake();
                if (c is Behaviour b) b.NotifyEnabled();
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c)); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Messages.SendTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy && Messages.SendTo(t.gameObject, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

        internal void Wake()
        {
            if (awoken || destroyed) return;
            awoken = true;
            if (this is MonoBehaviour) { Serialization.ApplyDefaults(this); CallMessage("Awake"); }
        }

        internal bool CallMessage(string method, object arg = null) { return Messages.Call(this, method, arg); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type t) { return owner.GetComponent(t); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (Transform tr in transform.SelfAndDescendants())
            {
                if (!includeInactive && !tr.gameObject.activeInHierarchy) continue;
                list.AddRange(tr.gameObject.components.Where(c => !c.destroyed && t.IsInstanceOfType(c)));
            }
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && !o)) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { owner.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (owner == null || !owner.activeInHierarchy || EngineHost.loading || !awoken) return;
                if (value) NotifyEnabled(); else NotifyDisabled();
            }
        }
        internal bool enableSent;
        internal void NotifyEnabled()
        {
            if (!enabledValue || enableSent || destroyed || !awoken) return;
            enableSent = true;
            CallMessage("OnEnable");
        }
        internal void NotifyDisabled()
        {
            if (!enableSent || destroyed) return;
            enableSent = false;
            CallMessage("OnDisable");
        }
        public bool isActiveAndEnabled { get { return enabledValue && owner != null && owner.activeInHierarchy; } }
    }

    /// <summary>Handed back by StartCoroutine; a coroutine may yield it to wait for that one.</summary>
    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeTime;
        internal int waitFrame;
        internal bool done;
        internal string methodName;
        internal MonoBehaviour owner;
    }

    public class YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            coroutines.Add(co);
            Coroutines.Advance(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, null));
            co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; coroutines.Clear(); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range surfaces here as the List indexer's ArgumentOutOfRangeException,
        /// while Unity throws a UnityException reporting that the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        /// <summary>
        /// With worldPositionStays, only world position and rotation are restored after
        /// reparenting; Unity also adjusts localScale to keep the object's world scale. Reparenting
        /// here never activates or deactivates the moved subtree, while in Unity moving an object
        /// under an inactive parent (or out from under one) changes its activeInHierarchy and sends
        /// OnDisable or OnEnable accordingly.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position; Quaternion r = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        /// <summary>
        /// Only this transform's own localScale is applied together with the world position and
        /// rotation, so scale on parent transforms is ignored; Unity's TransformPoint applies the
        /// scale of the whole hierarchy. For example, with a parent scaled by 2 and this child at
        /// scale 1, a point one unit along local x lands one unit from the child here, but two
        /// units away in Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(localScale, p); }
        /// <summary>
        /// The inverse also divides by this transform's own localScale only, ignoring parent scale,
        /// unlike Unity, which undoes the full hierarchy's scale. A zero scale component is treated
        /// as 1 here, so that axis passes through unscaled.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / NonZero(localScale.x), l.y / NonZero(localScale.y), l.z / NonZero(localScale.z));
        }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        static float NonZero(float f) { return f == 0f ? 1f : f; }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }
        public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }
        public void Translate(Vector3 translation) { position = position + rotation * translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }
    }

    /// <summary>Finds and calls the message methods (Awake, Update, OnTriggerEnter, SendMessage targets) by reflection.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type cur = t; cur != null && m == null; cur = cur.BaseType)
            {
                m = cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                       .Where(mi => mi.Name == name && !mi.IsGenericMethod)
                       .OrderBy(mi => Math.Abs(mi.GetParameters().Length - args))
                       .FirstOrDefault(mi => mi.GetParameters().Length <= 1 && (args == 1 || mi.GetParameters().Length == 0));
            }
            cache[key] = m;
            return m;
        }

        internal static bool Call(Component c, string name, object arg)
        {
            if (c.destroyed || c.owner == null) return false;
            MethodInfo m = Find(c.GetType(), name, arg == null ? 0 : 1);
            if (m == null && arg == null) m = Find(c.GetType(), name, 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result;
            try { result = m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        internal static bool SendTo(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && Call(c, name, arg)) any = true;
            return any;
        }
    }

    /// <summary>Steps coroutines: null, numbers and unknown values wait a frame; WaitForSeconds waits simulated time.</summary>
    internal static class Coroutines
    {
        internal static void Advance(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                co.waitFrame = EngineHost.frameCount;
                return;
            }
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        internal static bool IsDue(Coroutine co, bool endOfFrame)
        {
            object y = co.waiting;
            if (endOfFrame) return y is WaitForEndOfFrame;
            if (y is WaitForEndOfFrame) return false;
            if (co.waitFrame == EngineHost.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeTime - 1e-5f;
            if (y is Coroutine other) return other.done;
            if (y is WWW www) return www.isDone;
            return true;
        }
    }
}
