// Stand-in for Unity's static services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, JsonUtility, yield instructions and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact;
        internal static double unscaledTimeExact;

        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)timeExact; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeExact; }
        }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * timeScale;
            timeExact += deltaTime;
            unscaledTimeExact += unscaled;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>
    /// Mouse button 0 and key presses; the host sets them before each frame.
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// Only mouse button 0 is tracked in this stub, so any other button number gives false,
        /// whereas Unity also reports buttons 1 and 2.
        /// </summary>
        static bool held;
        static bool wasHeld;
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static void SetMouseButton(bool down)
        {
            held = down;
        }

        public static void ReleaseKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            keysUp.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            keysUp.Clear();
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && held && !wasHeld;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !held && wasHeld;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values in this stub; Unity's Screen.width and height report the real
        /// display or window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        public static int targetFrameRate;

        /// <summary>
        /// Set by Quit; the host stops when it sees it.
        /// </summary>
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceivedThreaded != null)
            {
                logMessageReceivedThreaded(condition, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);
        }

        public static void LogError(object message)
        {
            Application.Log(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    /// <summary>
    /// Kept in the plain text file PLAYERPREFS_FILE names (default playerprefs.txt), one
    /// "kind key value" line each; read at first use, written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t', 3);
                            if (parts.Length == 3)
                            {
                                string text = Regex.Replace(parts[2], @"\\(.)", escape => escape.Groups[1].Value == "n" ? "\n" : escape.Groups[1].Value);
                                values[parts[1]] = parts[0] == "i" ? int.Parse(text) : text;
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// In this stub only this call writes the file; Unity also saves PlayerPrefs by itself when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string value = pair.Value.ToString().Replace("\\", "\\\\").Replace("\n", "\\n");
                text.Append(pair.Value is int ? "i" : "s").Append('\t').Append(pair.Key).Append('\t').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Assets from the Resources folder beside the program; an asset's name is its file name
    /// without extension.
    /// </summary>
    public static class Resources
    {
        static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Folder, Path.GetDirectoryName(path));
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                    {
                        // The first file with a matching name is returned, or null if it is not a
                        // T even when another file of that name is; Unity's Load<T> picks an asset
                        // of the requested type.
                        return LoadFile(file) as T;
                    }
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = Path.Combine(Folder, path);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    if (LoadFile(file) is T asset)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub unloads nothing and returns an empty operation; Unity frees assets that
            // nothing references.
            return new AsyncOperation();
        }

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (Path.GetExtension(file) == ".wav")
            {
                return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
            }
            return new TextAsset { name = name, text = File.ReadAllText(file) };
        }

        /// <summary>
        /// Seconds of sound: the data chunk's size over the format chunk's bytes per second.
        /// </summary>
        static float WavLength(byte[] wav)
        {
            int bytesPerSecond = 0;
            for (int i = 12; i + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, i, 4);
                int size = BitConverter.ToInt32(wav, i + 4);
                if (id == "fmt ")
                {
                    bytesPerSecond = BitConverter.ToInt32(wav, i + 16);
                }
                else if (id == "data")
                {
                    return bytesPerSecond > 0 ? (float)size / bytesPerSecond : 0f;
                }
                i += 8 + size + (size & 1);
            }
            return 0f;
        }
    }

    /// <summary>
    /// Public fields only, as Unity's serializer writes them.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind == JsonTypeInfoKind.Object)
                        {
                            for (int i = info.Properties.Count - 1; i >= 0; i--)
                            {
                                // Every property is dropped and only public fields remain, whereas
                                // Unity's serializer also writes private fields marked
                                // SerializeField.
                                if (!(info.Properties[i].AttributeProvider is FieldInfo))
                                {
                                    info.Properties.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public class AsyncOperation
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }
}
