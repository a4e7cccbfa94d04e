// Stand-in for the Unity engine's platform services: Application, Debug, Screen, Handheld, Camera, Light, LayerMask and the Android bridge.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The package name; the host sets it.</summary>
        public static string identifier { get; set; } = string.Empty;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        static string persistent = Path.Combine(AppContext.BaseDirectory, "persistent"), cache = Path.Combine(AppContext.BaseDirectory, "cache");
        /// <summary>Folders that exist, as on a device; the host may point them elsewhere.</summary>
        public static string persistentDataPath { get { return Directory.CreateDirectory(persistent).FullName; } set { persistent = value; } }
        public static string temporaryCachePath { get { return Directory.CreateDirectory(cache).FullName; } set { cache = value; } }
        /// <summary>
        /// Only prints the URL, while Unity opens it on the device.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints, while Unity vibrates the device.
        /// </summary>
        public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Returns the Camera of the first active tagged object without checking that the Camera is
        /// enabled, which Unity's Camera.main also requires.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    public struct LayerMask
    {
        /// <summary>The project's layer names (its tag manager); the host names the user layers.</summary>
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layerNames[layer] : string.Empty; }
        public static int GetMask(params string[] layers)
        {
            int mask = 0;
            foreach (string n in layers)
                if (!string.IsNullOrEmpty(n)) { int i = Array.IndexOf(layerNames, n); if (i >= 0) mask |= 1 << i; }
            return mask;
        }
    }

    /// <summary>No Java VM runs here, so every use throws.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("no Java VM: " + className); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(); }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
