// Stand-in for UnityEngine's Application, Resources, PlayerPrefs, Debug, Random and LayerMask, with their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, PS3, XBOX360 }

    public enum SystemLanguage { Chinese, Czech, English, French, German, Japanese, Korean, Polish, Portuguese, Spanish }

    public static class Application
    {
        internal static string level = "", persistent = "";
        internal static readonly List<(string name, bool additive, AsyncOperation op)> queued = new List<(string, bool, AsyncOperation)>();
        internal static readonly List<string> endOfFrameLoads = new List<string>();
        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");

        public static string loadedLevelName { get { return level; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Game_Data"); } }
        public static string persistentDataPath { get { return persistent; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static SystemLanguage systemLanguage { get { return EngineDriver.SystemLanguage; } }

        /// Happens at the end of the current frame (at once outside a frame).
        public static void LoadLevel(string name)
        {
            if (EngineLoop.inFrame) endOfFrameLoads.Add(name);
            else PerformLoad(name, false);
        }

        /// Both async forms finish at the start of the next frame, in the order they were asked for.
        public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }

        static AsyncOperation Queue(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            queued.Add((name, additive, op));
            return op;
        }

        internal static void RunQueued()
        {
            var due = queued.ToArray();
            queued.Clear();
            foreach (var q in due)
            {
                PerformLoad(q.name, q.additive);
                q.op.isDone = true;
            }
        }

        /// A single load destroys every root not kept by DontDestroyOnLoad and tells the survivors; additive destroys nothing.
        internal static void PerformLoad(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject g in EngineLoop.objects.ToArray())
                    if (!g.destroyed && g.tr.parentT is null && !g.keep) EngineLoop.DestroyNow(g);
                level = name;
            }
            EngineDriver.LoadedScenes.Add(name);
            if (!additive)
            {
                int index = EngineDriver.LoadedScenes.IndexOf(name);
                foreach (Behaviour b in EngineLoop.Behaviours()) if (b.Runnable) EngineLoop.Call(b, "OnLevelWasLoaded", index, true);
            }
            EngineDriver.SceneLoaded?.Invoke(name);
        }

        public static void Quit()
        {
            foreach (Behaviour b in EngineLoop.Behaviours()) EngineLoop.Call(b, "OnApplicationQuit", null, false);
            EngineDriver.QuitRequested = true;
        }

        /// Nothing is rendered: writes a blank 1x1 PNG at the path.
        public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, blankPng); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// The asset registered under the path, else a blank GameObject named after the last path segment (missing art).
        public static Object Load(string path)
        {
            Object o;
            if (assets.TryGetValue(path, out o)) return o;
            if (blanks.TryGetValue(path, out o)) return o;
            return blanks[path] = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
        }

        /// The asset registered under the path if it is of the type, else a blank asset of the type
        /// named after the last path segment (a missing sound).
        public static Object Load(string path, Type type)
        {
            Object o;
            if (assets.TryGetValue(path, out o) && type.IsInstanceOfType(o)) return o;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }

        public static Object[] LoadAll(string path)
        {
            string folder = path.TrimEnd('/') + "/";
            return assets.Where(a => a.Key.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                .OrderBy(a => a.Key, StringComparer.OrdinalIgnoreCase).Select(a => a.Value).ToArray();
        }

        public static void UnloadUnusedAssets() { }
    }

    /// Kept in memory until EngineDriver.Reset.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) { string v; return values.TryGetValue(key, out v) ? v : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    /// Seeded with 0 on every Reset, so runs repeat.
    public static class Random
    {
        internal static System.Random rng = new System.Random(0);
        public static int seed { get { return 0; } }
        public static int Range(int min, int max) { return rng.Next(min, max); }
    }

    /// Layer names from one fixed table: the built-in ones and those the game uses.
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
                                           "character", "room", "touchObject", "wodenDoll", "UI2", "UI3" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
    }
}
