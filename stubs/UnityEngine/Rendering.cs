// Stand-in for the Unity engine: rendering, audio and IMGUI as plain state (nothing is drawn or
// heard); Camera.main and an orthographic WorldToScreenPoint onto Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly List<Shader> known = new List<Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Host side: a shader exists once made with its name.</summary>
        public Shader(string name)
        {
            this.name = name;
            known.Add(this);
        }

        public static Shader Find(string name)
        {
            return known.Find(s => s.name == name && s);
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored here, whereas a Unity Texture2D is created with that
        /// size and reports it.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }

        public float GetFloat(int nameID)
        {
            float v;
            return floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_Material;

        /// <summary>A renderer with no material gets a plain one when asked.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material((Shader)null);
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Mathf.Max(0, value)); }
        }

        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        [NonSerialized] bool playing;
        [NonSerialized] public float time;

        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) ps.playing = true;
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.time = 0f;
            }
        }

        public void Clear() { time = 0f; }

        /// <summary>
        /// This stub adds t to the running time, whereas Unity's Simulate by default restarts the
        /// system and then fast-forwards by t.
        /// </summary>
        public void Simulate(float t) { time += t; }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                {
                    if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        /// <summary>Orthographic: screen x/y in pixels from the camera's view, z the depth along it.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Every camera projects orthographically in this stub, with no perspective and no
            // viewport rect, whereas Unity projects a perspective camera through its field of
            // view.
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float x = (local.x / (orthographicSize * aspect) * 0.5f + 0.5f) * Screen.width;
            float y = (local.y / orthographicSize * 0.5f + 0.5f) * Screen.height;
            return new Vector3(x, y, local.z);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = Color.gray;
    }

    /// <summary>The chosen level is kept in PlayerPrefs, so it survives a restart.</summary>
    public static class QualitySettings
    {
        const string Key = "UnityGraphicsQuality";

        public static int GetQualityLevel() { return PlayerPrefs.GetInt(Key, 0); }

        /// <summary>
        /// The applyExpensiveChanges argument is ignored here; in Unity it decides whether
        /// expensive settings such as anti-aliasing are applied at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            PlayerPrefs.SetInt(Key, index);
        }

    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>Audio as state: a source plays from Play until Stop, or for its clip's length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float endsAt;

        public bool isPlaying
        {
            get { return playing && !paused && (loop || Time.unscaledTime < endsAt); }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            endsAt = Time.unscaledTime + (clip != null ? clip.length : 0f);
        }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        /// <summary>
        /// The volumeScale argument is ignored here; in Unity it scales the one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null) return;
            if (!isPlaying)
            {
                playing = true;
                endsAt = 0f;
            }
            paused = false;
            endsAt = Mathf.Max(endsAt, Time.unscaledTime + oneShot.length);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>IMGUI as state: the labels drawn in the latest OnGUI pass.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            lastLabel = text;
        }

        /// <summary>Host side: the text of the latest label.</summary>
        public static string lastLabel;
    }
}
