// Stands in for Unity's built-in components that hold state: renderers, colliders, camera, audio, particles, animator, animation, light.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        bool instanced;
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
        /// <summary>First use makes this renderer's own copies of the shared materials, as the engine does.</summary>
        public Material material
        {
            get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            if (m_Materials.Length == 0) m_Materials = new Material[] { new Material { name = "Default-Material" } };
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) { var m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
    }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh; }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;
    }
    public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }

    public class Rigidbody : Component { public bool isKinematic; public bool useGravity = true; public Vector3 velocity; }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>A 960x640 view; screen and world points map one to one (viewport = screen / size).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main { get { foreach (Camera c in Object.FindObjectsOfType<Camera>()) return c; return null; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return WorldToViewportPoint(p); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return ViewportToWorldPoint(p); }
    }

    /// <summary>Holds its clip and settings; a non-looping clip stops after its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerVolume;
        bool playing, paused;
        double startedAt, pausedAt;

        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (!loop && (clip == null || Time.timeD - startedAt >= clip.length)) { playing = false; return false; }
                return true;
            }
        }
        public float time { get { return playing ? (float)((paused ? pausedAt : Time.timeD) - startedAt) : 0f; } }
        public void Play() { playing = true; paused = false; startedAt = Time.timeD; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.timeD; } }
        public void UnPause() { if (paused) { paused = false; startedAt += Time.timeD - pausedAt; } }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>Plays for its duration (1 s) unless it loops.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake;
        public float startDelay;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float startLifetime = 1f;
        public Color startColor = Color.white;
        public float playbackSpeed = 1f;
        public bool enableEmission = true;
        bool playing, paused;
        double startedAt;

        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (!loop && Time.timeD - startedAt >= duration) { playing = false; return false; }
                return true;
            }
        }
        public bool isStopped { get { return !isPlaying && !paused; } }
        public bool isPaused { get { return paused; } }
        public float time { get { return playing ? (float)(Time.timeD - startedAt) : 0f; } }
        public int particleCount { get { return isPlaying ? 1 : 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true; paused = false; startedAt = Time.timeD;
            if (withChildren) foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false; paused = false;
            if (withChildren) foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Stop(false);
        }
        public void Pause() { paused = true; }
        public void Clear() { }
        public void Simulate(float t) { }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Remembers the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public int currentStateHash { get; private set; }
        public string currentStateName { get; private set; }
        public float normalizedTime { get; private set; }

        public void Play(int stateNameHash, int layer, float normalizedTime) { currentStateHash = stateNameHash; this.normalizedTime = normalizedTime; }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName; currentStateHash = StringToHash(stateName); this.normalizedTime = normalizedTime; }
        public static int StringToHash(string name) { int h = 0; foreach (char c in name ?? "") h = h * 31 + c; return h; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }

    /// <summary>Legacy animation: a clip plays for 1 s unless its wrap mode loops.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        string current;
        double startedAt;
        public bool isPlaying
        {
            get
            {
                if (current == null) return false;
                float len = clip != null ? clip.length : 1f;
                if (wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && Time.timeD - startedAt >= len) { current = null; return false; }
                return true;
            }
        }
        public bool IsPlaying(string name) { return isPlaying && current == name; }
        public bool Play() { return Play(clip != null ? clip.name : ""); }
        public bool Play(string animation) { current = animation ?? ""; startedAt = Time.timeD; return true; }
        public void CrossFade(string animation) { Play(animation); }
        public void Stop() { current = null; }
        public void Stop(string name) { if (current == name) current = null; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }
}
