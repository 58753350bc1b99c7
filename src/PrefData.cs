using System;
using Sydelio;
using UnityEngine;
using Sydelio.Common.Data;

[System.Serializable]
public class MemoryCurrency
{
    public int[] values;

    public int GetMemory(int playerID)
    {
        if (values == null || values.Length == 0)
            return 0;

        return values[playerID];
    }

    public void UpdateMemory(int playerID, int value)
    {
        values[playerID] += value;
    }

    public MemoryCurrency()
    {
        values = new int[7];
    }
}

public class PrefData
{
    public class Key
    {
        public const string NumSoul = "ns";
        public const string NumGem = "ng";
        public const string NumMemory = "nm";
        public const string NumMemoryPack = "nmp";

        public const string BoughtRotatePlayerPack = "BoughtRotatePlayerPack";

        public const string SurvivalMW = "SurvivalMW";
        public const string EBestScore = "EBestScore";
        public const string EBestKill = "EBestKill";
        public const string DBestScore = "DBestScore";

        public const string AdvNumRevive = "AdvNumRevive";
        public const string AdvTopStage = "AdvTopStage";
        public const string AdvBestScore = "AdvBestScore";
        public const string AdvBestKill = "AdvBestKill";
        public const string AdvPlaying = "AdvPlaying";
        public const string AdvPlayingLevel = "AdvPlayingLevel";
        public const string AdvPlayerHP = "AdvPlayerHP";
        public const string AdvChapterUnlocked = "AdvChapterUnlocked";

        public const string GiftStar = "GiftStar";
        public const string GiftGemSoulBooter = "GiftGemSoulBooter";

        public const string FirstLoadAchievement2019 = "FirstLoadAchievement2019";
        public const string FinishTutorial = "FinishTutorial";
        public const string PlayStoryTutorial = "PlayStoryTutorial";
        public const string EquipSpecialAttack = "EquipSpecialAttack";
        public const string FinishUpgradeHp = "FinishUpgradeHp";
        public const string FinishUpgradeDamage = "FinisUpgradeDamage";
        public const string IsHelloPackShow = "IsHelloPackShow";
        public const string CanRevive = "CanRevive";

        public const string SaveAchievement = "SaveAchievement";
        public const string LastChapterIndexPlayed = "LCI_Played";
        public const string OwnedPlayers = "OwnedPlayers";
        public const string OwnedTowers = "OwnedTowers";
        public const string TryingPlayerID = "TryingPlayerID";
        public const string CdTimerTryPlayer = "CdTryHero";
        public const string TryingPlayerTime = "TryingPlayerTime";
        public const string ComboConverted = "ComboConverted";
        public const string NextTryPlayerID = "NextTryPlayerID";
        public const string TimeGetFirstTryPlayer = "TimeGetFirstTryPlayer";
        public const string ConvertedFrom121 = "ConvertedFrom121";
        public const string ConvertedFrom170 = "ConvertedFrom170";
        public const string ConvertedFrom1702 = "ConvertedFrom1702";
        public const string PlayerLevelProgression = "PlayerLevelProgression";

        public const string MoreGame = "MoreGame";
        public const string Rated = "Rated";

        public const string AppVersion = "AppVersion";
        public const string curWeaEquipped = "curWeaEquipped";
        public const string curTowerEquipped = "curTowerEquipped";

        const string SpecialAssignIndex = "C{0}_SAIndex";
        public static string SpecialAssignKey(int playerIndex)
        {
            return string.Format(SpecialAssignIndex, playerIndex);
        }

        public const string SpecialAttackTutorialProgress = "SP_Tut";
        public const string SpecialAttackTutorialCharacterID = "SP_TutChar";

        public const string StarRanking = "StarRanking";
        public const string LevelsStarRanking = "LevelsStarRanking";

        //Title
        public const string TitleCountRandomMemory = "TitleCountRandomMemory";
        public const string TitleCountMissionCompleteLoop = "TitleNumMissionCompleteLoop";
        public const string TitlePercentCritDamageTitle = "TitlePercentCritDamageTitle";
        public const string TitleCountBonusEXPTitle = "TitleCountBounusEXPTitle";
        public const string TitleCountBonusSoultitle = "TitleCountBonusSoultitle";
        public const string TitlePercentBonusDmgLightBlade = "TitlePercentBonusDmgLightBlade";
        public const string TitlePercentCooldownUltLightBringer = "TitlePercentCooldownUltLightBringer";
        
        public const string RNGPlayerEnemy = "RNGPlayerEnemy";
       
    }

