// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems), not the engine:
// only the members the game's scripts call, and Engine, which Player.cs uses to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The player loop: objects, Awake/Start/Update, coroutines, tweens, input, and what the stand-ins did.</summary>
    public static class Engine
    {
        public static float time;
        public static bool mouse, quit;
        public static KeyCode keyUp;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<string> said = new List<string>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        class Routine { public MonoBehaviour owner; public string name; public IEnumerator it; public float wake; }

        public static void Reset()
        {
            time = 0; mouse = quit = false; keyUp = KeyCode.None;
            objects.Clear(); said.Clear(); behaviours.Clear(); routines.Clear(); DG.Tweening.Tween.active.Clear();
        }

        public static void Say(string what) { said.Add(what); Console.WriteLine(what); }

        static void Call(string method)
        {
            // Behaviours on inactive objects are skipped, and Awake and Start run only from Boot,
            // so one whose object is activated later never gets them; Unity calls both once such
            // an object first becomes active.
            foreach (var b in behaviours.ToList())
                if (b.gameObject.activeInHierarchy)
                    b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }

        public static void Boot() { Call("Awake"); Call("Start"); }

        public static void Frame(float dt)
        {
            time += dt;
            Call("Update");
            // Coroutines go on whether or not their owner's object is active; Unity stops an
            // object's coroutines when it is deactivated.
            foreach (var r in routines.ToList())
                if (time >= r.wake && routines.Contains(r)) Step(r);
            DG.Tweening.Tween.Step(dt);
            mouse = false; keyUp = KeyCode.None;
        }

        /// <summary>Runs the routine up to its first yield now, as the engine does, and the rest in later frames.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, string name, IEnumerator it)
        {
            var r = new Routine { owner = owner, name = name, it = it };
            routines.Add(r);
            Step(r);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name) => routines.RemoveAll(r => r.owner == owner && r.name == name);

        static void Step(Routine r)
        {
            if (!r.it.MoveNext()) routines.Remove(r);
            else r.wake = time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public class GameObject
    {
        public string name;
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<RectTransform>();
            transform.parent = parent;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // Unity calls Awake as soon as a behaviour is added to an active object; here it is
            // only listed, and Engine.Boot later calls Awake and then Start on all of them
            // together.
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 localScale = Vector3.one, localPosition;
        Transform _parent;
        readonly List<Transform> children = new List<Transform>();
        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, null, routine);
        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName,
            (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
        public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Unity's float Range can return max itself; NextDouble stays below 1, so this one never
        /// does.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        static string data = Environment.GetEnvironmentVariable("QUIZ_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quiz");
        /// <summary>The folder QUIZ_DATA names; tests set their own.</summary>
        public static string persistentDataPath { get => Directory.CreateDirectory(data).FullName; set => data = value; }
        /// <summary>The game's package, which the build writes beside the program.</summary>
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "game.apk");
        public static void OpenURL(string url) => Engine.Say("URL opened: " + url);
        /// <summary>
        /// Unity closes the player; this only sets Engine.quit, which Player.Main's loop checks,
        /// and reports it.
        /// </summary>
        public static void Quit() { Engine.quit = true; Engine.Say("quit"); }
    }

    /// <summary>Keeps its values in a file in the persistent data path, so they last from one start to the next.</summary>
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static Dictionary<string, int> Load() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>
        /// The button number is ignored, so any press reported by Command counts, where Unity
        /// reports the one button asked for.
        /// </summary>
        public static bool GetMouseButton(int button) => Engine.mouse;
        public static bool GetKeyUp(KeyCode key) => Engine.keyUp == key;
    }

    public class AudioClip { public string name; public float length; }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float until;
        public bool isPlaying => Engine.time < until;
        public void Play() => Sound(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Sound(clip);
        void Sound(AudioClip c) { until = Math.Max(until, Engine.time + c.length); Engine.Say("sound: " + c.name); }
    }

    public static class AudioListener { public static float volume = 1; }

    public class Animator : Component
    {
        public void Play(string stateName) => Engine.Say("animation: " + stateName);
    }

    /// <summary>Reads a jar:file://archive!/entry URL as that zip entry; any error gives empty bytes, as the engine's does.</summary>
    public class WWW : IDisposable
    {
        public bool isDone = true;
        public byte[] bytes = new byte[0];
        public WWW(string url)
        {
            var parts = url.Replace("jar:file://", "").Split("!/");
            try
            {
                using var zip = ZipFile.OpenRead(parts[0]);
                using var entry = zip.GetEntry(parts[1]).Open();
                var copy = new MemoryStream();
                entry.CopyTo(copy);
                bytes = copy.ToArray();
            }
            catch (Exception e) { Debug.Log("WWW error: " + e.Message); }
        }
        /// <summary>The entry is read whole in the constructor, so nothing is held.</summary>
        public void Dispose() { }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class Sprite { public string name; }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }
    public class Image : Component { public Sprite sprite; }
    public class Button : Component { public bool interactable = true; public Action onClick; }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem { public static EventSystem current; }
}
