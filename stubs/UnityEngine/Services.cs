// Stand-in for the Unity engine's components and services the game's scripts call: renderers,
// colliders, bodies, sound, time, input, the camera, raycasts, saved preferences and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>(host) The art's size; bounds scale it by localScale around the object.</summary>
        public Vector3 size = Vector3.one;

        public Bounds bounds { get { return new Bounds(transform.position, Scaled(size, transform.localScale)); } }

        internal static Vector3 Scaled(Vector3 size, Vector3 scale) { return new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z); }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        public Bounds bounds { get { return new Bounds(transform.position, Renderer.Scaled(size, transform.localScale)); } }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale;
        public Vector2 velocity;
        public bool IsAwake { get; private set; }
        public void Sleep() { IsAwake = false; }
        public void WakeUp() { IsAwake = true; }
    }

    public class Collision2D
    {
        public Vector2 relativeVelocity;
        public GameObject gameObject;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>(host) The names of the clips played, oldest first.</summary>
        public static readonly List<string> Played = new List<string>();

        public void PlayOneShot(AudioClip clip) { Played.Add(clip.name); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>(host) Where the touch is, in screen coordinates.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>(host) Whether a finger is down.</summary>
        public static bool mouseHeld;

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>Screen and world coordinates are the same.</summary>
    public class Camera
    {
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
    }

    public static class Physics
    {
        public static Vector3 gravity;

        /// <summary>Hits the first active collider on a masked layer whose bounds hold the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject go in Engine.Objects())
            {
                Collider c = go.GetComponent<Collider>();
                if (c == null || !go.InScene || !go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0)
                    continue;
                Bounds b = c.bounds;
                if (Math.Abs(ray.origin.x - b.center.x) <= b.extents.x && Math.Abs(ray.origin.y - b.center.y) <= b.extents.y)
                {
                    hitInfo.collider = c;
                    return true;
                }
            }
            return false;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        /// <summary>(host) The data folder; PlayerPrefs keep their file there and read it again when it is set.</summary>
        public static string persistentDataPath
        {
            get { return dataPath; }
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>The last address opened.</summary>
        public static string OpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURL = url;
            Console.WriteLine("[open] " + url);
        }
    }

    /// <summary>Integer preferences kept in a file in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload() { loadedFrom = null; }

        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
