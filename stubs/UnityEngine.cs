// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.SocialPlatforms):
// a plain, small version of the calls that the game's scripts and the start make. It is not the engine;
// the frame loop that drives it is in Engine.cs.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Clones the object with copies of its components, as a child of parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            // Only the object's own components are copied, and its children are not cloned, unlike
            // Unity's Instantiate, which clones the whole hierarchy.
            var copy = new GameObject(original.name + "(Clone)", original.components.Select(c => c.Copy()));
            copy.tag = original.tag;
            // worldPositionStays is ignored here; Unity uses it to keep or reset the world
            // position under the new parent.
            copy.transform.parent = parent;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>Done at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).Root.kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, asset;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Component[] { new RectTransform() }) { }

        internal GameObject(string name, IEnumerable<Component> parts)
        {
            this.name = name;
            foreach (var part in parts)
                Attach(part);
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;
        internal bool Gone => destroyed || (transform.parent != null && transform.parent.gameObject.Gone);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awake();
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Engine.Awake();
            return component;
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.pending.Add(behaviour);
            return component;
        }

        /// <summary>
        /// A tag that no object has gives null here; Unity throws for a tag that is not defined in
        /// the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Transform parent;
        /// <summary>
        /// position and localPosition are separate fields that nothing here updates from each other
        /// or from the parent, unlike Unity, where each is derived from the other through the
        /// parent chain.
        /// </summary>
        public Vector3 position, localPosition;
        public Vector3 localScale = Vector3.one;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Returns nothing here, unlike Unity, which returns a Coroutine handle that can be passed
        /// to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.Now + time));

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>No sound device here: playing does nothing.</summary>
        public void Play() { }
    }

    public class HideInInspector : Attribute { }

    /// <summary>
    /// Only three keys are defined here, against Unity's full key set, so the key command accepts
    /// only these names.
    /// </summary>
    public enum KeyCode { Escape, R, K }

    public enum TextureFormat { DXT1 }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

        /// <summary>Takes the size from a PNG's header; the pixels are not decoded.</summary>
        internal void LoadImage(byte[] data)
        {
            if (data.Length < 24 || Encoding.ASCII.GetString(data, 1, 3) != "PNG")
                return;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, name = "" };
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly Step seconds here, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.Step;
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
        /// <summary>The start holds a key for one frame only, so that frame is the one it goes down.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        /// <summary>Halves go to the even number, as in Unity.</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    /// <summary>Kept as key=value lines in a plain text file, so values last between runs.</summary>
    public static class PlayerPrefs
    {
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
        static Dictionary<string, string> values;

        public static string FilePath
        {
            get => path;
            set { path = value; values = null; }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Where(l => l.Contains('=')).ToDictionary(l => l[..l.IndexOf('=')], l => l[(l.IndexOf('=') + 1)..])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, CultureInfo.InvariantCulture, out var i) ? i : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out var v) && float.TryParse(v, CultureInfo.InvariantCulture, out var f) ? f : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every set here; Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Goes to the platform that the game activated (the Play Games stand-in).</summary>
    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }

    /// <summary>A GET of an http(s) URL that runs beside the frames; a local file is read at once.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;

        public WWW(string url) => request = Fetch(new Uri(url));

        static async Task<byte[]> Fetch(Uri uri)
        {
            if (uri.IsFile)
                return File.ReadAllBytes(uri.LocalPath);
            using var response = await client.GetAsync(uri);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        public bool isDone => request.IsCompleted;
        public string error => request.IsFaulted ? request.Exception.InnerException.Message : null;
        byte[] bytes => request.IsCompletedSuccessfully ? request.Result : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8, TextureFormat.DXT1, false);
                LoadImageIntoTexture(texture);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        public void Dispose() { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Done at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.next = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}
