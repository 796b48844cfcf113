// Stand-in for the Unity engine (not Unity itself): assets, audio, renderers, PlayerPrefs, Resources and the
// application services. Nothing is drawn or heard: renderers, the camera and the services record what they are asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    /// <summary>
    /// There is no shader here and the object is built with no arguments, whereas Unity's Material
    /// is built from a Shader or another Material; this one keeps only the vectors set on it.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; vectors.TryGetValue(name, out v); return v; }
    }

    public static class Graphics
    {
        /// <summary>
        /// An empty body: nothing is copied into dest, while Unity draws source into dest through
        /// the material's shader.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Keeps only a name and a length, with channels and stream ignored and no sample data,
            // unlike Unity's clip, which holds the samples.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays silently: time advances with game time times pitch, and the clip ends at its length. With
    /// playOnAwake it starts when its object wakes.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool mute;
        public bool loop;
        public bool playOnAwake;
        [NonSerialized] public float time;
        bool playing, paused;

        void Awake() { if (playOnAwake) Play(); }

        public bool isPlaying { get { return playing; } }
        public void Play() { time = 0; playing = true; paused = false; }
        public void Pause() { playing = false; paused = true; }
        public void UnPause() { if (paused) { paused = false; playing = true; } }

        void Update()
        {
            if (!playing || clip == null) return;
            time += Time.deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) { time -= clip.length; return; }
            time = 0;
            playing = false;
        }
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public float orthographicSize = 5;

        /// <summary>The first enabled camera.</summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
    }

    /// <summary>Play records the state it is asked for.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public float characterSize = 1;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always true in this stub, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class ScreenCapture
    {
        /// <summary>The path of the last shot asked for; no file is written.</summary>
        public static string lastPath;
        public static void CaptureScreenshot(string filename) { lastPath = filename; }
    }

    /// <summary>Sends nothing: the server it would reach is not rebuilt. The urls asked for are kept.</summary>
    public class WWW
    {
        public static readonly List<string> requests = new List<string>();
        public WWW(string url) { requests.Add(url); }
    }

    /// <summary>A dictionary kept in a file in Folder, which the host chooses; Save writes it.</summary>
    public static class PlayerPrefs
    {
        public static string Folder = "save";
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Folder, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
                    values[key] = parts[0] == "i" ? (object)int.Parse(value, CultureInfo.InvariantCulture) : value;
                }
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }

        /// <summary>
        /// Values stay only in memory until Save is called, while Unity also writes them to disk
        /// when the application quits, which this stub never does.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, Values.Select(p => (p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }

    /// <summary>Reads the Resources folder beside the program; a path names a file without its extension.</summary>
    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(folder)) return null;
            string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            // Every file is read as a TextAsset, so asking for any other type throws an
            // InvalidCastException here, where Unity would load a sprite, clip or other asset of
            // that type.
            return file == null ? null : (T)(Object)Read(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)(Object)Read(f)).ToArray();
        }

        static TextAsset Read(string file)
        {
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>Records the scene asked for; there is one scene only, so nothing is loaded.</summary>
    public static class SceneManager
    {
        internal static int activeScene;
        /// <summary>The scenes in the build: the host's scene and one more, so there is a next one to load.</summary>
        public static int sceneCountInBuildSettings { get { return 2; } }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= sceneCountInBuildSettings)
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " is not in the build");
            activeScene = sceneBuildIndex;
        }
        public static Scene GetActiveScene() { return new Scene { buildIndex = activeScene }; }
    }
}
