// Stand-in for the Unity engine: Application, SystemInfo, Time and Debug.
using System;

namespace UnityEngine
{
    public enum NetworkReachability { ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string dataPath { get { return Engine.AssetsPath.Replace('\\', '/'); } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath.Replace('\\', '/'); } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        // There is no browser here: the URL the game asks to open is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        // The application quits at the end of this frame (OnApplicationQuit is sent then).
        public static void Quit() { Engine.s_QuitAsked = true; }

        // Only the one scene that the start builds exists.
        public static void LoadLevel(string name)
        {
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Engine.DeviceUniqueIdentifier; } }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.s_Time; } }
        public static float deltaTime { get { return Engine.TimeStep; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("", message); }

        public static void LogError(object message)
        {
            Engine.Errors.Add(message == null ? "Null" : message.ToString());
            Write("Error: ", message);
        }

        // Pauses the editor in Unity; here it is logged.
        public static void Break() { Write("", "Debug.Break"); }

        static void Write(string prefix, object message)
        {
            Engine.Log?.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public class ExitGUIException : Exception { }
}
