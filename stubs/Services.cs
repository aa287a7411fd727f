// Stand-ins for the services around the scripts: PlayerPrefs in a file (UnityEngine), scenes
// built by the host (UnityEngine.SceneManagement), the ad service (UnityEngine.Advertisements:
// always ready, a shown video prints a line and finishes), virtual buttons
// (UnityStandardAssets.CrossPlatformInput), the waypoint circuit and its tracker
// (UnityStandardAssets.Utility) and the water's reflection texture (MirrorReflection).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string loaded;

        static string Path
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loaded != Path)
                {
                    loaded = Path;
                    values.Clear();
                    if (File.Exists(loaded))
                    {
                        foreach (string line in File.ReadAllLines(loaded))
                        {
                            int tab = line.IndexOf('\t');
                            values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Each Set writes the whole file at once, one tab-separated key and value per line, while
        /// Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(loaded, lines);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active;

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show()
        {
            Debug.Log("Advertisement: video shown");
        }

        /// <summary>
        /// No video is shown: the callback runs at once, before this returns, and always with
        /// Finished, where Unity's result comes after playback and may be Skipped or Failed.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: " + placementId + " shown");
            options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

        public static void SetButtonDown(string name)
        {
            pressed.Add(name);
        }

        public static void SetButtonUp(string name)
        {
            released.Add(name);
        }

        public static bool GetButtonDown(string name)
        {
            return down.Contains(name);
        }

        public static bool GetButtonUp(string name)
        {
            return up.Contains(name);
        }

        internal static void NextFrame()
        {
            down = pressed;
            up = released;
            pressed = new HashSet<string>();
            released = new HashSet<string>();
        }

        internal static void Clear()
        {
            pressed.Clear();
            released.Clear();
            down.Clear();
            up.Clear();
        }
    }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>A loop of waypoints: the circuit's children, in order.</summary>
    public class WaypointCircuit : MonoBehaviour
    {
        public Transform Waypoint(int index)
        {
            return transform.GetChild(index % transform.childCount);
        }
    }

    /// <summary>Moves target on to the circuit's next waypoint when the tracked object comes near it.</summary>
    public class WaypointProgressTracker : MonoBehaviour
    {
        public WaypointCircuit circuit;
        public Transform target;
        public float reachDistance = 3;
        int index;

        void Awake()
        {
            if (target == null)
            {
                target = new GameObject(name + " Waypoint Target").transform;
            }
        }

        /// <summary>
        /// Point to point only: the target jumps to the next waypoint, wrapping round the circuit,
        /// once the object is within reachDistance; the Standard Assets tracker also offers smooth
        /// progress along the route.
        /// </summary>
        void Update()
        {
            if (circuit == null)
            {
                return;
            }
            target.position = circuit.Waypoint(index).position;
            if (Vector3.Distance(transform.position, target.position) < reachDistance)
            {
                index++;
                target.position = circuit.Waypoint(index).position;
            }
        }
    }
}

/// <summary>The water's reflection renderer: only its reflection texture.</summary>
public class MirrorReflection : MonoBehaviour
{
    public static RenderTexture m_ReflectionTexture;

    void Awake()
    {
        m_ReflectionTexture = new RenderTexture { name = "MirrorReflection texture" };
    }
}
