// Stand-in for the game engine (UnityEngine): screen, time, saved preferences, log, yield instructions,
// attributes and the built-in components the scripts use, each doing its work in memory without a renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 unless changed here, whereas Unity reports the actual screen or
        /// window size.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Kept in EngineHost.PrefsPath, so a restart keeps it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sValues;

        static Dictionary<string, string> Values => sValues ?? (sValues = File.Exists(EngineHost.PrefsPath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(EngineHost.PrefsPath))
            : new Dictionary<string, string>());

        internal static void Unload() => sValues = null;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Unity keeps values in memory and writes them to disk on Save or when the application
        /// quits, but this stub rewrites the whole file on every set.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllText(EngineHost.PrefsPath, JsonSerializer.Serialize(Values));
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Write("", message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogError(object message) => EngineHost.Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => EngineHost.Write("Exception: ", e);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>A trigger enters the state of its name at the next animator step; after stateLength that state
    /// passes on to the one nextStates gives it ("From>To"), or to Idle. State tags are the state names.</summary>
    public class Animator : Behaviour
    {
        public string state = "Idle";
        public float stateLength = 0.5f;
        public string[] nextStates = new string[0];
        string mTrigger;
        float mTime = -1;

        public void SetTrigger(string name) => mTrigger = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        internal void Step(float deltaTime)
        {
            if (mTrigger != null)
            {
                state = mTrigger;
                mTrigger = null;
                mTime = 0;
            }
            else if (mTime >= 0 && (mTime += deltaTime) >= stateLength)
            {
                mTime = -1;
                var next = nextStates.FirstOrDefault(s => s.StartsWith(state + ">"));
                state = next == null ? "Idle" : next.Substring(state.Length + 1);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string mName;
        internal AnimatorStateInfo(string name) { mName = name; }
        public bool IsName(string name) => mName == name;
        public bool IsTag(string tag) => mName == tag;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule { public float duration; }
        public float duration = 1, startLifetime = 1;
        public Color startColor = Color.white;
        public MainModule main => new MainModule { duration = duration };
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play and Stop change only this system's own flag, whereas Unity's defaults also play or
        /// stop the child particle systems.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class Sprite : Object { }

    /// <summary>An orthographic camera: orthographicSize world units from the screen's centre to its top.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Ignores the camera's rotation and any perspective projection, which Unity's camera takes
        /// into account; only an unrotated orthographic view matches Unity here.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var d = point - transform.position;
            float pixelsPerUnit = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + d.x * pixelsPerUnit, Screen.height / 2f + d.y * pixelsPerUnit, d.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
        public float alpha = 1;
    }
}
