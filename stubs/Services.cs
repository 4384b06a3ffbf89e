// Stand-in for the rest of the Unity engine that the game calls (UnityEngine): logging, the data
// folder, Resources, JSON, vibration, the screen, animator, audio, materials and the camera. Nothing
// is drawn or heard: each keeps the state that the game sets and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        /// <summary>Where saves go; the host may point it elsewhere (the tests use a temp folder).</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tuoluo");
    }

    public static class Resources
    {
        /// <summary>
        /// A blank asset named after the path when the project's Resources folder holds a file of that
        /// path (any extension), else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, Path.GetFileName(file) + ".*").Any()) return null;
            T asset = typeof(T) == typeof(GameObject) ? (T)(Object)Engine.Prefab(path) : (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
    }

    public static class Handheld
    {
        public static int vibrateCount;
        public static void Vibrate() => vibrateCount++;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class AudioClip : Object { }
    public class AudioListener : Behaviour { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>The live camera tagged MainCamera.</summary>
        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>A pinhole projection: pixels from the bottom-left, z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(Screen.width / 2f + p.x / p.z * f, Screen.height / 2f + p.y / p.z * f, p.z);
        }
    }
}
