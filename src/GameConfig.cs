/*
 * Shared game settings: level, revive and unit limits, radii, combo and ad timings, and sound and
 * property name strings. A few are static fields rather than constants, so they can be reassigned
 * at runtime.
 */
using UnityEngine;

public class GameConfig
{
    public static int NumZone = 4;
    public const float DefaultDelayShowAds = .5f;
    public const int ModeAdventureLevelRequire = 10;
    public const int ModeDefenseLevelRequire = 15;
    public const int MaxReviveTimes = 3;
    public const int MaxPlayerAvaible = 7;
    public const int MaxTowerAvaible = 2;
    public const int PlayerLevelMax = 50;
    public const int PlayerLevelStep = 10;
    public const int Radius1 = 2;
    public const int Radius2 = 6;
    public const int RangeView = 14;
    public const float TimeToResetCombo = 0.5f;
    public const int ShopInGameVideoRewardValue = 200;
    public const int MaxDistanceToActiveObject = 8;
    public const string BlackPropertyName = "_Black";
    public const int NumEnemyOfGame = 14;
    public const int NumBossOfGame = 4;

    public static float DefaultZCam = -10f;
    public static float MaxTimeToSwitchSkill = 0.3f;

    public static string Manh = "Manh";
    public static string Vua = "Vua";
    public static string Nhe = "Nhe";

    public static int TimeToUnlockNextMission = 60 * 60;

    /// <summary>
    /// Cached waits that any coroutine can yield repeatedly, so no new WaitForSeconds is allocated
    /// for each one-, two- or three-second pause.
    /// </summary>
    public static WaitForSeconds WaitForSeconds1 = new WaitForSeconds(1);
    public static WaitForSeconds WaitForSeconds2 = new WaitForSeconds(2);
    public static WaitForSeconds WaitForSeconds3 = new WaitForSeconds(3);
}
