// Stand-in for Unity's Time, Debug, Application and SceneManager.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>A fixed frame of 1/60 s; time and deltaTime are scaled by timeScale.</summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        WebGLPlayer,
    }

    public static class Application
    {
        public const string companyName = "DefaultCompany";
        public const string productName = "Game";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>As Unity's on Linux: $XDG_CONFIG_HOME or ~/.config, then unity3d/company/product.</summary>
        public static string persistentDataPath
        {
            get
            {
                string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(config))
                    config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                string path = Path.Combine(config, "unity3d", companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>StreamingAssets beside the built program.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit() => Host.quitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every root object not kept by DontDestroyOnLoad is
        /// destroyed and scene 0's setup runs again.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.sceneLoadPending = true;
    }
}
