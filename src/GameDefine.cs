using UnityEngine;

/// <summary>
/// Build-wide switches and the rating offer's settings.
/// </summary>
public static class GameDefine
{
    /// <summary>
    /// True on Android; the platform handlers (DifferentSystemBase) set it as they start.
    /// </summary>
    public static bool isAndroid = Application.platform == RuntimePlatform.Android;

    /// <summary>
    /// Opens every zone, level and mode regardless of progress. Off in a player's build.
    /// </summary>
    public static bool isUnlockAll = false;

    /// <summary>
    /// State of the rating offer from the online parameters (ZYTools); at 2 the free hero is
    /// offered for a rating. 0, no offer, until the parameter arrives.
    /// </summary>
    public static int rateShowState = 0;

    /// <summary>
    /// The hero the rating offer gives.
    /// </summary>
    public static int rateRewardPlayerId = 1;

    /// <summary>
    /// Levels to pass before the rating counter starts over.
    /// </summary>
    public static int rateShowFinishLevelCount = 3;
}
