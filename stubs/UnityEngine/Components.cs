// Stands in for Unity's built-in components that hold state: renderers, colliders, camera, audio, particles, animator.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        bool instanced;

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
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }
    public class BoxCollider : Collider { }

    /// <summary>A 960x640 view; screen and world points map one to one (viewport = screen / size).</summary>
    public class Camera : Behaviour
    {
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>
        /// Unlike Unity, which projects through the camera's position and projection, the point
        /// comes back unchanged and z is never used as a depth.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
    }

    /// <summary>Holds its clip and settings; a non-looping clip stops after its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        bool playing, paused;
        double startedAt;

        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (!loop && (clip == null || Time.timeD - startedAt >= clip.length)) { playing = false; return false; }
                return true;
            }
        }
        public void Play() { playing = true; paused = false; startedAt = Time.timeD; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) paused = true; }
    }

    public class AudioListener : Behaviour { }

    /// <summary>Plays for its duration (1 s) unless it loops.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        bool playing, paused;
        double startedAt;

        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                // Playback ends exactly when duration has passed; Unity keeps isPlaying true while
                // emitted particles are still alive after the duration.
                if (!loop && Time.timeD - startedAt >= duration) { playing = false; return false; }
                return true;
            }
        }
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
    }

    /// <summary>Plays nothing: no state it is told to play is read back.</summary>
    public class Animator : Behaviour
    {
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
    }
}