    static MemoryCurrency memory;

    public static int NumSoul
    {
        get { return PlayerPrefs.GetInt(Key.NumSoul, 0); }
        private set { PlayerPrefs.SetInt(Key.NumSoul, value); }
    }

    public static void UpdateSoul(int changedValue, bool dispatchEvent = true)
    {
        NumSoul += changedValue;
        if (dispatchEvent)
            EventDispatcher.Dispatch(EventKey.OnSoulChanged, changedValue);
    }

    public static int NumGem
    {
        get { return PlayerPrefs.GetInt(Key.NumGem, 0); }
        private set { PlayerPrefs.SetInt(Key.NumGem, value); }
    }

    public static void UpdateGem(int changedValue, bool dispatchEvent = true)
    {
        NumGem += changedValue;
        if (dispatchEvent)
            EventDispatcher.Dispatch(EventKey.OnGemChanged, changedValue);
    }

    static void LoadMemory()
    {
        memory = JsonUtility.FromJson<MemoryCurrency>(PlayerPrefs.GetString(Key.NumMemory));

        if (memory == null)
        {
            memory = new MemoryCurrency();
        }
    }

    public static int GetMemory(int playerID)
    {
        if (memory == null)
        {
            LoadMemory();
        }

        return memory.GetMemory(playerID);
    }

    public static void UpdateMemory(int playerID, int changedValue, bool dispatchEvent = true)
    {
        if (memory == null)
        {
            LoadMemory();
        }

        memory.UpdateMemory(playerID, changedValue);
        PlayerPrefs.SetString(Key.NumMemory, JsonUtility.ToJson(memory));
        
        if (dispatchEvent)
        {
            EventDispatcher.Dispatch(EventKey.OnMemoryChanged, changedValue);
        }
    }

    public static int GetMemoryPack(MemoryPackData.Size size)
    {
        return PlayerPrefs.GetInt(Key.NumMemoryPack + size);
    }

    public static void UpdateMemoryPack(MemoryPackData.Size size, int count)
    {
        int currentPack = PlayerPrefs.GetInt(Key.NumMemoryPack + size);
        PlayerPrefs.SetInt(Key.NumMemoryPack + size, currentPack + count);
    }

    public static bool BoughtRotatePlayerPack
    {
        get { return PlayerPrefs.GetInt(Key.BoughtRotatePlayerPack) == 1; }
        set { PlayerPrefs.SetInt(Key.BoughtRotatePlayerPack, value == true ? 1 : 0); }
    }

    public static int DefenseBestScore
    {
        get { return PlayerPrefs.GetInt(Key.DBestScore); }
        set
        {
            PlayerPrefs.SetInt(Key.DBestScore, value);
            EventDispatcher.Dispatch(EventKey.OnDefenseBestKillChanged);
        }
    }

    public static int EndlessBestScore
    {
        get { return PlayerPrefs.GetInt(Key.EBestScore, 0); }
        set
        {
            PlayerPrefs.SetInt(Key.EBestScore, value);
            EventDispatcher.Dispatch(EventKey.OnEndlessBestScoreChanged);
        }
    }

    public static int EndlessBestKill
    {
        get { return PlayerPrefs.GetInt(Key.EBestKill); }
        set
        {
            PlayerPrefs.SetInt(Key.EBestKill, value);
            EventDispatcher.Dispatch(EventKey.OnEndlessBestKillChanged);
        }
    }

    public static int SurvivalMaxWave
    {
        get { return PlayerPrefs.GetInt(Key.SurvivalMW); }
        set
        {
            PlayerPrefs.SetInt(Key.SurvivalMW, value);
        }
    }

    public static int NumberReviveLeftInAdventureMode
    {
        get { return PlayerPrefs.GetInt(Key.AdvNumRevive); }
        set { PlayerPrefs.SetInt(Key.AdvNumRevive, value); }
    }

    public static float PlayerHPRemainingInAdventureMode
    {
        get { return PlayerPrefs.GetFloat(Key.AdvPlayerHP); }
        set { PlayerPrefs.SetFloat(Key.AdvPlayerHP, value); }
    }

    public static int ChapterUnlockedInAdventureMode
    {
        get { return PlayerPrefs.GetInt(Key.AdvChapterUnlocked, 0); }
        set { PlayerPrefs.SetInt(Key.AdvChapterUnlocked, value); }
    }

    public static int GetAdventureTopStage(int chapter)
    {
        return PlayerPrefs.GetInt(Key.AdvTopStage + chapter, 0);
    }

