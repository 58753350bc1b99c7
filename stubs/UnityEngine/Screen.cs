// Stand-in for UnityEngine.Screen and QualitySettings: a landscape phone screen of the game's 1920 x 1080 design size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
