public class Config
{
#if UNITY_EDITOR
    public static bool IsEditor => true;
    public static bool IsAndroid => false;
    public static bool IsIos => false;
#elif UNITY_IOS
    public static bool IsEditor => false;
    public static bool IsAndroid => false;
    public static bool IsIos => true;
#elif UNITY_ANDROID
    public static bool IsEditor => false;
    public static bool IsAndroid => true;
    public static bool IsIos=> false;
#endif

    public static bool IsDebug => false;
    public static bool IsRelease => !IsDebug;
    public static bool IsAdsEnable => false;
    public static bool IsIapEnable => false;
    public static bool IsFirebaseEnable => false;
}
