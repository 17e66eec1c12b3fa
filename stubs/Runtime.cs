// Stand-in for the Unity engine's services (time, input, prefs, settings, log, scenes), written
// from the game scripts' calls. Input reads what the host holds through Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public enum KeyCode { None, K, O, PageUp, G, H, Escape, UpArrow, DownArrow }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return GetButton(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
        public static bool GetButton(string name) { return Engine.Held.Contains(name); }
        public static bool GetButtonDown(string name) { return Engine.Held.Contains(name) && !Engine.heldBefore.Contains(name); }
        /// <summary>
        /// The held value comes back with no smoothing, unlike Unity, whose GetAxis eases keyboard
        /// axes toward their target.
        /// </summary>
        public static float GetAxis(string name) { return Engine.Axes.TryGetValue(name, out float v) ? v : 0; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
        public static Touch[] touches
        {
            get { return Engine.Touches.Select(t => new Touch { fingerId = t.Key, position = t.Value }).ToArray(); }
        }
        public static int touchCount { get { return Engine.Touches.Count; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogError(object message) { Write("Error: " + message); }

        static void Write(object message)
        {
            Engine.Log.Add(message + "");
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the running process, unlike Unity, which saves them to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, 5); }
        public static int GetQualityLevel() { return level; }
    }

    public static class Screen
    {
        public static bool fullScreen = true;
    }

    public static class Application
    {
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }
        public int buildIndex { get; private set; }
        public Scene(string name, int buildIndex) : this() { this.name = name; this.buildIndex = buildIndex; }
    }

    // Loads act at the end of the frame: every scene object is destroyed, then the scene is built.
    public static class SceneManager
    {
        public static void LoadScene(int index) { Engine.RequestScene(index); }
        public static void LoadScene(string name) { Engine.RequestScene(Engine.SceneIndex(name)); }
        public static Scene GetActiveScene() { return Engine.activeScene; }
        /// <summary>
        /// The index is ignored and the active scene is always returned.
        /// </summary>
        public static Scene GetSceneAt(int index) { return Engine.activeScene; }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    using UnityEngine;

    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
    }
}
