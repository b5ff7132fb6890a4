// Stand-in for the Unity engine (not rebuilt): value types, time, logging, settings and paths.
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        /// <summary>Euler angles in degrees (the only form the scripts use).</summary>
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        public override string ToString() => eulerAngles.ToString();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    /// <summary>Frame time: the host sets deltaTime and advances the clock each frame.</summary>
    public static class Time
    {
        public static float deltaTime { get; set; } = 1f / 30f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup => (float)(DateTime.UtcNow - Start).TotalSeconds;
        private static readonly DateTime Start = DateTime.UtcNow;

        public static void Advance() => time += deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
    }

    /// <summary>In-memory settings store.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { lock (values) values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) { lock (values) values[key] = value; }
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { lock (values) values[key] = value; }
        public static void DeleteAll() { lock (values) values.Clear(); }
    }

    /// <summary>Paths: the host may point them elsewhere; by default beside the program.</summary>
    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    /// <summary>Loads assets from the Resources folder beside the program (fonts by file name, any extension).</summary>
    public static class Resources
    {
        public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object, new()
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new T { name = Path.GetFileName(path) };
        }
    }

    /// <summary>Hands on to Newtonsoft.Json (public fields, as JsonUtility serialises them).</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The host's frame loop (stand-in only): Tick advances Time, runs work posted from other threads
    /// (web request and websocket callbacks, as Unity runs them on its main thread), sends Start/Update to
    /// every active object, and raises Frame.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        public static event Action Frame;

        public static void Post(Action action) => posted.Enqueue(action);

        public static void Tick()
        {
            Time.Advance();
            while (posted.TryDequeue(out Action action)) action();
            foreach (GameObject g in GameObject.All().ToList())
            {
                if (g.activeSelf && g) g.RunFrame();
            }
            Frame?.Invoke();
        }
    }
}
