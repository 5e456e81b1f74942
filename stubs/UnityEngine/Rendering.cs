// Stand-in for Unity's UnityEngine API (Camera, renderers, materials, shaders, textures, sprites,
// Graphics, Canvas, ParticleSystem, Animator), written from what the game's scripts call, not from
// Unity's sources. Nothing is drawn; each keeps what is set on it so a run can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Pinhole camera at its transform with a vertical fieldOfView onto the Screen (800x600);
    /// WorldToScreenPoint and ScreenPointToRay use the same projection.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled Camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.scene)
                    if (go.CompareTag("MainCamera") && go.IsLive)
                        foreach (var c in go.comps) if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
                return null;
            }
        }
        public int pixelWidth => UnityEngine.Screen.width;
        public int pixelHeight => UnityEngine.Screen.height;
        float Focal => pixelHeight * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>x, y in pixels from the bottom left; z = depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var t = transform;
            var p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z, f = Focal;
            return new Vector3(pixelWidth * 0.5f + p.x / z * f, pixelHeight * 0.5f + p.y / z * f, p.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            float f = Focal;
            var dir = new Vector3((position.x - pixelWidth * 0.5f) / f, (position.y - pixelHeight * 0.5f) / f, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>Stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Keeps every property set on it, by property id.</summary>
    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        static readonly int ColorId = Shader.PropertyToID("_Color"), MainTexId = Shader.PropertyToID("_MainTex");
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
        }
        public Material() : this((Shader)null) { }

        T Get<T>(int id, T def) => props.TryGetValue(id, out var v) && v is T t ? t : def;
        public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }
        public Texture mainTexture { get => GetTexture(MainTexId); set => SetTexture(MainTexId, value); }
        public void SetColor(string name, Color value) => props[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => props[id] = value;
        public Color GetColor(string name) => Get(Shader.PropertyToID(name), Color.white);
        public Color GetColor(int id) => Get(id, Color.white);
        public void SetFloat(string name, float value) => props[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => props[id] = value;
        public float GetFloat(string name) => Get(Shader.PropertyToID(name), 0f);
        public float GetFloat(int id) => Get(id, 0f);
        public void SetTexture(string name, Texture value) => props[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => props[id] = value;
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name), null);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public void SetTextureOffset(string name, Vector2 value) => offsets[Shader.PropertyToID(name)] = value;
        public void SetTextureOffset(int id, Vector2 value) => offsets[id] = value;
        public Vector2 GetTextureOffset(string name) => GetTextureOffset(Shader.PropertyToID(name));
        public Vector2 GetTextureOffset(int id) => offsets.TryGetValue(id, out var v) ? v : Vector2.zero;
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

    /// <summary>Stand-in sprite: a name; made with new Sprite { name = ... }.</summary>
    public sealed class Sprite : Object { }

    public static class Graphics
    {
        /// <summary>Stand-in only: the material most recently passed to Blit, and how many Blits ran.</summary>
        public static Material LastBlitMaterial;
        public static int BlitCount;
        public static void Blit(Texture source, RenderTexture dest, Material mat) { LastBlitMaterial = mat; BlitCount++; }
    }

    /// <summary>.material gives this renderer its own copy on first access; .sharedMaterial is the shared one.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [NonSerialized] bool instanced;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material();
                    instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; instanced = false; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    /// <summary>Plays on enable when playOnAwake; keeps isPlaying / isPaused.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        [NonSerialized] bool playing, paused;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public void Play() { playing = true; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void Stop() { playing = false; paused = false; }
        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();
    }

    public class AnimationClip : Object { }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }

    /// <summary>Clip overrides by original clip name over a base controller.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        RuntimeAnimatorController baseController;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => baseController;
            set
            {
                // An override of an override is flattened onto the root controller.
                if (value is AnimatorOverrideController aoc)
                {
                    foreach (var p in aoc.overrides) if (!overrides.ContainsKey(p.Key)) overrides[p.Key] = p.Value;
                    value = aoc.baseController;
                }
                baseController = value;
                animationClips = value != null ? value.animationClips : new AnimationClip[0];
            }
        }
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var c) ? c : Array.Find(animationClips, a => a != null && a.name == name);
            set => overrides[name] = value;
        }
    }

    /// <summary>Keeps the current state (Play), its history and the int parameters set on it.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>Stand-in only: the state last passed to Play (null before any).</summary>
        [NonSerialized] public string currentState;
        /// <summary>Stand-in only: every state change, in order (playing the current state again adds nothing).</summary>
        [NonSerialized] public readonly List<string> stateHistory = new List<string>();
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (currentState != stateName) stateHistory.Add(stateName);
            currentState = stateName;
        }
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }
}
