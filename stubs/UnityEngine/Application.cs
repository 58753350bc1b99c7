// Stand-in for UnityEngine.Application: the program runs as in the editor's play mode, not on a phone; Quit writes the
// saved preferences, as Unity does when the game quits, and ends the loop.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static bool isEditor { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.game.app";
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
            PlayerPrefs.Save();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }
}
