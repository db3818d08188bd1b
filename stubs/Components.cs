// Plain stand-in for Unity's engine: renderers, camera, animator and audio. State is kept and
// computed; nothing is drawn and nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
    }

    public class Gradient { }

    public class Renderer : Behaviour
    {
        /// <summary>
        /// In Unity, reading material gives the renderer its own copy; here it is a plain field
        /// with a shared default.
        /// </summary>
        public Material material = new Material();
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;

        /// <summary>
        /// In this stub the bounds come from size and the transform's scale, not from the sprite as
        /// in Unity.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)));
            }
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var go in Host.Scene)
                {
                    var cam = go.CompareTag("MainCamera") ? go.GetComponent<Camera>() : null;
                    if (cam && cam.enabled) return cam;
                }
                return null;
            }
        }

        float Aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * Aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / (2f * orthographicSize * Aspect) + 0.5f, (w.y - c.y) / (2f * orthographicSize) + 0.5f, w.z - c.z);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public int fullPathHash => name == null ? 0 : Animator.StringToHash(name);
        /// <summary>
        /// Unity advances this as the state plays. This stub never does, so it keeps the value
        /// passed to Play.
        /// </summary>
        public float normalizedTime { get; internal set; }

        public bool IsName(string stateName) { return name == stateName; }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                names[h] = name;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            StringToHash(stateName);
            layers[layer < 0 ? 0 : layer] = new AnimatorStateInfo { name = stateName, normalizedTime = normalizedTime };
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (names.TryGetValue(stateNameHash, out var stateName)) Play(stateName, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return layers.TryGetValue(layer, out var info) ? info : new AnimatorStateInfo();
        }

        /// <summary>Host: the name of the state last played on a layer (null before any).</summary>
        public string State(int layer) { return GetCurrentAnimatorStateInfo(layer).name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Host: every clip played by any source, one-shots included, in order.</summary>
        public static readonly List<string> heard = new List<string>();

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float time;
        public bool isPlaying { get; private set; }
        bool paused;

        static void Hear(AudioClip c) { if (c) heard.Add(c.name); }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            Hear(clip);
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (paused) isPlaying = true;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip c) { Hear(c); }

        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { Hear(c); }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine
{
    /// <summary>Editor drawing: keeps its colour and draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
