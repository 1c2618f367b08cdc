// Stand-in for the Unity engine (not rebuilt here): only the members the scripts call, a registry of
// named objects, and a frame loop on simulated time (Player) that runs Start, Update, coroutines and tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BigGustave;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; } = "";
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copies only the object itself, with shallow copies of its components and none of its
        /// children, and it expects a GameObject. Unity's Instantiate also clones the child
        /// hierarchy and accepts a component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { active = source.active };
            copy.transform.anchoredPosition = source.transform.anchoredPosition;
            copy.transform.sizeDelta = source.transform.sizeDelta;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.startCalled = false;
                copy.components.Add(clone);
            }
            return copy as T;
        }

        /// <summary>
        /// Takes effect at once, and the object's children stay. Unity delays destruction until
        /// after the current Update loop and destroys children along with their parent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                foreach (var component in gameObject.components.ToArray())
                {
                    Player.Send(component, "OnDestroy");
                    component.destroyed = true;
                }
            }
        }

        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public RectTransform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        /// <summary>
        /// Inactive objects are found too, unlike Unity, whose Find returns only active ones.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name);

        /// <summary>
        /// Unlike Unity, no Awake or OnEnable runs here, and RequireComponent is not enforced.
        /// Start comes on the next Player.Step.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive children as well, while Unity's default skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? all.Where(g => g.transform.parent == transform).Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Only sets the flag, whereas Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool startCalled;
        public RectTransform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        /// <summary>
        /// worldPositionStays is ignored, so the local anchoredPosition is always kept, as Unity
        /// does only when it is false.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays) => this.parent = parent;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Player.Resume(new Player.Routine { owner = this, body = routine });

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type) { }
    }

    /// <summary>
    /// The frame loop: simulated time at a fixed step. Each frame runs the Start of components that
    /// have not started, Update on active objects, the coroutines whose wait is over, the tweens, and
    /// then the coroutines waiting for the end of the frame.
    /// </summary>
    public static class Player
    {
        const float step = 1f / 64;
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float until; public bool endOfFrame; }
        static List<Routine> routines = new List<Routine>();
        static int frame;

        /// <summary>A fresh start of the app: every object of the last one is gone and time is 0.</summary>
        public static void Reset()
        {
            GameObject.all.ToList().ForEach(Object.Destroy);
            routines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            frame = 0;
            Time.timeSinceLevelLoad = 0;
        }

        public static void Step()
        {
            frame++;
            Time.deltaTime = step;
            Time.timeSinceLevelLoad = frame * step;
            Component next;
            // Start runs for components on inactive objects too, whereas Unity waits until the
            // object is active.
            while ((next = GameObject.all.SelectMany(g => g.components).FirstOrDefault(c => !c.startCalled)) != null)
            {
                next.startCalled = true;
                Send(next, "Start");
            }
            foreach (var gameObject in GameObject.all.ToArray().Where(g => g.activeInHierarchy))
            {
                foreach (var component in gameObject.components.ToArray())
                    Send(component, "Update");
            }
            foreach (var routine in routines.ToArray().Where(r => !r.endOfFrame && r.frame < frame && r.until <= Time.timeSinceLevelLoad))
                Resume(routine);
            DG.Tweening.DOTween.Update(step);
            foreach (var routine in routines.ToArray().Where(r => r.endOfFrame))
                Resume(routine);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += step)
                Step();
        }

        public static void Pause(bool pause) => SendAll("OnApplicationPause", pause);

        /// <summary>Sends OnApplicationQuit, then destroys every object.</summary>
        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            GameObject.all.ToList().ForEach(Object.Destroy);
        }

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (routine.owner == null)
                return;
            try
            {
                if (!routine.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            var wait = routine.body.Current as WaitForSeconds;
            routine.frame = frame;
            routine.until = Time.timeSinceLevelLoad + (wait == null ? 0 : wait.seconds);
            routine.endOfFrame = routine.body.Current is WaitForEndOfFrame;
            routines.Add(routine);
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (var component in GameObject.all.ToArray().SelectMany(g => g.components.ToArray()))
                Send(component, message, args);
        }

        /// <summary>Calls the component's method of that name, if it has one; an exception is logged, as the engine does.</summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            var method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public class YieldInstruction { }
    public class AsyncOperation : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum SystemLanguage { English, Russian }
    public enum UserAuthorization { WebCam }

    public static class Application
    {
        public static string persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.GetFullPath("data");
        public static SystemLanguage systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        /// <summary>
        /// Grants at once with no prompt, and HasUserAuthorization always answers true. On a
        /// device, Unity asks the user.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation();
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    /// <summary>Strings in a JSON file under persistentDataPath, written at each SetString.</summary>
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read() =>
            File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static string GetString(string key) => Read().TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    /// <summary>Loads the file of that name under Resources/ beside the program; a missing file gives null.</summary>
    public static class Resources
    {
        /// <summary>
        /// The requested type is ignored: a .png always gives a Sprite and any other file a
        /// TextAsset. Unity instead returns an asset of the requested type, so
        /// Load&lt;Texture2D&gt; on a PNG fails the cast here.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            if (file == null)
                return null;
            if (Path.GetExtension(file) != ".png")
                return new TextAsset { name = path, text = File.ReadAllText(file) };
            var texture = new Texture2D(0, 0) { name = path };
            texture.LoadImage(File.ReadAllBytes(file));
            return new Sprite { name = path, texture = texture };
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    /// <summary>Pixels are kept bottom row first, as the engine keeps them.</summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Color[] pixels;
        /// <summary>
        /// Returns the texture's own array, while Unity returns a new copy.
        /// </summary>
        public Color[] GetPixels() => pixels;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Keeps the caller's array instead of copying it as Unity does, so later writes to that
        /// array change the texture.
        /// </summary>
        public void SetPixels(Color[] colors) => pixels = colors;
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = PngBuilder.Create(width, height, true);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                png.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), i % width, height - 1 - i / width);
            }
            return png.Save();
        }

        /// <summary>Replaces the size and pixels with the PNG's.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is read, while Unity's LoadImage also accepts JPG.
            var png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                Pixel p = png.GetPixel(i % width, height - 1 - i / width);
                pixels[i] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
            }
            return true;
        }

        static byte ToByte(float value) => (byte)Math.Round(Math.Clamp(value, 0, 1) * 255);
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    /// <summary>
    /// A camera (a device, not rebuilt): its frame is the PNG that WEBCAM_IMAGE names, at that
    /// PNG's size, else a blank frame of the requested size.
    /// </summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "back" }, new WebCamDevice { name = "front", isFrontFacing = true } };
        public bool isPlaying { get; private set; }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            name = deviceName;
            var frame = new Texture2D(requestedWidth, requestedHeight);
            string image = Environment.GetEnvironmentVariable("WEBCAM_IMAGE");
            if (!string.IsNullOrEmpty(image))
                frame.LoadImage(File.ReadAllBytes(image));
            width = frame.width;
            height = frame.height;
            pixels = frame.GetPixels();
        }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>Only what CameraLoader2 calls: the CAMERA permission check answers permissionAnswer.</summary>
    public class AndroidJavaObject
    {
        /// <summary>0 is PERMISSION_GRANTED; a test may set -1 (denied).</summary>
        public static int permissionAnswer = 0;
        public T Call<T>(string methodName, params object[] args) => (T)(object)permissionAnswer;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Texture mainTexture;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var value) ? value : default;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Material material = new Material();
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        public Material material = new Material();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class AspectRatioFitter : MonoBehaviour { }
}
