// Stand-in for the Unity engine (no rendering, no physics solver): colliders, renderers and assets
// that only keep their values, particles, camera, input, GUI labels, PlayerPrefs, UI and scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int count;
        [NonSerialized] internal int id = ++count;
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        internal virtual float WorldRadius => 0;
    }

    /// <summary>A sphere at the transform's position, of radius * localScale.x.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// Only the radius and localScale.x count here, while Unity scales a sphere collider by the
        /// largest absolute axis of its world (lossy) scale, parents included.
        /// </summary>
        internal override float WorldRadius => Math.Abs(radius * transform.localScale.x);
    }

    public static class Physics
    {
        /// <summary>Enabled colliders of objects active in the hierarchy whose sphere touches this one.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.Overlap(position, radius);
    }

    public struct ContactPoint
    {
        public Vector3 point;
        /// <summary>Unit vector from the other object's centre towards the receiving one.</summary>
        public Vector3 normal;
    }

    /// <summary>Sent with OnCollisionEnter; it describes the other object.</summary>
    public class Collision
    {
        public GameObject gameObject;
        public Transform transform;
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material shared;
        internal Material own;
        public Material sharedMaterial { get => own ?? shared; set { shared = value; own = null; } }
        /// <summary>This renderer's own material, made on first use from the shared one (or white).</summary>
        public Material material
        {
            get => own ??= shared is null ? new Material() : new Material(shared);
            set => own = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        float[] weights = new float[0];
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) return;
            if (index >= weights.Length) Array.Resize(ref weights, index + 1);
            weights[index] = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        /// <summary>
        /// This is settable in this stub, unlike Unity, where it is read-only and counts the blend
        /// shapes in the mesh data.
        /// </summary>
        public int blendShapeCount { get; set; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public int renderQueue = -1;
        Dictionary<string, string> tags = new Dictionary<string, string>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            renderQueue = source.renderQueue;
            tags = new Dictionary<string, string>(source.tags);
        }
        public void SetOverrideTag(string tag, string value) => tags[tag] = value;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>Keeps its settings; nothing is simulated. Playing lasts until deactivation.</summary>
    public class ParticleSystem : Component
    {
        MinMaxCurve lifetime = new MinMaxCurve(5), rate = new MinMaxCurve(10);
        float speed = 1;
        bool playing;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public void Play() => playing = true;

        public struct MainModule
        {
            readonly ParticleSystem p;
            internal MainModule(ParticleSystem p) { this.p = p; }
            public MinMaxCurve startLifetime { get => p.lifetime; set => p.lifetime = value; }
            public float simulationSpeed { get => p.speed; set => p.speed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem p;
            internal EmissionModule(ParticleSystem p) { this.p = p; }
            public MinMaxCurve rateOverTime { get => p.rate; set => p.rate = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public DepthTextureMode depthTextureMode;
    }

    /// <summary>Editor drawing only: does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum KeyCode { None, Space }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.HeldKeys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; in Unity, width and height give the current screen or window
        /// size in pixels.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Labels are not drawn: their texts are kept in Engine.Labels.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Labels.Add(text);
    }

    /// <summary>Kept in "PlayerPrefs.txt" in the working folder, one "key TAB value" a line, read and
    /// written on every call.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FileName))
                foreach (var line in File.ReadAllLines(FileName))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            return values;
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static float GetFloat(string key, float defaultValue = 0) =>
            Read().TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static void SetFloat(string key, float value)
        {
            var values = Read();
            values[key] = value.ToString(CultureInfo.InvariantCulture);
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(FileName, lines);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        /// <summary>Kept within 0..1, as Unity does.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Only asks: the scene is loaded at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
