// Stand-in for the Unity engine (not Unity's code): Resources from files beside the program,
// PlayerPrefs kept in a file, pictures, sounds, animators, particles and the camera. It renders
// nothing: what plays is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder that Resources.Load reads.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>Prefabs from the start's builders, Images/*.png, Sounds/*.wav; a missing file gives null.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out Object o)) return o;
            string file = Path.Combine(folder, path);
            if (type == typeof(GameObject) && Engine.prefabs.TryGetValue(path, out var build)) {
                // The returned prefab is an unbuilt object taken out of the scene roots; its
                // builder is kept for when it is instantiated.
                var prefab = new GameObject(path.Split('/').Last()) { builder = build };
                Engine.roots.Remove(prefab);
                o = prefab;
            } else if (type == typeof(Texture2D) && File.Exists(file + ".png")) {
                byte[] png = File.ReadAllBytes(file + ".png");
                // Only the PNG header's width and height are read. Unlike Unity, no pixels are
                // loaded.
                o = new Texture2D { width = BigEndian(png, 16), height = BigEndian(png, 20) };
            } else if (type == typeof(AudioClip) && File.Exists(file + ".wav")) {
                // A clip's length comes from the WAV chunks alone, and no audio data is kept.
                o = new AudioClip { name = Path.GetFileName(path), length = WavLength(File.ReadAllBytes(file + ".wav")) };
            }
            if (o != null) loaded[path] = o;
            return o;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        /// <summary>The data chunk's size over the format chunk's bytes per second.</summary>
        static float WavLength(byte[] wav)
        {
            int bytesPerSecond = 0;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4)) {
                string id = System.Text.Encoding.ASCII.GetString(wav, i, 4);
                if (id == "fmt ") bytesPerSecond = BitConverter.ToInt32(wav, i + 16);
                if (id == "data") return BitConverter.ToInt32(wav, i + 4) / (float)bytesPerSecond;
            }
            return 0;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The file that keeps the settings from one run to the next; the start names it.</summary>
        public static string file = "playerprefs.txt";
        static string loadedFrom;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (loadedFrom != file) {
                loadedFrom = file;
                values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Every SetInt rewrites the file at once. Unity holds changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture => new Texture2D { width = 4, height = 4 };
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float playingUntil = -1;
        public bool isPlaying => Time.time < playingUntil;

        /// <summary>Prints the clip's name; delay is in samples and, as nothing sounds, is only printed.</summary>
        public void Play(ulong delay = 0)
        {
            playingUntil = Time.time + clip.length;
            Console.WriteLine("sound " + clip.name + (volume != 1 ? " volume " + volume : "") + (delay > 0 ? " delay " + delay : ""));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal bool wasVisible;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public Color startColor, endColor;
        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public HashSet<string> triggers = new HashSet<string>();
        public string state;
        Dictionary<string, (string message, float length)> endEvents = new Dictionary<string, (string, float)>();

        /// <summary>Stand-in only: what an animation clip's event would do, sending message to the
        /// object when the state, or the clip that a bool or trigger starts, has played length seconds.</summary>
        public void SetEndEvent(string stateOrParameter, string message, float length) => endEvents[stateOrParameter] = (message, length);

        void Started(string name)
        {
            if (endEvents.TryGetValue(name, out var e)) Engine.animationEvents.Add((Time.time + e.length, this, e.message));
        }

        public void SetBool(string name, bool value) { bools[name] = value; if (value) Started(name); }
        /// <summary>
        /// A trigger here stays set until ResetTrigger. In Unity, a transition that consumes a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); Started(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void Play(string stateName) { state = stateName; Started(stateName); }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool isPlaying;
        internal bool emissionEnabled;
        public EmissionModule emission => new EmissionModule { system = this };
        public void Play() => isPlaying = true;

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.All().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                                                 .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / HalfWidth / 2 + 0.5f, (p.y - c.y) / orthographicSize / 2 + 0.5f, p.z - c.z);
        }
    }
}