    public static void SetAdventureTopStage(int chapter, int value)
    {
        PlayerPrefs.SetInt(Key.AdvTopStage + chapter, value);
        EventDispatcher.Dispatch(EventKey.OnAdventureTopStageChanged);
    }

    public static int GetAdventureBestScore(int chapter)
    {
        return PlayerPrefs.GetInt(Key.AdvBestScore + chapter, 0);
    }

    public static void SetAdventureBestScore(int chapter, int value)
    {
        PlayerPrefs.SetInt(Key.AdvBestScore + chapter, value);
        EventDispatcher.Dispatch(EventKey.OnAdventureBestScoreChanged);
    }

    public static int GetAdventureBestKill(int chapter)
    {
        return PlayerPrefs.GetInt(Key.AdvBestKill + chapter, 0);
    }

    public static void SetAdventureBestKill(int chapter, int value)
    {
        PlayerPrefs.SetInt(Key.AdvBestKill + chapter, value);
        EventDispatcher.Dispatch(EventKey.OnAdventureBestKillChanged);
    }

    public static bool GetQuitAdventureWhenPlaying(int chapter)
    {
        return PlayerPrefs.GetInt(Key.AdvPlaying + chapter, 0) == 1;
    }

    public static void SetQuitAdventureWhenPlaying(int chapter, bool value)
    {
        PlayerPrefs.SetInt(Key.AdvPlaying + chapter, value ? 1 : 0);
    }

    public static int GetQuitAdventureLevel(int chapter)
    {
        return PlayerPrefs.GetInt(Key.AdvPlayingLevel + chapter, 0);
    }

    public static void SetQuitAdventureLevel(int chapter, int value)
    {
        PlayerPrefs.SetInt(Key.AdvPlayingLevel + chapter, value);
    }

    public static int IsGiftStar
    {
        get { return PlayerPrefs.GetInt(Key.GiftStar, 0); }
        set { PlayerPrefs.SetInt(Key.GiftStar, value); }
    }

    public static int IsGiftGemSoulBooter
    {
        get { return PlayerPrefs.GetInt(Key.GiftGemSoulBooter, 0); }
        set { PlayerPrefs.SetInt(Key.GiftGemSoulBooter, value); }
    }

    public static int IsFirstLoadAchievement2019
    { 
        get {return PlayerPrefs.GetInt(Key.FirstLoadAchievement2019, 0); }
        set {PlayerPrefs.SetInt(Key.FirstLoadAchievement2019, value); }
    }
    
    public static int LastChapterIndexPlayed
    {
        get { return PlayerPrefs.GetInt(Key.LastChapterIndexPlayed, 4); }
        set { PlayerPrefs.SetInt(Key.LastChapterIndexPlayed, value); }
    }

    public static bool IsHelloPackShow
    {
        get { return PlayerPrefs.GetInt(Key.IsHelloPackShow, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.IsHelloPackShow, value ? 1 : 0); }
    }

    public static bool FinishTutorial
    {
        get { return PlayerPrefs.GetInt(Key.FinishTutorial, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.FinishTutorial, value ? 1 : 0); }
    }
    
    public static bool FinishPlayStoryTutorial
    {
        get { return PlayerPrefs.GetInt(Key.PlayStoryTutorial, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.PlayStoryTutorial, value ? 1 : 0); }
    }

    public static bool FinishEquipSpecialAttack
    {
        get { return PlayerPrefs.GetInt(Key.EquipSpecialAttack, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.EquipSpecialAttack, value ? 1 : 0); }
    }

    public static bool FinisUpgradeHp
    {
        get { return PlayerPrefs.GetInt(Key.FinishUpgradeHp, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.FinishUpgradeHp, value ? 1 : 0); }
    }

    public static bool FinisUpgradeDamage
    {
        get { return PlayerPrefs.GetInt(Key.FinishUpgradeDamage, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.FinishUpgradeDamage, value ? 1 : 0); }
    }

    public static bool CanRevive
    {
        get { return PlayerPrefs.GetInt(Key.CanRevive, 0) == 1; }
        set { PlayerPrefs.SetInt(Key.CanRevive, value ? 1 : 0); }
    }

    public static string AchievementJson
    {
        get
        {
            if (!PlayerPrefs.HasKey(Key.SaveAchievement))
            {
                Achievement = new Achievement();
            }

            return PlayerPrefs.GetString(Key.SaveAchievement, "");
        }
        set
        {
            PlayerPrefs.SetString(Key.SaveAchievement, value);
        }
    }

