// Engine stand-in for Unity's built-in components: colliders and Physics.Raycast, rendering
// (recorded, nothing is drawn), lights, cameras, text, animation, sound and particles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>Distance along the ray to this collider, or null when it misses or holds the ray's origin; the ray direction is normalized.</summary>
        internal virtual float? Intersect(Ray ray) { return null; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float? Intersect(Ray ray)
        {
            Transform t = transform;
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 scale = t.lossyScale;
            Vector3 o = inv * (ray.origin - t.position), d = inv * ray.direction;
            Vector3 half = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) * 0.5f;
            Vector3 c = Vector3.Scale(center, scale);
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - half[i], hi = c[i] + half[i];
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo || o[i] > hi) return null; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin >= 0f ? tmin : (float?)null;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override float? Intersect(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            if (q < 0f) return null;
            float disc = b * b - q;
            if (disc < 0f || b > 0f) return null;
            return -b - (float)Math.Sqrt(disc);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }

        /// <summary>The nearest enabled collider of an active object whose layer is in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            var ray = new Ray(origin, direction);
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float? d = c.Intersect(ray);
                if (d.HasValue && d.Value <= maxDistance && d.Value < best)
                {
                    best = d.Value;
                    hit = new RaycastHit { point = ray.GetPoint(d.Value), distance = d.Value, collider = c };
                }
            }
            return !float.IsPositiveInfinity(best);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new Shader carrying the given name, even for a name no shader has.
        /// Unity's Shader.Find returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps what is set on it so tests can read it back.</summary>
    public class Material : Object
    {
        public Shader shader;
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public readonly HashSet<string> keywords = new HashSet<string>();
        public int passesSet;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.textureOffsets) textureOffsets[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string prop) { return colors.TryGetValue(prop, out Color c) ? c : Color.white; }
        public void SetColor(string prop, Color c) { colors[prop] = c; }
        public float GetFloat(string prop) { return floats.TryGetValue(prop, out float f) ? f : 0f; }
        public void SetFloat(string prop, float f) { floats[prop] = f; }
        public Vector2 GetTextureOffset(string prop) { return textureOffsets.TryGetValue(prop, out Vector2 v) ? v : new Vector2(); }
        public void SetTextureOffset(string prop, Vector2 offset) { textureOffsets[prop] = offset; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        /// <summary>
        /// This always returns true and only counts the call. Unity's SetPass returns false when
        /// the pass should not be rendered.
        /// </summary>
        public bool SetPass(int pass) { passesSet++; return true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>The shared materials; material and materials hand out this renderer's own copies.</summary>
        public Material[] sharedMaterials = { new Material((Shader)null) { name = "Default-Material" } };
        [NonSerialized] bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; instanced = false; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public static class DynamicGI
    {
        /// <summary>Recorded per renderer: the last emissive colour set.</summary>
        public static readonly Dictionary<Renderer, Color> emissive = new Dictionary<Renderer, Color>();
        public static void SetEmissive(Renderer renderer, Color color) { emissive[renderer] = color; }
    }

    /// <summary>Immediate-mode drawing: nothing is drawn here.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>Perspective or orthographic projection: (0,0) bottom left, (1,1) top right, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic) return new Vector3(0.5f + l.x / (orthographicSize * aspect) * 0.5f, 0.5f + l.y / orthographicSize * 0.5f, l.z);
            float tanY = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tanX = tanY * aspect;
            if (Math.Abs(l.z) < 1e-6f) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3(0.5f + l.x / (l.z * tanX) * 0.5f, 0.5f + l.y / (l.z * tanY) * 0.5f, l.z);
        }
    }

    public class Canvas : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class Animator : Behaviour
    {
        /// <summary>Recorded in order, e.g. "trigger:Open", "bool:Open=True".</summary>
        public readonly List<string> calls = new List<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) { calls.Add("trigger:" + name); }
        public void SetBool(string name, bool value) { bools[name] = value; calls.Add("bool:" + name + "=" + value); }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>Recorded: the clips played, in order.</summary>
        public readonly List<string> played = new List<string>();
        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                // An unknown clip name makes and stores a new state here. Unity's indexer returns
                // null for a clip the component does not have.
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        /// <summary>
        /// Play without a name records nothing, so it does not make isPlaying true. Once any named
        /// clip has been played, isPlaying stays true for good, whereas Unity's turns false when
        /// the clips end.
        /// </summary>
        public bool Play() { return true; }
        public bool Play(string name) { played.Add(name); return true; }
        public bool isPlaying { get { return played.Count > 0; } }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays nothing; records plays and stops, and is playing until the clip's length has passed unless looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] public int playCount;
        [NonSerialized] public int stopCount;
        [NonSerialized] float startedAt = -1f;
        [NonSerialized] bool playing;

        public void Play() { playing = true; startedAt = Time.time; playCount++; }
        public void Stop() { if (playing) stopCount++; playing = false; }
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                // Pitch is ignored here: the clip counts as finished after clip.length seconds of
                // Time.time at any pitch. In Unity a higher pitch plays the clip faster.
                if (!loop && (clip == null || Time.time - startedAt >= clip.length)) playing = false;
                return playing;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public int playCount;
        [NonSerialized] bool emissionEnabled = true;

        /// <summary>
        /// isPlaying stays true until Stop and duration is never used, whereas in Unity a
        /// non-looping system stops by itself. isPlaying is also a writable field here, where
        /// Unity's is read-only.
        /// </summary>
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() { isPlaying = false; }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>A handle that writes through to its system, as Unity's module structs do.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
    }
}
