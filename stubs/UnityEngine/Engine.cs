// Stand-in for the Unity engine's services (Time, Input, Random, PlayerPrefs, Application, Debug,
// WaitForSeconds, HideInInspector) and its assets (AudioClip, Material, AudioSource): only the
// members the game's scripts and the console host call. Art and sound are only names here.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only Escape exists here, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode { Escape }

    public static class Input
    {
        internal static KeyCode? releasedThisFrame;

        public static bool GetKeyUp(KeyCode key) { return releasedThisFrame == key; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// max is excluded.
        public static int Range(int min, int max) { return min >= max ? min : random.Next(min, max); }
    }

    /// <summary>
    /// Unlike Unity, which keeps these values on the device between runs, this stub keeps them in
    /// memory only. They outlive a run only through LoadFrom and SaveTo, which Program calls around
    /// the host when it is given a file.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        /// Host only: reads "key<TAB>type<TAB>value" lines (type i, f or s) written by SaveTo.
        public static void LoadFrom(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                if (p[1] == "i") SetInt(p[0], int.Parse(p[2], CultureInfo.InvariantCulture));
                else if (p[1] == "f") SetFloat(p[0], float.Parse(p[2], CultureInfo.InvariantCulture));
                else SetString(p[0], p[2]);
            }
        }

        public static void SaveTo(string path)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                lines.Add(kv.Key + "\t" + type + "\t" + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index) { PlayerLoop.pendingLevel = index; }

        public static void LoadLevel(string name) { PlayerLoop.pendingLevel = PlayerLoop.SceneIndex(name); }

        public static void Quit() { PlayerLoop.quit = true; Debug.Log("Application.Quit"); }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { PlayerLoop.Output?.Invoke(string.Empty + message); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute { }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// A disabled source plays nothing.
        public void Play()
        {
            // Unlike Unity, no sound is played; a play only writes the clip's name through
            // Debug.Log.
            if (enabled && clip != null) Debug.Log("sound " + clip.name);
        }
    }
}