    public static Achievement Achievement
    {
        get
        {
            return JsonUtility.FromJson<Achievement>(AchievementJson);
        }
        set
        {
            AchievementJson = JsonUtility.ToJson(value, true);
        }
    }

    public static string OwnedPlayerJson
    {
        get { return SecurePlayerPrefs.GetString(Key.OwnedPlayers, ""); }
        set { SecurePlayerPrefs.SetString(Key.OwnedPlayers, value); }
    }

    public static OwnedPlayerDatas OwnedPlayerDatas
    {
        get
        {
            OwnedPlayerDatas datas = null;

            if (!string.IsNullOrEmpty(OwnedPlayerJson))
            {
                datas = JsonUtility.FromJson<OwnedPlayerDatas>(OwnedPlayerJson);
            }

            return datas;
        }
        set
        {
            if (value == null)
                return;

            var json = JsonUtility.ToJson(value);

            if (string.IsNullOrEmpty(json))
                return;

            OwnedPlayerJson = json;
        }
    }

    public static string OwnedTowerJson
    {
        get { return PlayerPrefs.GetString(Key.OwnedTowers, ""); }
        set
        {
            PlayerPrefs.SetString(Key.OwnedTowers, value);
        }
    }
    
    public static int TryingPlayerID
    {
        get { return PlayerPrefs.GetInt(Key.TryingPlayerID, -1); }
        set { PlayerPrefs.SetInt(Key.TryingPlayerID, value); }
    }
    
    public static int CountdownTryingPLayer
    {
        get { return PlayerPrefs.GetInt(Key.CdTimerTryPlayer); }
        set { PlayerPrefs.SetInt(Key.CdTimerTryPlayer, value); }
    }
    
    public static int TryingPlayerTimes
    {
        get { return PlayerPrefs.GetInt(Key.TryingPlayerTime, 0); }
        set { PlayerPrefs.SetInt(Key.TryingPlayerTime, value); }
    }

    public static int NextTryPlayerID
    {
        get { return  PlayerPrefs.GetInt(Key.NextTryPlayerID, -1);}
        set { PlayerPrefs.SetInt(Key.NextTryPlayerID, value);}
    }

    public static DateTime TimeGetFirstTryPlayer
    {
        get { return SecurePlayerPrefs.GetDateTime(Key.TimeGetFirstTryPlayer, new DateTime()); }
        set { SecurePlayerPrefs.SetDateTime(Key.TimeGetFirstTryPlayer, value); }
    }

    public static bool Converted162
    {
        get { return PlayerPrefs.HasKey(Key.ConvertedFrom121); }
        set { PlayerPrefs.SetInt(Key.ConvertedFrom121, 1); }
    }
    
    public static bool Converted170
    {
        get { return PlayerPrefs.HasKey(Key.ConvertedFrom170); }
        set { PlayerPrefs.SetInt(Key.ConvertedFrom170, 1); }
    }
    
    public static bool Converted1702
    {
        get { return PlayerPrefs.HasKey(Key.ConvertedFrom1702); }
        set { PlayerPrefs.SetInt(Key.ConvertedFrom1702, 1); }
    }

    public static PlayerLevelProgressPref PlayerStatsProgression
    {
        get { return JsonUtility.FromJson<PlayerLevelProgressPref>(PlayerPrefs.GetString(Key.PlayerLevelProgression)); }
        set { PlayerPrefs.SetString(Key.PlayerLevelProgression, JsonUtility.ToJson(value)); }
    }

    public static void DeleteAllData()
    {
        PersitenData.DeleteAllData();
    }

    public static void DeleteKey(string key)
    {
        PersitenData.DeleteKey(key);
    }

    public static bool IsOwnedPack(string key)
    {
        bool owned = SecurePlayerPrefs.GetBool(key, false) || PlayerPrefs.GetInt(key,0) == 1;
        
        if (!owned)
            owned = UnityIap.Instance.IsOwned(key);
        
        return owned;
    }

    public static void SetOwnedPack(string key)
    {
        SecurePlayerPrefs.SetBool(key, true);
    }

    public static bool MoreGameClicked
    {
        get { return SecurePlayerPrefs.GetBool(Key.MoreGame, false) || PlayerPrefs.GetInt(Key.MoreGame, 0) == 1; }
        set { SecurePlayerPrefs.SetBool(Key.MoreGame, value); }
    }

