// Stand-in for the Unity engine's devices and services (UnityEngine): Time, Input set by the host,
// Screen, Debug, Application, Resources and audio, each reporting through Engine.Log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            deltaTime = unscaled * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = 0; time = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None, Space, Escape, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        E, F, Q, W, Mouse0, Mouse1,
    }

    /// <summary>The host sets this frame's input before Engine.Frame; it is cleared after the frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string inputString { get; set; } = "";

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static void PressButton(string buttonName) => buttonsDown.Add(buttonName);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>The mouse position stays where it was; everything else is released.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear(); buttonsDown.Clear(); axes.Clear();
            mouseScrollDelta = Vector2.zero;
            inputString = "";
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1000;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        /// <summary>Gizmo lines are only drawn in the editor's scene view; a text host draws nothing.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Log("[app] quit requested");
        }
    }

    public class AudioClip : Object
    {
        public string path;
    }

    public static class Resources
    {
        /// <summary>Root of the shipped Resources folder, beside the program.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Every asset under the folder and its subfolders, named by file name. Only audio clips ship.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            if (typeof(T) != typeof(AudioClip) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f), path = f }).ToArray();
        }
    }

    /// <summary>Keeps clip, loop, volume and playing state, and reports what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
            Engine.Log($"[audio] music {clip?.name} started{(loop ? " (loop)" : "")}, volume {volume:0.##}");
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            paused = true;
            Engine.Log($"[audio] music {clip?.name} paused");
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            isPlaying = true;
            Engine.Log($"[audio] music {clip?.name} resumed");
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) =>
            Engine.Log($"[audio] clip {clip.name} played at {position}, volume {volume:0.##}");
    }
}
