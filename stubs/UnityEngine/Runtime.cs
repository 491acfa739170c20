// Stand-in for the Unity engine (not Unity's code): time, input, application, debug log, cursor,
// screen, random numbers and scene loading, all driven by UnityHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return UnityHost.frameLength * timeScale; } }
        public static float unscaledDeltaTime { get { return UnityHost.frameLength; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += UnityHost.frameLength;
        }
        internal static void Reset()
        {
            timeScale = 1f;
            time = 0;
            unscaledTime = 0;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0, Tab = 9, Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return UnityHost.keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return UnityHost.mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return UnityHost.mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return UnityHost.mouseUp[button]; }
        public static float GetAxis(string axisName)
        {
            float v;
            return UnityHost.axes.TryGetValue(axisName, out v) ? v : 0f;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath { get { return UnityHost.persistentDataPath; } }
        public static void Quit() { UnityHost.quitRequested = true; }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            if (UnityHost.logToConsole) Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
        internal static void ClearLog() { logMessageReceived = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", "", LogType.Log); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error); }
        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    public enum CursorLockMode { None = 0, Locked = 1 }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Random
    {
        private static System.Random rng = new System.Random(1);
        internal static void Reset() { rng = new System.Random(1); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { UnityHost.QueueScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { UnityHost.QueueScene(UnityHost.SceneIndex(sceneName)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return UnityHost.QueueScene(UnityHost.SceneIndex(sceneName)); }
    }
}