    public static bool Rated
    {
        get
        {
            return SecurePlayerPrefs.GetBool(Key.Rated, false) || PlayerPrefs.GetInt(Key.Rated, 0) == 1;
        }
        set { SecurePlayerPrefs.SetBool(Key.Rated, value); }
    }

    public static string AppVersion
    {
        get { return SecurePlayerPrefs.GetString(Key.AppVersion, ""); }
        set { SecurePlayerPrefs.SetString(Key.AppVersion, value); }
    }

    public static int CurrentPlayerID
    {
        get { 
        
        	return PlayerPrefs.GetInt(Key.curWeaEquipped, 0); 
        
        }
        set 
        {
        	PlayerPrefs.SetInt(Key.curWeaEquipped, value);
#if UNITY_EDITOR
            GameEditorController.PlayerID = value;
#endif
            SingletonBind<GameData>.Instance.CurrentPlayer = SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(value);
        }
    }

    public static int CurrentTower
    {
        get { return PlayerPrefs.GetInt(Key.curTowerEquipped); }
        set
        {
            PlayerPrefs.SetInt(Key.curTowerEquipped, value);
#if UNITY_EDITOR
            GameEditorController.TowerId = value;
#endif
            GameController.TowerId = value;
        }
    }

    public static AttackType GetSpecialAttackAssigned(int characterIndex)
    {
        return (AttackType)PlayerPrefs.GetInt(Key.SpecialAssignKey(characterIndex), 0);
    }

    public static void SetSpecialAttackAssigned(int characterIndex, AttackType attackType)
    {
        PlayerPrefs.SetInt(Key.SpecialAssignKey(characterIndex), (int) attackType);
    }

    public static int SpecialAttackTutorialProgress
    {
        get { return PlayerPrefs.GetInt(Key.SpecialAttackTutorialProgress, -1); }
        set {
            PlayerPrefs.SetInt(Key.SpecialAttackTutorialProgress, value);
            EventDispatcher.Dispatch("OnSpecialtuUpdate", null, false);
        }
    }

    public static int SpecialAttackTutorialCharacterID
    {
        get { return PlayerPrefs.GetInt(Key.SpecialAttackTutorialCharacterID, -1); }
        set { PlayerPrefs.SetInt(Key.SpecialAttackTutorialCharacterID, value); }
    }

    public static int StarRankingCount
    {
        get { return PlayerPrefs.GetInt(Key.StarRanking); }
        set { PlayerPrefs.SetInt(Key.StarRanking, value); }
    }
    
    public static string LevelsStarRanking
    {
        get { return PlayerPrefs.GetString(Key.LevelsStarRanking); }
        set { PlayerPrefs.SetString(Key.LevelsStarRanking, value); }
    }

    public static int NumMissionCompleteLoop
    {
        get { return PlayerPrefs.GetInt(Key.TitleCountMissionCompleteLoop, 0); }
        set { PlayerPrefs.SetInt(Key.TitleCountMissionCompleteLoop, value); }
    }
    
    public static int CountRandomMemory
    {
        get { return PlayerPrefs.GetInt(Key.TitleCountRandomMemory, 0); }
        set { PlayerPrefs.SetInt(Key.TitleCountRandomMemory, value); }
    }
    
    public static int PercentCritDamage
    {
        get { return PlayerPrefs.GetInt(Key.TitlePercentCritDamageTitle, -1); }
        set { PlayerPrefs.SetInt(Key.TitlePercentCritDamageTitle, value); }
    }
    
    public static int CountBonusEXP
    {
        get { return PlayerPrefs.GetInt(Key.TitleCountBonusEXPTitle, 1); }
        set { PlayerPrefs.SetInt(Key.TitleCountBonusEXPTitle, value); }
    }
    
    public static int CountBonusSoul
    {
        get { return PlayerPrefs.GetInt(Key.TitleCountBonusSoultitle, 0); }
        set { PlayerPrefs.SetInt(Key.TitleCountBonusSoultitle, value); }
    }
    
    public static int PercentBonusDmgLightBlade
    {
        get { return PlayerPrefs.GetInt(Key.TitlePercentBonusDmgLightBlade, 1); }
        set { PlayerPrefs.SetInt(Key.TitlePercentBonusDmgLightBlade, value); }
    }
    
    public static int PercentCooldownUlt
    {
        get { return PlayerPrefs.GetInt(Key.TitlePercentCooldownUltLightBringer, -1); }
        set { PlayerPrefs.SetInt(Key.TitlePercentCooldownUltLightBringer, value); }
    }
}
