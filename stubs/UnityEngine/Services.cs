// Stand-in for the Unity engine (UnityEngine): time, saved preferences, input, screen, camera,
// application, log, scene loading handle and the social API.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.FrameStep;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)Host.time;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        public static bool HasKey(string key) => Host.prefs.ContainsKey(key);
        public static int GetInt(string key) => Host.prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => Host.prefs[key] = value;
        public static void SetString(string key, string value) => Host.prefs[key] = value;
    }

    public enum KeyCode { Escape }

    // Set by the host for a frame.
    public static class Input
    {
        internal static bool held, down, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is ever reported, from flags the host sets; Unity also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class Application
    {
        /// <summary>
        /// Only raises a flag for the host to read, while in a Unity player build Quit closes the
        /// application.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    // Writes to standard output.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// The context is dropped here; Unity uses it to select that object in the editor.
        /// </summary>
        public static void LogError(object message, Object context) => LogError(message);
    }

    // An orthographic camera; nothing is rendered.
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;
        public Color backgroundColor;

        // The active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                GameObject go = Host.Live().Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() is Camera c && c.enabled);
                return go?.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Always maps as an orthographic camera and ignores the camera's rotation, unlike Unity,
        /// which applies the camera's full view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float vx = (position.x - rect.x * Screen.width) / w * 2f - 1f;
            float vy = (position.y - rect.y * Screen.height) / h * 2f - 1f;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + vx * orthographicSize * w / h, eye.y + vy * orthographicSize, eye.z + position.z);
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) =>
            Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }

    // The default platform: nobody is signed in and every report answers false.
    public class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
