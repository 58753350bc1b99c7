/*
 * Loads, migrates and serves the game's saved progress: heroes, towers, items, star rankings,
 * player level progression, weekly missions and achievements. LoadData runs the init steps in a
 * fixed order; later steps read state that earlier ones set up, such as the level-progress prefs
 * and the star count. Most setters write straight back through PrefData or PlayerPrefs, so callers
 * rarely need a separate save. Event listeners registered during loading turn gameplay events into
 * mission and achievement progress. Weighted random draws pick in-game rewards and RNG player or
 * enemy entries from cumulative ratio tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sydelio;
using Sydelio.Common;
using Sydelio.Common.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent keeps a GameDataDifferentSysDeal on the same GameObject, next to the
/// DifferentSystemBase lookup that InitLevelProgressData performs on this transform.
/// </summary>
[RequireComponent(typeof(GameDataDifferentSysDeal))]
public class GameData : SingletonBindAlive<GameData>
{
    /// <summary>
    /// Loaded from Resources by InitEnemiesStats during LoadData. The two stat getters below read
    /// it, so they must not be called before loading.
    /// </summary>
    private EnemiesStatsData enemiesStats;

    [SerializeField] public TitleData titleDatas;

    [SerializeField] public PlayerDatas playerdatas;
    public const string FirebaseRemoteConfigKey = "Key";
    public const string FirebaseRemoteConfigType = "Type_Key";

    public const string FirebaseRemoteConfigValue = "Value_Key";
    public const float Premium_Discount = 1f;
    public static bool IsSmartPassUser = false;
    public static int MultiDecrease = 2;
    [SerializeField] private string Key = "None";
    [SerializeField] private string ValueKey = "None";
    [SerializeField] private string TypeKey = "None";

    #region Variables

    /// <summary>
    /// A per-session clone of the combo asset from GameResources, made with Instantiate in
    /// LoadData. Changes made through this field therefore leave the source asset untouched.
    /// </summary>
    public static ComboData ComboData;
    public BossData BossData;
    public MiniBossData MiniBossData;
    public SpecialPackData SpecialPackData;
    public ZonePageData ZonePageDt;
    public QuestData QuestData;
    /// <summary>
    /// Swapped into QuestData in OnAwake when GameDefine.isAndroid is set. Otherwise it is left
    /// unused by the code shown here.
    /// </summary>
    public QuestData QuestData_android;
    public SpinData SpinData;

    /// <summary>
    /// Built in LoadData and shared through the static item helpers. Those helpers throw if they
    /// run before LoadData has assigned it.
    /// </summary>
    public static ItemConsumtions AllItem;

    public List<Sprite> PlayerSelectIcons;
    public List<Sprite> PlayerUpgradeIcons;
    public List<Sprite> UltiSprites;
    public List<GameObject> Maps;
    public List<GameObject> Intros;
    public Sprite SoulIcon;
    public Sprite GemIcon;

    [Header("==== Cache ====")] public SpriteCache SpriteCache;

    /// <summary>
    /// Reset to 0 in LoadData before zone data is loaded. GiftStar later receives this value minus
    /// one.
    /// </summary>
    public static int NumLevelOpened;
    [SerializeField] private SpecialIconData specialIconData;
    public SpecialIconData SpecialIconData => specialIconData;

    /// <summary>
    /// Lazy cache behind SaveAchievement. After the first read, changes go to this object until
    /// SaveSetAchievement writes it back.
    /// </summary>
    private static Achievement achievement;

    #endregion
    [MethodButton("UpdateResourcesData")] public int CallUpdateResourcesData;
    private bool checkAssign;

    #region Level progress

    public LevelProgressData lvProgressData;
    public PlayerLevelProgressPref playerProgressPref;
    public RewardsImageData rewardsImage;
    /// <summary>
    /// Fetched from this GameObject in InitLevelProgressData and asked for the initial
    /// LevelProgressData.
    /// </summary>
    private IDealDifferentSystemEvent<int, LevelProgressData> ievent;

    #endregion

    #region LevelStarRanking

    [Header("Level Star Ranking")] public UnlockMapViaStarRanking UnlockMapViaStarRanking;
    public OwnedLevelStarRanking lvStarRanking;

    /// <summary>
    /// The level mode the player chose. SetSelectLevelMode writes both this and levelMode, while
    /// SetLevelMode changes only levelMode, so the two can differ.
    /// </summary>
    private LevelMode selectLevelMode;
    public float EnemiesStatsRatio;

    /// <summary>
    /// Resources path of the star-ranking asset. It is only read when no saved ranking exists, to
    /// size a new ranking to the asset's level count.
    /// </summary>
    private string path = "Datas/LevelStarRanking/LevelStarRanking";
    /// <summary>
    /// Backing store for NumStars. It is persisted through SaveStarRanking after each newly earned
    /// star.
    /// </summary>
    private static int numStars;
    private LevelMode levelMode;

    #endregion

    #region callback
    public PackData PackData;

    #endregion

    #region RewardDaily
    /// <summary>
    /// Cumulative reward thresholds scaled by 1000, built once in Awake from RewardInfors. Entry i
    /// holds the summed ratios of entries 0 to i-1.
    /// </summary>
    private List<float> NewRatio;
    
    private List<RewardInGameData.RewardInGameInfor> RewardInfors;
    /// <summary>
    /// Count of reward entries, cached in Awake. Both CreateNewRatio and GetReward loop over this
    /// many entries.
    /// </summary>
    private int length;
    public RewardInGameData RewardIG;
    #endregion


    #region RNGData

    [SerializeField] private RNGData rngData;

    public List<RNGData.RNGPlayerInfor> rngPlayerData;
    public List<RNGData.RNGEnemyInfor> rngEnemyData;
    /// <summary>
    /// Running totals of the player RNG ratios. The table is built lazily on the first weighted
    /// draw and not rebuilt afterwards.
    /// </summary>
    private float[] playerChances;
    /// <summary>
    /// Three rows of running totals over the enemy RNG entries, one row per Ratioes index 0, 1 and
    /// 2. It is built lazily on the first enemy draw.
    /// </summary>
    private float[,] enemyChances;

    #endregion

    #region EventDaily

    /// <summary>
    /// SecurePlayerPrefs key holding the start time of the current weekly mission set. CheckTime
    /// measures the seven-day window from it.
    /// </summary>
    public string FirstDayKey = "FirstDayEvent";
    /// <summary>
    /// Missions active this week, filled by GetRandomMission (4 easy, 2 normal, 1 hard) or rebuilt
    /// from Selected flags by GetCurrentMission.
    /// </summary>
    public List<QuestEventInfo> MissionWeek = new List<QuestEventInfo>(7);

    /// <summary>
    /// PlayerPrefs key prefixes for per-hero running counters. The hero's name is appended, so each
    /// hero keeps its own totals.
    /// </summary>
    private const string KeyEventlevel = "KeyEventlevel";
    private const string KeyEventDame = "KeyEventDame";
    private const string KeyEventClear = "KeyEventClear";

    public QuestDataEvent Mission;
    public EventBigData eventbigdata;
    public TimeSpan timeSpanData;
    /// <summary>
    /// How many missions of each difficulty GetRandomMission draws. Each difficulty pool must hold
    /// at least this many entries.
    /// </summary>
    private int numEasy = 4, numNomal = 2, numHard = 1;
    /// <summary>
    /// PlayerPrefs flag: 0 or missing means the one-time event reset in FirstLoadEventRotion has
    /// not run yet.
    /// </summary>
    public string FirstLoadEventRotionKey = "FirstLoadEventRotionKey";

    #endregion

    #region Achievement 2019

    /// <summary>
    /// PlayerPrefs key prefix for the per-hero FullyPrepared value. The current hero's name is
    /// appended.
    /// </summary>
    private const string Achie2019UpgradeDameKey = "Achie2019UpgradeDameKey";
    public AchievementNewData achievementNewData;

    #endregion

    private void InitEnemiesStats()
    {
        // Synchronous Resources load. It yields null if the asset path does not exist.
        enemiesStats = Resources.Load<EnemiesStatsData>("Datas/EnemiesStats/EnemiesStats");
    }

    public int GetEnemiesAttackStats(int currentPlayerLv)
    {
        // false selects the attack ratio and true the HP ratio in GetEnemyRatio, matching the two
        // getters' names.
        return enemiesStats.GetEnemyRatio(false, currentPlayerLv);
    }

    public int GetEnemiesHPStats(int currentPlayerLv)
    {
        return enemiesStats.GetEnemyRatio(true, currentPlayerLv);
    }

   

    protected override void OnAwake()
    {
        // Loading happens before the Android quest swap and the remote-config defaults. Any read
        // of QuestData made during LoadData therefore still sees the serialized value.
        LoadData();
        if (GameDefine.isAndroid)
        {
            QuestData = QuestData_android;
        }
        
        // Fallback values registered under the three remote-config keys, for use when no remote
        // value is present.
        RemoteConfig.AddDefault(FirebaseRemoteConfigKey, "None");
        RemoteConfig.AddDefault(FirebaseRemoteConfigValue, "0");
        RemoteConfig.AddDefault(FirebaseRemoteConfigType, "Soul");

        PrefData.AppVersion = Application.version;
        Debug.LogFormat("<color = yellow> Current Appversion: {0} </color>", Application.version);
    }

    public static Achievement SaveAchievement
    {
        get
        {
            // First access copies the achievement from PrefData. Later accesses return the same
            // cached object, so repeated increments accumulate in memory.
            if (achievement != null)
                return achievement;

            achievement = PrefData.Achievement;
            return achievement;
        }
    }

    public static void SaveSetAchievement()
    {
        // Persists the cached achievement object. Call it after changing fields through
        // SaveAchievement, as UnlockPlayer does.
        PrefData.Achievement = SaveAchievement;
    }

    public void LoadData()
    {
        // Player data comes first, because ConvertNewComboSystem and the try-hero rotation run
        // inside it and need OwnedPlayerDatas.
        InitPlayerDatas();
        InitEnemiesStats();
        // Star ranking runs before ListenAchievement2019, whose first-load backfill reads
        // NumStars. It also runs CheckTime, which picks or restores the weekly missions.
        InitLevelStarRanking();
        // Level progress must be loaded before ListenAchievement2019, because its first-load
        // backfill calls GetCurrentLevel.
        InitLevelProgressData();
        InitRNGData();

        FirstLoadEventRotion();
        ListenEventRotion();

        // Registers the achievement listeners after the mission listeners. Both sets stay
        // registered on the static EventDispatcher.
        ListenAchievement2019();

        //=========Init Combo data============//
        ComboData = Instantiate(SingletonFree<GameResources>.Instance.ComboDatas);

        NumLevelOpened = 0;

        // Loaded after NumLevelOpened is reset to 0. Anything counted here is what GiftStar sees
        // below.
        ZonePageDt.LoadZonesSaveData();

        AllItem = new ItemConsumtions();
        AllItem.InitData(SingletonFree<GameResources>.Instance.ShopData.Items);
        // Items are initialised from the shop definitions and then loaded from saves.
        // GiftGemSoulBooter below reads the Soul count, so it must follow this call.
        AllItem.LoadData();

        InitTowerData();

        // One-time star gift covering the levels opened so far. With NumLevelOpened still 0 the
        // argument is -1 and no star is granted.
        GiftStar(NumLevelOpened - 1);

        // One-time conversion of leftover Soul items into gems. It needs AllItem, which is loaded
        // a few lines above.
        GiftGemSoulBooter(GetNumberItem(ItemGameType.Soul));
    }

    public static bool CheckSoulToBuy(int numSoul, PageBase page)
    {
        // Returns true without spending anything; the caller deducts the souls. On shortfall it
        // opens the not-enough popup with argument 0 and returns false.
        if (numSoul <= PrefData.NumSoul)
            return true;

        PageManager.Instance.NotEnoughCoin.OpenPopup(page, 0);

        return false;
    }

    public static bool CheckGemToBuy(int numGem, PageBase page)
    {
        if (numGem <= PrefData.NumGem)
            return true;

        // Gem shortfall opens the same popup with argument 1.
        PageManager.Instance.NotEnoughCoin.OpenPopup(page, 1);
        return false;
    }

    public static bool CheckMemoryToBuy(int playerID, int numMemory, PageBase page)
    {
        // Memory is counted per hero ID. A shortfall also opens the popup with argument 1, the
        // same argument as the gem check.
        if (numMemory <= PrefData.GetMemory(playerID))
            return true;

        PageManager.Instance.NotEnoughCoin.OpenPopup(page, 1);
        return false;
    }

    public void UpdateResourcesData()
    {
        // Both lists are emptied before reloading, so repeated calls replace the contents instead
        // of appending duplicates.
        Intros.Clear();
        Maps.Clear();
        Maps.AddRange(Resources.LoadAll<GameObject>("GMaps"));
        Intros.AddRange(Resources.LoadAll<GameObject>("Intros"));
    }

    public static int GetNumberItem(ItemGameType type)
    {
        // An item type that AllItem does not know counts as 0 rather than throwing.
        if (GameData.AllItem.GetItem(type) == null)
            return 0;
        return GameData.AllItem.GetItem(type).Number;
    }

    public static void AddNumberItem(ItemGameType type, int numberAdd)
    {
        AllItem.AddItem(type, numberAdd);
    }

    public static bool UseItem(ItemGameType type)
    {
        // Soul items can never be consumed through this helper. The call returns false and leaves
        // the count unchanged.
        if (type == ItemGameType.Soul)
            return false;

        return AllItem.UseItem(type);
    }

    public static bool CanUseItem(ItemGameType type)
    {
        return GameData.AllItem.CheckItem(type);
    }

    #region OwnedPlayerData

    public OwnedPlayerDatas OwnedPlayerDatas { get; private set; }

    public PlayerData CurrentPlayer { get; set; }

    private void InitPlayerDatas()
    {
        // The saved roster is preferred. The 1.6.2 conversion is only tried when nothing is saved,
        // and a default roster with hero 0 is created only when that conversion also reports
        // false.
        OwnedPlayerDatas = PrefData.OwnedPlayerDatas;
        if (OwnedPlayerDatas == null && !ConvertPlayerDataFrom162())
        {
            InitDefaultPlayer();
        }

        // CurrentPlayer is resolved from PrefData.CurrentPlayerID. Any code that changes that ID
        // needs to call ReloadCurrentPlayer again.
        ReloadCurrentPlayer();

        // An existing try-hero is only replaced after its 12-hour window ends. With no try-hero
        // recorded, a new rotation starts at once.
        if (PlayerPrefs.HasKey("TryingPlayerID"))
        {
            CheckTimeTryHero();
        }
        else
        {
            HandleFreeTryHero();
        }

        // Runs on every load but acts only once, guarded by the ComboConverted PlayerPrefs flag.
        ConvertNewComboSystem();
    }

    private void RewardForPremium()
    {
        // Upgrades hero 0's damage and HP once each, then grants that hero the full set of six
        // attack types.
        GetOwnedPlayer(0).UpgradeDamage(true, true);
        GetOwnedPlayer(0).UpgradeHp(true, true);
        
        OwnedPlayerDatas.GetPlayer(0, false).OwnedAttackType = 
            AttackType.GroundAttack3 | AttackType.DashAttack | AttackType.XXHXAttack |  AttackType.XXDAttack  |  AttackType.HoldRelease | AttackType.Ultimate ;

    }
    
    
    private bool ConvertPlayerDataFrom162()
    {
        // Once Converted162 is set, this returns false, so InitPlayerDatas falls through to the
        // default roster if nothing else is saved.
        if (PrefData.Converted162)
            return false;

        string json = PlayerPrefs.GetString("WeaponsDt");
        // With no legacy weapon data there is nothing to convert. The flag is set so later
        // launches skip this check.
        if (string.IsNullOrEmpty(json))
        {
            PrefData.Converted162 = true;
            return false;
        }

        string jsonArmor = PlayerPrefs.GetString("ArmorsDt");
        var weaponList = JsonHelper.FromJson<ShopItemState>(json);
        var armorList = JsonHelper.FromJson<ShopItemState>(jsonArmor);
        // An unparsable or empty list returns false without setting the flag, so the conversion is
        // retried on the next launch.
        if (weaponList == null || weaponList.Count == 0)
            return false;
        PlayerDataConverter converter = Resources.Load<PlayerDataConverter>("Datas/PlayerDatas/PlayerDataConverter");
        if (OwnedPlayerDatas == null)
            OwnedPlayerDatas = new OwnedPlayerDatas();
        // Any existing entries are discarded. The roster is rebuilt only from the legacy weapon
        // and armor slots.
        OwnedPlayerDatas.Datas.Clear();
        // Legacy data covers at most seven hero slots, matched to hero IDs 0 to 6 by position.
        // Slots with a missing or locked weapon are skipped.
        for (int i = 0; i < 7; i++)
        {
            if (i < weaponList.Count)
            {
                var weapon = weaponList[i];
                if (weapon != null && weapon.Unlocked)
                {
                    // Armor counts only when the same slot holds an unlocked armor entry.
                    // Otherwise HP stays at level 1.
                    var armor = armorList != null && i < armorList.Count && armorList[i] != null && armorList[i].Unlocked ? armorList[i] : null;
                    LevelConverted levelConverted = null;
                    // Defaults used when the converter has no mapping: legacy weapon level plus
                    // one for damage, and 1 for HP. For example, legacy weapon level 4 with no
                    // mapping becomes damage level 5.
                    int newDamLv = weapon.Level + 1;
                    int newHpLv = 1;
                    if (converter != null)
                    {
                        levelConverted = converter.GetConvertedLevel(i,weapon.Level);
                        if (levelConverted != null)
                            newDamLv = levelConverted.newLevel;

                        if (armor != null)
                        {
                            levelConverted = converter.GetConvertedLevel(i, armor.Level);
                            if (levelConverted != null)
                                newHpLv = levelConverted.newLevel;
                        }
                    }

                    Logs.LogFormat(
                        "<color = 'red'>Convert Successfully From 1.2.1 Player {0}: (damageLv: {1}, hpLv: {2}) -> (damageLv: {3}, hpLv: {4})</color>"
                        , i
                        , weapon.Level
                        , armor != null ? armor.Level : 0
                        , newDamLv
                        , newHpLv);

                    // Heroes not yet in the roster are unlocked at the converted levels. Heroes
                    // already present only have their levels updated.
                    if (!OwnedPlayerDatas.Unlocked(i))
                    {
                        OwnedPlayerDatas.UnlockPlayer(i,
                            newDamLv, newHpLv);
                    }
                    else
                        OwnedPlayerDatas.UpdatePlayer(i, newDamLv, newHpLv);
                }
            }
        }

        SavePlayerData();
        PrefData.Converted162 = true;
        return true;
    }

    private void ConvertPlayerDataFrom170()
    {
        if (PrefData.Converted170)
            return;

        // Players who have not finished the tutorial are only marked as converted; their levels
        // are left as they are.
        if (!PrefData.FinishTutorial)
        {
            PrefData.Converted170 = true;
            return;
        }

        foreach (var owned in OwnedPlayerDatas.Datas)
        {
            int newDamLv = owned.DamageLevel;
            int newHpLv = owned.HPLevel;
            // The converter asset is loaded inside the loop, once per owned hero. If it is
            // missing, the method returns before setting Converted170, so the conversion runs
            // again on the next call.
            PlayerDataConverter converter =
                Resources.Load<PlayerDataConverter>("Datas/PlayerDatas/PlayerDataConverter1704");
            if (converter == null)
            {
                Debug.LogError("Cannot load PlayerDataConverter1704.asset at Resources/Datas/PlayerDatas/");
                return;
            }

            // The damage and HP levels are each mapped by hero ID through the converter. A level
            // with no mapping keeps its current value.
            LevelConverted levelConverted = converter.GetConvertedLevel(owned.ID, owned.DamageLevel);
            if (levelConverted != null)
                newDamLv = levelConverted.newLevel;

            levelConverted = converter.GetConvertedLevel(owned.ID, owned.HPLevel);
            if (levelConverted != null)
                newHpLv = levelConverted.newLevel;


            owned.UpdateData(newDamLv, newHpLv);
            Logs.LogFormat(
                "<color = red>Convert Successfully From 1.7.0 Player {0}: (damageLv: {1}, hpLv: {2}) -> (damageLv: {3}, hpLv: {4})</color>"
                , owned.ID
                , owned.DamageLevel
                , owned.HPLevel
                , newDamLv
                , newHpLv);
        }

        SavePlayerData();
        PrefData.Converted170 = true;
    }

    private void ConvertPlayerDataFrom1702()
    {
        if (PrefData.Converted1702)
            return;

        if (!PrefData.FinishTutorial)
        {
            PrefData.Converted1702 = true;
            return;
        }

        foreach (var owned in OwnedPlayerDatas.Datas)
        {
            int newDamLv = owned.DamageLevel;
            int newHpLv = owned.HPLevel;

            bool needConvert = false;
            // Caps the top of the range: any damage or HP level of 47 or more becomes exactly 50.
            // For example, damage 48 with HP 30 becomes 50 and 30, while a hero below 47 on both
            // is left untouched.
            if (owned.DamageLevel >= 47)
            {
                needConvert = true;
                newDamLv = 50;
            }

            if (owned.HPLevel >= 47)
            {
                needConvert = true;
                newHpLv = 50;
            }

            if (needConvert)
            {
                owned.UpdateData(newDamLv, newHpLv);
                Logs.LogFormat(
                    "<color = red>Convert Successfully From 1.3.0 Player {0}: (damageLv: {1}, hpLv: {2}) -> (damageLv: {3}, hpLv: {4})</color>"
                    , owned.ID
                    , owned.DamageLevel
                    , owned.HPLevel
                    , newDamLv
                    , newHpLv);
            }
        }

        // Saves and sets the flag even when no hero needed changes, so the pass runs at most once
        // after the tutorial is finished.
        SavePlayerData();
        PrefData.Converted1702 = true;
    }

    private void ConvertNewComboSystem()
    {
        int playersCount = SingletonFree<GameResources>.Instance.PlayerDatas.Players.Count;
        if (PlayerPrefs.GetInt("ComboConverted") == 0)
        {
            for (int i = 0; i < playersCount; i++)
            {
                var playerData = OwnedPlayerDatas.GetPlayer(i, false);
                if (playerData != null)
                {
                    // Integer division turns the damage level into tiers of ten. Each tier adds
                    // one attack type: level 27 gives tier 2, which grants GroundAttack3,
                    // DashAttack and XXHXAttack.
                    switch (playerData.DamageLevel / 10)
                    {
                        case 0:
                            playerData.OwnedAttackType = AttackType.GroundAttack3;
                            break;
                        case 1:
                            playerData.OwnedAttackType =
                                AttackType.GroundAttack3 | AttackType.DashAttack;
                            break;
                        case 2:
                            playerData.OwnedAttackType =
                                AttackType.GroundAttack3 | AttackType.DashAttack | AttackType.XXHXAttack;
                            break;
                        case 3:
                            playerData.OwnedAttackType =
                                AttackType.GroundAttack3 | AttackType.DashAttack | AttackType.XXHXAttack |
                                AttackType.XXDAttack;
                            break;
                        case 4:
                            playerData.OwnedAttackType =
                                AttackType.GroundAttack3 | AttackType.DashAttack | AttackType.XXHXAttack |
                                AttackType.XXDAttack | AttackType.HoldRelease;
                            break;
                        case 5:
                            playerData.OwnedAttackType =
                                AttackType.GroundAttack3 | AttackType.DashAttack | AttackType.XXHXAttack |
                                AttackType.XXDAttack | AttackType.HoldRelease | AttackType.Ultimate;
                            break;
                        // Levels of 60 and above land here and keep only GroundAttack3, the same
                        // set as tier 0.
                        default:
                            playerData.OwnedAttackType = AttackType.GroundAttack3;
                            break;
                    }
                }
            }

            // The flag is set after all heroes are processed. Heroes unlocked later are not
            // revisited by this conversion.
            PlayerPrefs.SetInt("ComboConverted", 1);
            OwnedPlayerDatas.SaveData();
        }
    }

    private void InitDefaultPlayer()
    {
        OwnedPlayerDatas = new OwnedPlayerDatas();
        // The default roster holds only hero 0, at damage level 1 and HP level 1, and is saved at
        // once.
        OwnedPlayerDatas.UnlockPlayer(0, 1, 1);
        SavePlayerData();
    }

    private void UnlockAllPlayer()
    {
        // Unlocks hero IDs 0 to 6 at level 1. It does not save, so callers must call
        // SavePlayerData to persist the change.
        for (int i = 0; i < 7; i++)
        {
            OwnedPlayerDatas.UnlockPlayer(i, 1, 1);
        }
    }

    public void ReloadCurrentPlayer()
    {
        CurrentPlayer = SingletonFree<GameResources>.Instance.GetPlayer(PrefData.CurrentPlayerID);
    }

    public void SavePlayerData()
    {
        OwnedPlayerDatas.SaveData();
    }

    public PlayerData GetOwnedPlayer(int id)
    {
        return OwnedPlayerDatas.GetPlayerData(id);
    }
    
    public PlayerData GetAllPlayer(int id)
    {
        return OwnedPlayerDatas.GetPlayerDataFromAllPlayer(id);
    }

    /// <summary>
    /// Get damage or hp level
    /// </summary>
    /// <param name="id">playerid</param>
    /// <param name="getDamageLevel"></param>
    /// <returns></returns>
    public int GetPlayerLevel(int id, bool getDamageLevel)
    {
        // Returns -1 when the hero is not found. getDamageLevel true returns the damage level and
        // false returns the HP level.
        var player = OwnedPlayerDatas.GetPlayer(id, true);

        if (player == null)
            return -1;
        
        if (!getDamageLevel)
            return player.HPLevel;

        return player.DamageLevel;
    }

    public int GetComboLevel(int id)
    {
        var player = OwnedPlayerDatas.GetPlayer(id, true);
        if (player == null)
            return 0;
        return player.ComboLevel;
    }

    public float GetPlayerCurrentDamage()
    {
        // Reads the damage of CurrentPlayer's current damage level. It needs ReloadCurrentPlayer
        // to have run and to have found a hero.
        return CurrentPlayer.GetCurrentLevel(true).Damage;
    }

    public float GetPlayerCurrentHP()
    {
        return CurrentPlayer.GetCurrentLevel(false).Hp;
    }

    public bool IsUnlockedPlayer(int id)
    {
        return OwnedPlayerDatas.Unlocked(id);
    }

    public void UnlockPlayer(int id, bool achievement = true, bool isBuy = true)
    {
        if (achievement)
        {
            // Counts toward the Collector achievement through the cached SaveAchievement object,
            // then persists it.
            SaveAchievement.Collector++;
            SaveSetAchievement();
        }
        
        // New heroes always start at damage level 1 and HP level 1 and are saved at once.
        OwnedPlayerDatas.UnlockPlayer(id, 1, 1);
        OwnedPlayerDatas.SaveData();
        // These flags tell the start and upgrade pages to refresh.
        StartPage.IsDataChanged = true;
        UpgradePage.IsDataChanged = true;
        // The UnlockPlayer event also drives the IWantItAll achievement listener. BuyNewHero, sent
        // only when isBuy is true, drives the BuyCharacter weekly mission.
        EventDispatcher.Dispatch(EventKey.UnlockPlayer);
        
        if(isBuy)
            EventDispatcher.Dispatch(EventKey.BuyNewHero);
    }

    public bool FinishTutorial
    {
        get
        {
            // A missing or empty roster counts as not finished. Otherwise the tutorial counts as
            // finished once any owned hero has a damage or HP level above 1.
            if (OwnedPlayerDatas == null || OwnedPlayerDatas.Datas == null || OwnedPlayerDatas.Datas.Count == 0)
                return false;
            foreach (var owned in OwnedPlayerDatas.Datas)
            {
                if (owned.DamageLevel > 1 || owned.HPLevel > 1)
                    return true;
            }

            return false;
        }
    }

    #region Rotate player

    public void HandleFreeTryHero()
    {
        // When a next try-hero is already queued, it is promoted to the current try-hero. The try
        // counters and timestamp are reset, and a new next candidate is drawn.
        if (PlayerPrefs.HasKey("NextTryPlayerID"))
        {
            PrefData.TryingPlayerID = PrefData.NextTryPlayerID;
            PrefData.TryingPlayerTimes = 0;
            PrefData.BoughtRotatePlayerPack = false;
            PrefData.TimeGetFirstTryPlayer = DateTime.Now;
            checkAssign = true;
            GetNextHerotry();
            return;
    
       
        }
        else
        {
            // Reads the saved roster from PrefData rather than the in-memory OwnedPlayerDatas.
            // Candidates are the hero IDs 0 to 6 not yet owned.
            List<SimplePlayerInfo> ownedPLayers = PrefData.OwnedPlayerDatas.Datas;
            int[] ids = new [] { 0, 1, 2, 3, 4, 5, 6 }.Where(p => !ownedPLayers.Exists(x => x.ID == p)).ToArray();

            if (ids.Length == 0)
            {
                // With every hero owned, the try-hero is cleared to -1 and the countdown to 0.
                PrefData.TryingPlayerID = -1;
                PrefData.CountdownTryingPLayer = 0;
                return;
            }

            int index = UnityEngine.Random.Range(0, ids.Length);
            // Redraws while the drawn position within ids equals GameDefine.rateRewardPlayerId.
            // The comparison is against the index, not the hero ID.
            while (index == GameDefine.rateRewardPlayerId)
            {
                index = UnityEngine.Random.Range(0, ids.Length);
            }
            PrefData.TryingPlayerID = ids[index];
        }

        PrefData.TryingPlayerTimes = 0;
        PrefData.BoughtRotatePlayerPack = false;
        PrefData.TimeGetFirstTryPlayer = DateTime.Now;
        GetNextHerotry();
        
        
    }

    public void GetNextHerotry()
    {
        // Returns without touching NextTryPlayerID when no hero in GameResources is flagged
        // Borrow.
        if (SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(id => id.Borrow) == null)
            return;

        List<SimplePlayerInfo> ownedPLayers = PrefData.OwnedPlayerDatas.Datas;
        int PlayerTryingID = SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(id => id.Borrow).ID;

        // Candidates are unowned hero IDs 0 to 6, excluding the ID of the Borrow hero.
        int[] ids = new[] {0, 1, 2, 3, 4, 5, 6}.Where(p => !ownedPLayers.Exists(x => x.ID == p) && p != PlayerTryingID)
            .ToArray();

        if (ids.Length == 0)
        {
            // -1 marks that no next try-hero is available.
            PrefData.NextTryPlayerID = -1;
            return;
        }

        // Each of the three branches draws uniformly from the same candidate list and stores the
        // matching hero's ID. They differ only in the conditions that lead to them.
        if (ShopWeaponItem.CurrTry != null && PlayerPrefs.HasKey("NextTryPlayerID") && ShopWeaponItem.CurrTry.isBuyNextTry)
        {
            int index = UnityEngine.Random.Range(0, ids.Length);

            PrefData.NextTryPlayerID =
                SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(ids[index]).ID;
            return;
        }

        if (EventPage.Instance != null && PlayerPrefs.HasKey("NextTryPlayerID") && EventPage.Instance.CollectHeroFromEvent)
        {
            int index = UnityEngine.Random.Range(0, ids.Length);

            PrefData.NextTryPlayerID =
                SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(ids[index]).ID;
            return;
        }

        int number = UnityEngine.Random.Range(0, ids.Length);
        PrefData.NextTryPlayerID =
            SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(ids[number]).ID;
    }

    private void CheckTimeTryHero()
    {
        // Elapsed time since the try-hero was assigned. A missing stamp defaults to DateTime's
        // minimum value, which makes the elapsed time huge and forces a new rotation.
        TimeSpan timeToBuyForFree =
            DateTime.Now - SecurePlayerPrefs.GetDateTime("TimeGetFirstTryPlayer", default(DateTime));

        // 43200 seconds is 12 hours. Once that passes, the try-hero is rotated.
        if (timeToBuyForFree.TotalSeconds >= 43200)
        {
            HandleFreeTryHero();
        }
    }

    #endregion

    #endregion

    #region OwnedTowerData

    public TowerData TowerData { get; private set; }

    public void InitTowerData()
    {
        TowerRepository towers = SingletonFree<GameResources>.Instance.ShopData.Towers;
        string jsonData = PrefData.OwnedTowerJson;
        // Saved JSON is preferred. Only without it is the legacy format converted, and only if
        // that conversion fails is a fresh tower set created.
        if (!string.IsNullOrEmpty(jsonData))
        {
            TowerData = UnityEngine.JsonUtility.FromJson<TowerData>(jsonData);
        }
        else
        {
            if (!ConvertOldTowerData())
            {
                InitFirstTowerData();
            }
        }
    }

    private bool ConvertOldTowerData()
    {
        // The legacy TowersDt key is deleted after a successful conversion, so this path runs at
        // most once.
        if (!PlayerPrefs.HasKey("TowersDt"))
            return false;

        string json = PlayerPrefs.GetString("TowersDt");
        if (string.IsNullOrEmpty(json))
            return false;

        List<TowerState> list = JsonHelper.FromJson<TowerState>(json);

        if (list == null || list.Count == 0)
            return false;

        if (this.TowerData == null)
        {
            this.TowerData = new TowerData();
        }

        this.TowerData.Datas.Clear();

        // One TowerInfo per shop tower, in order. For example, with 5 shop towers and 3 saved
        // entries, towers 3 and 4 are added locked at level 0. Saved entries beyond the shop count
        // are ignored.
        int count = SingletonFree<GameResources>.Instance.ShopData.Towers.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < list.Count)
            {
                var tower = list[i];
                // Null legacy entries are skipped, so that tower ID gets no TowerInfo at all.
                if (tower != null)
                {
                    this.TowerData.Add(new TowerInfo(i, tower.Unlocked, tower.HpLevel, tower.DamLevel,
                        tower.FirerateLevel));
                }
            }
            else
            {
                this.TowerData.Add(new TowerInfo(i, false, 0, 0, 0));
            }
        }

        SaveTowerData();

        PlayerPrefs.DeleteKey("TowersDt");
        return true;
    }

    private void InitFirstTowerData()
    {
        // Appends to any existing TowerData rather than replacing it. On the load path, TowerData
        // is still null at this point.
        if (this.TowerData == null)
        {
            this.TowerData = new TowerData();
        }

        int count = SingletonFree<GameResources>.Instance.ShopData.Towers.Count;
        for (int i = 0; i < count; i++)
        {
            // Every shop tower starts locked at level 0. Only tower 0 is unlocked below.
            this.TowerData.Add(new TowerInfo(i, false, 0, 0, 0));
        }

        TowerData.Unlock(0);
        SaveTowerData();
    }

    public void SaveTowerData()
    {
        // Serializes the whole TowerData with JsonUtility. InitTowerData reads it back with the
        // same serializer.
        PrefData.OwnedTowerJson = UnityEngine.JsonUtility.ToJson(TowerData);
    }

    public TowerInfo GetTower(int id)
    {
        return TowerData.GetTower(id, true);
    }

    public void UnlockTower(int id, bool save = true)
    {
        // Pass save false to batch several unlocks, then call SaveTowerData once at the end.
        TowerData.Unlock(id);

        if (save)
            SaveTowerData();
    }

    public bool IsUnlockedTower(int id)
    {
        return TowerData.Unlocked(id);
    }

    public void UpgradeTowerDamage(int id)
    {
        // Each upgrade is saved immediately after it is applied.
        GetTower(id).UpgradeDamage();
        SaveTowerData();
    }

    public void UpgradeTowerHP(int id)
    {
        GetTower(id).UpgradeHP();
        SaveTowerData();
    }

    public void UpgradeTowerFirerate(int id)
    {
        GetTower(id).UpgradeFirerate();
        SaveTowerData();
    }

    #endregion

    #region Level Progress

    private void InitLevelProgressData()
    {
        ievent = transform.GetComponent<DifferentSystemBase<int, LevelProgressData>>();
        // The component's answer to an "Init" event replaces the serialized lvProgressData. The if
        // test uses Unity object truthiness, so a null or destroyed result keeps the serialized
        // asset.
        var value = ievent.OnEventHappen("Init", null);
        if (value)
        {
            lvProgressData = value;
        }

        playerProgressPref = PrefData.PlayerStatsProgression;
        if (playerProgressPref == null)
        {
            // A missing save is replaced by a fresh progress record constructed with 50 and saved
            // at once.
            playerProgressPref = new PlayerLevelProgressPref(50);
            SavePlayerLevelProgress();
        }
    }


    public bool UpgradableLvProgress(LevelProgressInfor levelInfor)
    {
        // A null level, such as the result past the last level, is never upgradable.
        if (levelInfor == null)
            return false;

        return playerProgressPref.OwnedExp >= lvProgressData.GetExp(levelInfor.ID);
    }

    public bool UpgradeLvProgress()
    {
        // Advances at most one level per call. Callers wanting several level-ups must call again
        // while it returns true.
        var next = lvProgressData.GetNextLevel(playerProgressPref.CurrentLv);
        if (!UpgradableLvProgress(next))
            return false;

        // Experience is spent, not just compared. For example, 120 owned with a cost of 100 leaves
        // 20.
        playerProgressPref.OwnedExp -= lvProgressData.GetExp(next.ID);
        playerProgressPref.CurrentLv = next.ID;
        var reward = playerProgressPref.GetRewardLevel(next.ID);
        // The level's reward becomes claimable here, but it is not granted until ClaimReward runs.
        if (reward != null)
        {
            reward.Claimable = true;
        }

        SavePlayerLevelProgress();

        EventDispatcher.Dispatch(EventKey.OnAddExpPLayer);
        EventDispatcher.Dispatch(EventKey.OnLevelUpStep, playerProgressPref.CurrentLv);

        // Every fifth level, such as 5, 10 or 15, also raises OnLevelProgressionUp.
        if (playerProgressPref.CurrentLv % 5 == 0)
        {
            EventDispatcher.Dispatch(EventKey.OnLevelProgressionUp, playerProgressPref.CurrentLv);
        }

        return true;
    }

    private void SavePlayerLevelProgress()
    {
        PrefData.PlayerStatsProgression = playerProgressPref;
    }

    public void AddPlayerExpLvProgress(ExpRewardType enemyBeKill)
    {
        // Adds the enum's numeric value as experience. For example, MiniBoss adds 10 and
        // BossChapter adds 100.
        playerProgressPref.OwnedExp += (int) enemyBeKill;
        EventDispatcher.Dispatch(EventKey.OnAddExpPLayer);
        SavePlayerLevelProgress();
    }

    public void AddPlayerExpLvProgress(int enemyBeKill)
    {
        playerProgressPref.OwnedExp += enemyBeKill;
        EventDispatcher.Dispatch(EventKey.OnAddExpPLayer);
        SavePlayerLevelProgress();
    }

    public bool HasAvatar(int ID)
    {
        return playerProgressPref.OwnedAvatars.Contains(ID);
    }

    public bool UnlockAvatar(int ID)
    {
        var list = playerProgressPref.OwnedAvatars;
        // Unlocking an avatar that is already owned returns false and raises no event.
        if (HasAvatar(ID))
            return false;

        // The event is dispatched before the ID is added, so a listener reading OwnedAvatars
        // during the event still sees the old list.
        EventDispatcher.Dispatch(EventKey.OnUnLockAvatar,ID);
        list.Add(ID);
        SavePlayerLevelProgress();
        return true;
    }

    public bool HasBorderAvatar(int ID)
    {
        return playerProgressPref.OwnedBorders.Contains(ID);
    }

    public bool UnlockBorderAvatar(int ID)
    {
        var list = playerProgressPref.OwnedBorders;

        if (HasBorderAvatar(ID))
            return false;

        // The event is sent before the border is added, the same order as in UnlockAvatar.
        EventDispatcher.Dispatch(EventKey.OnUnLockBorder,ID);
        list.Add(ID);

        SavePlayerLevelProgress();

        return true;
    }

    public Sprite GetCurrentAvatarSprite()
    {
        // Indexes the sprite array by the stored avatar index. The index must be within
        // AvatarSprite's range.
        return rewardsImage.AvatarSprite[playerProgressPref.CurrentAvatar];
    }

    public Sprite GetCurrentBorderSprite()
    {
        return rewardsImage.BorderSprite[playerProgressPref.CurrentBorder];
    }

    public bool ClaimableReward(int levelID)
    {
        // Rewards exist only on multiples of five. For example, level 10 can be claimable while
        // level 12 always returns false.
        if (levelID % 5 != 0)
            return false;

        var reward = Array.Find(playerProgressPref.RewardLevels, x => x.ID == levelID);
        // A level with no reward entry, one already claimed, or one not yet made claimable by
        // UpgradeLvProgress cannot be claimed.
        if (reward == null || reward.Claimed || !reward.Claimable)
            return false;

        return true;
    }

    public bool ClaimReward(int levelID)
    {
        // The lookup runs before the check. ClaimableReward repeats it and rejects a null result,
        // so the lookup cannot be null past the check.
        var reward = Array.Find(playerProgressPref.RewardLevels, x => x.ID == levelID);

        if (!ClaimableReward(levelID))
            return false;

        reward.Claimable = false;
        reward.Claimed = true;

        var level = lvProgressData.Datas.Find(x => x.ID == levelID);
        if (level != null)
        {
            // Only avatar and border unlocks are granted here; other reward types in the list are
            // skipped. Each reward's count field is used as the avatar or border ID.
            foreach (var infor in level.RewardInfors)
            {
                if (infor.type == LevelProgressData.RewardType.UnlockAvatar)
                {
                    UnlockAvatar(infor.count);
                }
                else if (infor.type == LevelProgressData.RewardType.UnlockBorder)
                {
                    UnlockBorderAvatar(infor.count);
                }
            }
        }

        // UnlockAvatar and UnlockBorderAvatar save on their own. This final save persists the
        // Claimed flag when no unlock happened.
        SavePlayerLevelProgress();

        return true;
    }

    #region PlayerStats

    public string GetPlayerName()
    {
        return playerProgressPref.PlayerName;
    }

    public void SetPlayerName(string name)
    {
        playerProgressPref.PlayerName = name;
        SavePlayerLevelProgress();
    }

    public int GetCurrentAvatar()
    {
        return playerProgressPref.CurrentAvatar;
    }

    public void SetCurrentAvatar(int index)
    {
        playerProgressPref.CurrentAvatar = index;
        SavePlayerLevelProgress();
    }

    public int GetCurrentBorder()
    {
        return playerProgressPref.CurrentBorder;
    }

    public void SetCurrentBorder(int index)
    {
        playerProgressPref.CurrentBorder = index;
        SavePlayerLevelProgress();
    }

    public int GetCurrentLevel()
    {
        // Both level and experience read as 0 before level progress has been loaded.
        if (playerProgressPref == null) return 0;

        return playerProgressPref.CurrentLv;
    }

    public int GetCurrentExp()
    {
        if (playerProgressPref == null) return 0;
        return playerProgressPref.OwnedExp;
    }

    public void SetCurrentExp(int value)
    {
        playerProgressPref.OwnedExp = value;
        SavePlayerLevelProgress();
    }

    public int GetCurrentOwnedAvatar()
    {
        return playerProgressPref.OwnedAvatars.Count;
    }

    public int GetCurrentOwnedBorder()
    {
        return playerProgressPref.OwnedBorders.Count;
    }

    public bool GetAvatarNotice(int index)
    {
        // Indexes the notice array directly. The index must be within its range.
        return playerProgressPref.AvatarNotice[index];
    }

    public void SetAvatarNotice(int index, bool value)
    {
        playerProgressPref.AvatarNotice[index] = value;
        SavePlayerLevelProgress();
    }

    public bool GetBorderNotice(int index)
    {
        return playerProgressPref.BorderNotice[index];
    }

    public void SetBorderNotice(int index, bool value)
    {
        playerProgressPref.BorderNotice[index] = value;
        SavePlayerLevelProgress();
    }

    public PlayerRewardProgress[] GetRewardLevel()
    {
        return playerProgressPref.GetRewardLevel();
    }

    #endregion

    /// <summary>
    /// Several members share values: BossChapter and Achievement are both 100, and MiniBoss and
    /// Mission are both 10. Equality checks and ToString cannot tell those pairs apart.
    /// </summary>
    public enum ExpRewardType
    {
        ETier1 = 1,
        ETier2 = 2,
        ETier3 = 5,
        MiniBoss = 10,
        BossChapter = 100,
        Achievement = 100,
        Mission = 10
    }

    #endregion

    #region Level star ranking

    public static int NumStars
    {
        get
        {
            // Unlock-all mode always reports 120 stars, whatever is stored. The setter still
            // updates the stored count.
            if (GameDefine.isUnlockAll)
                return 120;
            return numStars;
        }
        set => numStars = value;
    }

    public LevelMode GetSelectLevelMode()
    {
        return selectLevelMode;
    }

    public void SetSelectLevelMode(LevelMode level)
    {
        selectLevelMode = level;
        levelMode = level;
    }

    public LevelMode GetLevelMode()
    {
        return levelMode;
    }

    public void SetLevelMode(LevelMode level)
    {
        levelMode = level;
    }

    private void InitLevelStarRanking()
    {
        // A saved ranking is preferred. When parsing yields null, a new one is sized to the level
        // count of the Resources asset and saved.
        lvStarRanking = UnityEngine.JsonUtility.FromJson<OwnedLevelStarRanking>(PrefData.LevelsStarRanking);
        if (lvStarRanking == null)
        {
            var lvStarRankingData = Resources.Load<LevelStarRankingData>(path);
            lvStarRanking = new OwnedLevelStarRanking(lvStarRankingData.Datas.Count);
            SaveLevelsStarRanking();
        }

        // The star total is loaded separately from the per-level flags.
        NumStars = PrefData.StarRankingCount;
        // The weekly mission check runs here, after star data is loaded.
        CheckTime();
    }

    public void SetStarRanking(int currentLv, LevelMode mode)
    {
        // Level indices outside the ranking are ignored silently.
        if (currentLv < 0 || currentLv >= lvStarRanking.Datas.Count)
            return;

        // The enum value indexes Modes, so each level mode maps to one slot per level.
        int id = (int) mode;
        // Only the first star for a level and mode pair counts. Repeated calls do not increase
        // NumStars or re-send CollectStarRanking, which feeds the GosuGamers achievement.
        if (!lvStarRanking.Datas[currentLv].Modes[id])
        {
            lvStarRanking.Datas[currentLv].Modes[id] = true;
            NumStars++;
            SaveStarRanking();
            SaveLevelsStarRanking();
            
            EventDispatcher.Dispatch(EventKey.CollectStarRanking);
        }
    }

    public float GetRationEnemies(LevelMode level)
    {
        if (level == LevelMode.Easy)
        {
            // Easy sets 1, Normal 50 and Hard 150, and caches the value in EnemiesStatsRatio. Any
            // other mode returns 1 and leaves the field unchanged.
            return EnemiesStatsRatio = 1;
        }
        else if (level == LevelMode.Normal)
        {
            return EnemiesStatsRatio = 50;
        }
        else if (level == LevelMode.Hard)
        {
            return EnemiesStatsRatio = 150;
        }
        else
            return 1;
    }

    private void SaveStarRanking()
    {
        PrefData.StarRankingCount = NumStars;
    }

    private void SaveLevelsStarRanking()
    {
        PrefData.LevelsStarRanking = UnityEngine.JsonUtility.ToJson(lvStarRanking);
    }

    private void GiftStar(int numLevelOpened)
    {
        // Runs once, guarded by IsGiftStar. It resets the star count to 0 and then grants the Easy
        // star for each of the first numLevelOpened levels.
        if (PrefData.IsGiftStar == 0)
        {
            NumStars = 0;
            for (int i = 0; i < numLevelOpened; i++)
            {
                // Levels whose Easy flag is already set are skipped by SetStarRanking, so they are
                // not counted again after the reset.
                SetStarRanking(i, LevelMode.Easy);
            }
            PrefData.IsGiftStar = 1;
        }
        
    }

    private void GiftGemSoulBooter(int numSoulbooter)
    {
        if (PrefData.IsGiftGemSoulBooter == 0)
        {
            // Each leftover Soul item becomes 10 gems and the items are removed. For example, 3
            // items become 30 gems and the Soul count drops by 3.
            PrefData.UpdateGem(numSoulbooter * 10, dispatchEvent: true);
            PrefData.IsGiftGemSoulBooter = 1;
            AddNumberItem(ItemGameType.Soul, -numSoulbooter);
        }
    }

    #endregion

    #region Pack Data

    public int GetID(int indexPackGroup, int indexPackInfor)
    {
        return PackData.GetPackDataInfor(indexPackGroup, indexPackInfor).ID;
    }

    public PackType GetAmountType(int indexPackGroup, int indexPackInfor, int indexAmount)
    {
        return PackData.GetAmountData(indexPackGroup, indexPackInfor, indexAmount).Type;
    }

    public int GetAmount(int indexPackGroup, int indexPackInfor, int indexAmount)
    {
        return PackData.GetAmountData(indexPackGroup, indexPackInfor, indexAmount).Amount;
    }
    
    public Currency GetValueType(int indexPackGroup, int indexPackInfor, int indexValue)
    {
        return PackData.GetValueData(indexPackGroup, indexPackInfor, indexValue).Currency;
    }

    public int GetValue(int indexPackGroup, int indexPackInfor, int indexValue)
    {
        return PackData.GetValueData(indexPackGroup, indexPackInfor, indexValue).Value;
    }

    public int GetSaleValue(int indexPackGroup, int indexPackInfor, int indexValue)
    {
        return PackData.GetValueData(indexPackGroup, indexPackInfor, indexValue).Sale;
    }

    /// <summary>
    /// Grants each content of a bought pack: souls, gems, the first hero's memory pieces, or items.
    /// </summary>
    public void GrantPack(int indexPackGroup, int indexPackInfor)
    {
        // One grant per amount entry of the pack. PackType values without a case fall through the
        // switch and grant nothing.
        for (int i = 0; i < PackData.GetPackDataInfor(indexPackGroup, indexPackInfor).AmountData.Count; i++)
        {
            int amount = GetAmount(indexPackGroup, indexPackInfor, i);
            switch (GetAmountType(indexPackGroup, indexPackInfor, i))
            {
                case PackType.Soul:
                    PrefData.UpdateSoul(amount, true);
                    break;
                case PackType.Gem:
                    PrefData.UpdateGem(amount, true);
                    break;
                case PackType.Memory:
                    // Memory is credited to hero ID 0.
                    PrefData.UpdateMemory(0, amount, true);
                    break;
                case PackType.Hp:
                    AddNumberItem(ItemGameType.Hp, amount);
                    break;
                case PackType.Dam:
                    AddNumberItem(ItemGameType.Dam, amount);
                    break;
            }
        }
    }

    #endregion

    #region Reward

    protected override void Awake()
    {
        // Base setup runs first. The reward table is built here, separately from LoadData.
        base.Awake();

        RewardInfors = RewardIG.RewardDatas;
        NewRatio = new List<float>();

        length = RewardInfors.Count;
        CreateNewRatio();
    }

    private void CreateNewRatio()
    {
        float temp = 0;
        for (int i = 0; i < length; i++)
        {
            // Stores the running total before adding the entry's own ratio. For example, ratios
            // 0.5, 0.3 and 0.2 give thresholds 0, 500 and 800.
            NewRatio.Add(temp);
            temp += RewardInfors[i].Ratio * 1000f;
        }
    }

    public (RewardInGameData.GiftType type, float value, int id) GetReward()
    {
        // Integer draw from 0 to 999, on the same scale as the thresholds in NewRatio.
        int random = UnityEngine.Random.Range(0, 1000);

        // Scans from the last entry down to index 1 and picks the first threshold the draw
        // strictly exceeds. With thresholds 0, 500 and 800, a draw of 850 picks entry 2, 600 picks
        // entry 1, and 500 falls through to entry 0.
        for (int i = length - 1; i > 0; i--)
        {
            if (random > NewRatio[i])
            {
                // On Android, a draw that lands on entry 1 is given entry 0 instead.
                if (GameDefine.isAndroid && i == 1)
                {
                    return (RewardIG.GetGiftType(0), GetReward(0), 0);
                }
                return (RewardIG.GetGiftType(i), GetReward(i), i);
            }
        }

        return (RewardIG.GetGiftType(0), GetReward(0), 0);
    }

    public float GetRatio(int id)
    {
        return RewardInfors[id].Ratio;
    }

    public float GetReward(int id)
    {
        return RewardInfors[id].value;
    }

    #endregion

    #region RNGData

    public void InitRNGData()
    {
        // Keeps references to the asset's lists rather than copies, so changes through these
        // fields also reach rngData.
        rngEnemyData = rngData.RNGEnemyDatas;
        rngPlayerData = rngData.RNGPlayerDatas;
    }

    public float GetRatioRNGPlayer(int index)
    {
        return rngPlayerData[index].Ratio;
    }

    public RNGClassType GetRNGClassType(int index)
    {
        return rngPlayerData[index].ClassType;
    }

    public List<RNGData.ConditionRNG> GetConditionRNGPlayer(int index)
    {
        return rngPlayerData[index].Conditions;
    }

    public List<RNGData.ValueRNG> GetValueRNGPlayer(int index)
    {
        return rngPlayerData[index].ValuePercent;
    }

    public List<float> GetRatioesRNGEnemy(int index)
    {
        return rngEnemyData[index].Ratioes;
    }

    public List<RNGData.ConditionRNG> GetConditionRNGEnemy(int index)
    {
        return rngEnemyData[index].Conditions;
    }

    public List<RNGData.ValueRNG> GetValueRNGEnemy(int index)
    {
        return rngEnemyData[index].ValuePercent;
    }

    public float GetValueBonusRNGEnemy(int index)
    {
        return rngEnemyData[index].ValuePercentBonus;
    }

    public int GetRNGPlayerCount()
    {
        return rngData.RNGPlayerDatas.Count;
    }

    public int GetRNGEnemyCount()
    {
        return rngData.RNGEnemyDatas.Count;
    }

    public IEnumerable<RNGData.RNGPlayerInfor> GetAllRNGPlayerInfo()
    {
        foreach (var rngdata in rngData.RNGPlayerDatas)
        {
            yield return rngdata;
        }
    }

    public RNGData.RNGPlayerInfor GetAllRNGPlayerInfo(int id)
    {
        // Linear search by ID. It returns null when no entry matches.
        foreach (var rngPlayer in GetAllRNGPlayerInfo())
        {
            if (id == rngPlayer.ID)
            {
                return rngPlayer;
            }
        }

        return null;
    }

    public RNGData.RNGEnemyInfor GetAllRNGEnemyInfo(int id)
    {
        foreach (var rngEnemy in GetAllRNGEnemyInfo())
        {
            if (id == rngEnemy.ID)
            {
                return rngEnemy;
            }
        }

        return null;
    }

    public IEnumerable<RNGData.RNGEnemyInfor> GetAllRNGEnemyInfo()
    {
        foreach (var rngdata in rngData.RNGEnemyDatas)
        {
            yield return rngdata;
        }
    }

    /// <summary>
    /// Weighted pick of number distinct entries. The work runs lazily as the caller enumerates, and
    /// number must not exceed the entry count.
    /// </summary>
    public IEnumerable<RNGData.RNGPlayerInfor> GetRandomRNGPlayerInfo(int number)
    {
        if (playerChances == null)
            CreatePlayerChance();

        bool[] itemsSelected = new bool[GetRNGPlayerCount()];

        for (int n = 0; n < number;)
        {
            // Draws a value between 0 and the summed ratio, inclusive of both ends.
            float rand = UnityEngine.Random.Range(0, playerChances[playerChances.Length - 1]);

            float total = 0;
            int index = 0;
            foreach (var info in GetAllRNGPlayerInfo())
            {
                total += info.Ratio;
                // Takes the first unselected entry whose running total reaches the draw. For
                // example, with ratios 1, 3 and 6, a draw of 3.2 picks entry 1. If entry 1 is
                // already selected, the same draw moves on to entry 2.
                if (total >= rand && !itemsSelected[index])
                {
                    itemsSelected[index] = true;
                    yield return info;
                    n++;
                    break;
                }

                // When the draw lands only on entries already chosen, this pass yields nothing and
                // the outer loop draws again without advancing n.
                index++;
            }
        }
    }

    /// <summary>
    /// Each slot is a row index from 0 to 2 into the enemy table. Each slot gets an independent
    /// draw, so the same enemy can be returned for several slots.
    /// </summary>
    public IEnumerable<RNGData.RNGEnemyInfor> GetRandomRNGEnemyInfo(params int[] slots)
    {
        if (enemyChances == null)
            CreateEnemyChance();

        for (int i = 0; i < slots.Length; i++)
        {
            var index = slots[i];
            var max = enemyChances.GetLength(1);
            float rand = UnityEngine.Random.Range(0, enemyChances[index, max - 1]);

            float total = 0;
            foreach (var info in GetAllRNGEnemyInfo())
            {
                // Accumulates only the ratio for this slot's row, mirroring the row totals built
                // in CreateEnemyChance.
                total += info.Ratioes[index];
                if (total >= rand)
                {
                    yield return info;
                    break;
                }
            }
        }
    }

    void CreatePlayerChance()
    {
        playerChances = new float[GetRNGPlayerCount()];

        float total = 0;
        int index = 0;
        foreach (var info in GetAllRNGPlayerInfo())
        {
            total += info.Ratio;
            // playerChances[i] holds the sum of ratios 0 to i. Its last element is the upper bound
            // for a draw.
            playerChances[index] = total;
            index++;
        }
    }

    void CreateEnemyChance()
    {
        enemyChances = new float[3, GetRNGEnemyCount()];

        float eliteTotal = 0;
        float minionTotal = 0;
        float outpostTotal = 0;

        int index = 0;
        foreach (var info in GetAllRNGEnemyInfo())
        {
            // Each row accumulates one Ratioes index: row 0 from index 0, row 1 from index 1, row
            // 2 from index 2.
            eliteTotal += info.Ratioes[0];
            minionTotal += info.Ratioes[1];
            outpostTotal += info.Ratioes[2];
            enemyChances[0, index] = eliteTotal;
            enemyChances[1, index] = minionTotal;
            enemyChances[2, index] = outpostTotal;
            index++;
        }
    }

    public void ChangeIconRNGPlayer(List<Image> imgs)
    {
        var count = rngPlayerData.Count;
        for (int i = 0; i < imgs.Count; i++)
        {
            // Stops at whichever list is shorter; extra images keep their current sprites.
            if (i >= count)
                return;

            imgs[i].GetComponent<Image>().sprite = rngPlayerData[i].Icon;
        }
    }

    public void ChangeIconRNGEnemy(List<Image> imgs)
    {
        var count = rngEnemyData.Count;
        for (int i = 0; i < imgs.Count; i++)
        {
            if (i >= count)
                return;

            imgs[i].GetComponent<Image>().sprite = rngEnemyData[i].Icon;
        }
    }

    #endregion

    void FirstLoadEventRotion()
    {
        // Runs once per install, guarded by a PlayerPrefs flag. It resets the big event and the
        // progress and claims of every mission.
        if (PlayerPrefs.GetInt(FirstLoadEventRotionKey,0) == 0)
        {
            PlayerPrefs.SetInt(FirstLoadEventRotionKey,1);
            eventbigdata.ResetEvent();
            foreach (var eventrotion in Mission.Datas)
            {
                eventrotion.ResetProgress();
                eventrotion.Resetclaim();
            }
        }
    }
    #region EventDaily

    void ListenEventRotion()
    {
        // Each handler here must be removed with the same delegate in RemoveListenEventRotion.
        // Both lists are kept in step by hand.
        EventDispatcher.AddListener(EventKey.KillEnemiesTier1, KillEnemies);
        EventDispatcher.AddListener(EventKey.ResetEvent, ResetMission);
        EventDispatcher.AddListener(EventKey.KillEnemiesTier2, KillEnemies2);
        EventDispatcher.AddListener(EventKey.KillEnemiesTier3, KillEnemies3);
        EventDispatcher.AddListener(EventKey.UpgradeDamagePlay, UpgradeHeroDame);
        EventDispatcher.AddListener(EventKey.UpgradeHPPlayer, UpgradeHeroHP);
        EventDispatcher.AddListener(EventKey.KillMiniBoss, KillminiBoss);
        EventDispatcher.AddListener(EventKey.KillBoss, KillBoss);
        EventDispatcher.AddListener(EventKey.BreakBarrels, BreakBarrels);
        EventDispatcher.AddListener(EventKey.BuyNewHero, BuyNewHero);
        EventDispatcher.AddListener(EventKey.TowerMax, UpgradeTower);
        EventDispatcher.AddListener(EventKey.ClaimDailyReward, ClaimDailyReward);
        EventDispatcher.AddListener(EventKey.HeroMax, UpgradeHeroMax);
        EventDispatcher.AddListener(EventKey.OnGemChanged, UseGem);
        EventDispatcher.AddListener(EventKey.OnSoulChanged, AddSouldEvent);
        EventDispatcher.AddListener(EventKey.UseItem, UseItemEvent);
        EventDispatcher.AddListener(EventKey.CollectItemSpin, CollectItemEvent);
        EventDispatcher.AddListener(EventKey.ClearStoryLevel, UpgradeProgressPlayerClear);
        EventDispatcher.AddListener(EventKey.TryACharacter, TryCharacter);
        EventDispatcher.AddListener(EventKey.FinisMission, FinisMisson);
        EventDispatcher.AddListener(EventKey.EnemyTakeHit, PlayerDamage);
        EventDispatcher.AddListener(EventKey.ClearAndNoTakeDame, CheckClearNoDame);
    }

    void RemoveListenEventRotion()
    {
        EventDispatcher.RemoveListener(EventKey.KillEnemiesTier1, KillEnemies);
        EventDispatcher.RemoveListener(EventKey.ResetEvent, ResetMission);
        EventDispatcher.RemoveListener(EventKey.KillEnemiesTier2, KillEnemies2);
        EventDispatcher.RemoveListener(EventKey.KillEnemiesTier3, KillEnemies3);
        EventDispatcher.RemoveListener(EventKey.UpgradeDamagePlay, UpgradeHeroDame); 
        EventDispatcher.RemoveListener(EventKey.UpgradeHPPlayer, UpgradeHeroHP);
        EventDispatcher.RemoveListener(EventKey.KillMiniBoss, KillminiBoss);
        EventDispatcher.RemoveListener(EventKey.KillBoss, KillBoss);
        EventDispatcher.RemoveListener(EventKey.BreakBarrels, BreakBarrels);
        EventDispatcher.RemoveListener(EventKey.BuyNewHero, BuyNewHero);
        EventDispatcher.RemoveListener(EventKey.TowerMax, UpgradeTower);
        EventDispatcher.RemoveListener(EventKey.ClaimDailyReward, ClaimDailyReward);
        EventDispatcher.RemoveListener(EventKey.HeroMax, UpgradeHeroMax);
        EventDispatcher.RemoveListener(EventKey.OnGemChanged, UseGem);
        EventDispatcher.RemoveListener(EventKey.OnSoulChanged, AddSouldEvent);
        EventDispatcher.RemoveListener(EventKey.UseItem, UseItemEvent);
        EventDispatcher.RemoveListener(EventKey.CollectItemSpin, CollectItemEvent);
        EventDispatcher.RemoveListener(EventKey.ClearStoryLevel, UpgradeProgressPlayerClear);
        EventDispatcher.RemoveListener(EventKey.TryACharacter, TryCharacter);
        EventDispatcher.RemoveListener(EventKey.FinisMission, FinisMisson);
        EventDispatcher.RemoveListener(EventKey.EnemyTakeHit, PlayerDamage);
        EventDispatcher.RemoveListener(EventKey.ClearAndNoTakeDame, CheckClearNoDame);
    }

    void KillEnemies()
    {
        AddEventRotationProgress(QuestID.KillEnemyT1, 1);
    }

    void AddSouldEvent(object num)
    {
        // Only soul gains count toward the AddSoul mission; spending is ignored.
        int number = (int) num;
        if (number > 0)
            AddEventRotationProgress(QuestID.AddSoul, number);
    }

    void UseGem(object num)
    {
        int number = (int) num;
        // Gem changes arrive signed. Only spending counts, turned positive: a change of -30 adds
        // 30 to UseGem.
        if (number < 0)
            AddEventRotationProgress(QuestID.UseGem, -number);
    }

    void UseItemEvent(object num)
    {
        int number = (int) num;

        AddEventRotationProgress(QuestID.UseItem, number);
    }

    void CollectItemEvent(object num)
    {
        int number = (int) num;

        AddEventRotationProgress(QuestID.GetItemSpin, number);
    }

    void KillEnemies2()
    {
        AddEventRotationProgress(QuestID.KillEnemyT2, 1);
    }

    void KillEnemies3()
    {
        AddEventRotationProgress(QuestID.KillEnemyT3, 1);
    }

    void KillminiBoss()
    {
        AddEventRotationProgress(QuestID.KillMiniboss, 1);
    }

    void KillBoss()
    {
        AddEventRotationProgress(QuestID.KillBoss, 1);
    }


    void UpgradeHeroDame()
    {
        // One damage upgrade advances both damage-upgrade missions by one.
        AddEventRotationProgress(QuestID.UpgradePlayerDame1, 1);
        AddEventRotationProgress(QuestID.UpgradePlayerDame2, 1);
    }

    void UpgradeHeroHP()
    {
        AddEventRotationProgress(QuestID.UpgradePlayerHP1, 1);
        AddEventRotationProgress(QuestID.UpgradePlayerHP2, 1);
    }

    void UpgradeHeroMax()
    {
        AddEventRotationProgress(QuestID.UpgradePlayerMax, 1);
    }

    void UpgradeTower()
    {
        AddEventRotationProgress(QuestID.UpgradeTowerMax, 1);
    }

    void BreakBarrels()
    {
        AddEventRotationProgress(QuestID.BreakBarrels, 1);
    }

    void BuyNewHero()
    {
        AddEventRotationProgress(QuestID.BuyCharacter, 1);
    }

    void ClaimDailyReward()
    {
        AddEventRotationProgress(QuestID.GetDailyReward, 1);
    }

    void UpgradeProgressPlayerClear()
    {
        // Keeps a per-hero clear count in PlayerPrefs and passes the running total, not 1, as the
        // progress amount. For example, the hero's third clear passes 3.
        var number = PlayerPrefs.GetInt(KeyEventlevel + CurrentPlayer.name, 0);
        number++;
        PlayerPrefs.SetInt(KeyEventlevel + CurrentPlayer.name, number);

        AddEventRotationProgress(QuestID.UseCharacter1, number);
        AddEventRotationProgress(QuestID.UseCharacter2, number);
    }

    void TryCharacter()
    {
        AddEventRotationProgress(QuestID.TryACharacter, 1);
    }

    void FinisMisson()
    {
        AddEventRotationProgress(QuestID.FinisMission, 1);
    }

    void PlayerDamage(object num)
    {
        // Adds this hit's damage to the hero's stored running total, then passes that total to
        // three missions.
        var number = PlayerPrefs.GetInt(KeyEventDame + CurrentPlayer.name, 0);
        var numberAction = (int) num;

        number += numberAction;
        PlayerPrefs.SetInt(KeyEventDame + CurrentPlayer.name, number);

        AddEventRotationProgress(QuestID.UseCharacter3, number);
        AddEventRotationProgress(QuestID.UseCharacter4, number);
        AddEventRotationProgress(QuestID.UseCharacter5, number);
    }

    void CheckClearNoDame()
    {
        // Counts clears without damage per hero, passing the running total to the mission.
        var letterClearCounter = PlayerPrefs.GetInt(KeyEventClear + CurrentPlayer.name, 0);

        letterClearCounter++;
        PlayerPrefs.SetInt(KeyEventClear + CurrentPlayer.name, letterClearCounter);

        AddEventRotationProgress(QuestID.UseCharacter6, letterClearCounter);
    }

    void ResetMission()
    {
        ResetEvent();
    }

    public void AddEventRotationProgress(QuestID questName, int number)
    {
        // Every QuestID raised by the handlers must exist in Mission.Datas. Otherwise Find returns
        // null and the call throws.
        Mission.Datas.Find(mission => mission.ID == questName).AddProgress(number);
    }

    public void ResetEvent()
    {
        // Resets progress only. Selection and claim state stay as they are.
        foreach (var daily in Mission.Datas)
        {
            daily.ResetProgress();
        }
    }

    void GetRandomMission()
    {
        // BreakBarrels is kept out of the easy pool.
        var easy = Mission.Datas.FindAll(mision => mision.Dificult == QuestDificult.Easy && mision.ID != QuestID.BreakBarrels);
        var nomal = Mission.Datas.FindAll(mision => mision.Dificult == QuestDificult.Normal);
        var hard = Mission.Datas.FindAll(mision => mision.Dificult == QuestDificult.Hard);

        // Clears selection, progress and claims on all missions before the new week's draw.
        foreach (var mission in Mission.Datas)
        {
            mission.UnSelect();
            mission.ResetProgress();
            mission.Resetclaim();
        }

        ResetMissionBig();
        
        // Draws without replacement, removing each pick from its pool, so no mission repeats
        // within a difficulty.
        for (int i = 0; i < numEasy; i++)
        {
            var number = UnityEngine.Random.Range(0, easy.Count);
            MissionWeek.Add(easy[number]);
            easy.RemoveAt(number);
        }

        for (int i = 0; i < numNomal; i++)
        {
            var number = UnityEngine.Random.Range(0, nomal.Count);
            MissionWeek.Add(nomal[number]);
            nomal.RemoveAt(number);
        }

        for (int i = 0; i < numHard; i++)
        {
            var number = UnityEngine.Random.Range(0, hard.Count);
            MissionWeek.Add(hard[number]);
            hard.RemoveAt(number);
        }

        foreach (var mission in MissionWeek)
        {
            mission.Select();
        }

        // Stamps the start of the new week. CheckTime measures the next seven days from this time.
        SecurePlayerPrefs.SetDateTime(FirstDayKey, DateTime.Now);
    }

    void GetCurrentMission()
    {
        // Rebuilds the week from the persisted Selected flags, so a restart keeps the same
        // missions.
        MissionWeek.Clear();
        foreach (var mission in Mission.Datas)
        {
            if (mission.Selected)
            {
                MissionWeek.Add(mission);
            }
        }
    }

    void CheckTime()
    {
        // Time left until the seven-day mark (604800 seconds). It is negative once the week has
        // passed.
        var timeToResetEvent =
            SecurePlayerPrefs.GetDateTime(FirstDayKey, default(DateTime)) + TimeSpan.FromSeconds(604800) -
            DateTime.Now;

        timeSpanData = TimeSpan.FromSeconds((timeToResetEvent).TotalSeconds);
        
        // A new week is drawn once seven days have passed, or when no stamp was ever saved because
        // the default DateTime is far in the past.
        if ((DateTime.Now - SecurePlayerPrefs.GetDateTime(FirstDayKey, default(DateTime))).TotalSeconds >= 604800)
        {
            GetRandomMission();
        }
        else
        {
            GetCurrentMission();
        }
    }

    void ResetMissionBig()
    {
        eventbigdata.ResetEvent();
    }

    #endregion

    #region Achievement2019

    void AddProgressAchievement2019(AchievementID ID, int number)
    {
        // The achievement ID must exist in AchivementDatas, otherwise the call throws. Every
        // progress change also sends AddProgressAchievement2019.
        achievementNewData.AchivementDatas.Find(achi => achi.ID == ID).AddProgress(number);
        
        EventDispatcher.Dispatch(EventKey.AddProgressAchievement2019);
    }

    void ListenAchievement2019()
    {
        // The one-time backfill runs before the listeners are attached.
        FirstLoadAchievement2019();
        
        // Each handler here must be removed with the same delegate in RemoveListenAchievemen2019.
        EventDispatcher.AddListener(EventKey.CollectStarRanking, AddPrgGosuGamers);
        EventDispatcher.AddListener(EventKey.UnlockPlayer, AddPrgIWantItAll);
        EventDispatcher.AddListener(EventKey.UpgradePassLevelTarget, AddPrgFullyPrepared);
        EventDispatcher.AddListener(EventKey.ClaimDailyReward, AddPrgItaLongWar);
        EventDispatcher.AddListener(EventKey.OnRotate, AddprgIfeelingLucky);
        EventDispatcher.AddListener(EventKey.Collect50gemSpin, AddPrgItrainingGem);
        EventDispatcher.AddListener(EventKey.OnLevelUpStep, AddPrgPowerLeveling);
        EventDispatcher.AddListener(EventKey.BuyItemsInShop, AddPrgShopaholic);
        EventDispatcher.AddListener(EventKey.KillEnemy, AddPrgItrainingCyborgfluid);
        EventDispatcher.AddListener(EventKey.KillEnemySuvivor, AddPrgIwillsurvivor);
        EventDispatcher.AddListener(EventKey.KillBossSurvivor, AddPrgIhavetheHighGround);
        EventDispatcher.AddListener(EventKey.KillEnemyAAHRPlayer4, AddPrgIttimetoDuel);
        EventDispatcher.AddListener(EventKey.UnlockCommandPlayer3, AddPrgMasterofNinjustsu);
        EventDispatcher.AddListener(EventKey.UpgradeDamePlayer2, AddPrgTheBiggestSword);
        EventDispatcher.AddListener(EventKey.UpgradeHPplayer1, AddPrgThebestAttackStrategy);
        EventDispatcher.AddListener(EventKey.KillEnemyUltiPlayer5, AddPrgHyperLightOverdrive);
        EventDispatcher.AddListener(EventKey.ClearLastLevelwithLady, AddPrgDonUnderestimateaniceLady);
        EventDispatcher.AddListener(EventKey.UpgradeMaxPlayer6, AddPrgIamDeath);
    }
    
    void RemoveListenAchievemen2019()
    {
        EventDispatcher.RemoveListener(EventKey.CollectStarRanking, AddPrgGosuGamers);
        EventDispatcher.RemoveListener(EventKey.UnlockPlayer, AddPrgIWantItAll);
        EventDispatcher.RemoveListener(EventKey.UpgradePassLevelTarget, AddPrgFullyPrepared);
        EventDispatcher.RemoveListener(EventKey.ClaimDailyReward, AddPrgItaLongWar);
        EventDispatcher.RemoveListener(EventKey.OnRotate, AddprgIfeelingLucky);
        EventDispatcher.RemoveListener(EventKey.Collect50gemSpin, AddPrgItrainingGem);
        EventDispatcher.RemoveListener(EventKey.OnLevelUpStep, AddPrgPowerLeveling);
        EventDispatcher.RemoveListener(EventKey.BuyItemsInShop, AddPrgShopaholic);
        EventDispatcher.RemoveListener(EventKey.KillEnemy, AddPrgItrainingCyborgfluid);
        EventDispatcher.RemoveListener(EventKey.KillEnemySuvivor, AddPrgIwillsurvivor);
        EventDispatcher.RemoveListener(EventKey.KillBossSurvivor, AddPrgIhavetheHighGround);
        EventDispatcher.RemoveListener(EventKey.KillEnemyAAHRPlayer4, AddPrgIttimetoDuel);
        EventDispatcher.RemoveListener(EventKey.UnlockCommandPlayer3, AddPrgMasterofNinjustsu);
        EventDispatcher.RemoveListener(EventKey.UpgradeDamePlayer2, AddPrgTheBiggestSword);
        EventDispatcher.RemoveListener(EventKey.UpgradeHPplayer1, AddPrgThebestAttackStrategy);
        EventDispatcher.RemoveListener(EventKey.KillEnemyUltiPlayer5, AddPrgHyperLightOverdrive);
        EventDispatcher.RemoveListener(EventKey.ClearLastLevelwithLady, AddPrgDonUnderestimateaniceLady);
        EventDispatcher.RemoveListener(EventKey.UpgradeMaxPlayer6, AddPrgIamDeath);  
    }

    void Resetachievement2019()
    {
        foreach (var achi in achievementNewData.AchivementDatas)
        {
            achi.ResetProgress();
        }
    }

    void AddPrgGosuGamers()
    {
        AddProgressAchievement2019(AchievementID.GosuGamers, 1);
    }

    void AddPrgIWantItAll()
    {
        AddProgressAchievement2019(AchievementID.IWantItAll, 1);
    }

    void FirstLoadAchievement2019()
    {
        // One-time backfill of achievement progress from existing saves, guarded by
        // IsFirstLoadAchievement2019. It relies on level progress and stars, which LoadData loads
        // earlier.
        if (PrefData.IsFirstLoadAchievement2019 == 0)
        {
            PrefData.IsFirstLoadAchievement2019 = 1;
            // Owning more than one hero adds a single point to IWantItAll, whatever the roster
            // size.
            if (PrefData.OwnedPlayerDatas.Datas.Count > 1)
            {
                AddProgressAchievement2019(AchievementID.IWantItAll, 1);
            }

            if (GetCurrentLevel() > 0)
            {
                AddProgressAchievement2019(AchievementID.PowerLeveling, GetCurrentLevel());
            }

            if (SingletonFree<GameResources>.Instance.GetPlayer(1).Unlocked)
            {
                AddPrgTheBiggestSword(SingletonFree<GameResources>.Instance.GetPlayer(1).CurrentDamageLevel);
            }

            // Uses the star count as it stands at this point in LoadData, before GiftStar may
            // reset it.
            AddProgressAchievement2019(AchievementID.GosuGamers, NumStars);

            AddPrgThebestAttackStrategy(SingletonFree<GameResources>.Instance.GetPlayer(0).CurrentHPLevel);
        }
    }

    void AddPrgFullyPrepared(object num)
    {
        var temp = PlayerPrefs.GetInt(Achie2019UpgradeDameKey + CurrentPlayer.name, 0);
        // The stored value is overwritten by num before use. The key ends up holding the latest
        // num, and FullyPrepared grows by num.
        temp = (int) num;
        PlayerPrefs.SetInt(Achie2019UpgradeDameKey + CurrentPlayer.name, temp);
        AddProgressAchievement2019(AchievementID.FullyPrepared, temp);
    }

    void AddPrgItaLongWar()
    {
        AddProgressAchievement2019(AchievementID.ItaLongWar, 1);
    }

    void AddprgIfeelingLucky()
    {
        AddProgressAchievement2019(AchievementID.IfeelingLucky, 1);

        //AchievementNew IfeelingLucky, ItrainingGem
        var RewardItem1 =
            achievementNewData.AchivementDatas.Find(achie => achie.ID == AchievementID.IfeelingLucky);
        var RewardItem2 =
            achievementNewData.AchivementDatas.Find(achie => achie.ID == AchievementID.ItrainingGem);

        // After five lucky spins, each further spin adds 1 to RebelagainstDestin, plus 2 more once
        // at least one gem spin is recorded. For example, spin six with one gem spin adds 3.
        if (RewardItem1.Progress >= 5)
        {
            AddPrgRebelagainstDestiny(1);
        }

        if (RewardItem1.Progress >= 5 && RewardItem2.Progress >= 1)
        {
            AddPrgRebelagainstDestiny(2);
        }
    }

    void AddPrgItrainingGem()
    {
        AddProgressAchievement2019(AchievementID.ItrainingGem, 1);

        //AchievementNew IfeelingLucky, ItrainingGem
        var RewardItem1 =
            achievementNewData.AchivementDatas.Find(achie => achie.ID == AchievementID.IfeelingLucky);
        var RewardItem2 =
            achievementNewData.AchivementDatas.Find(achie => achie.ID == AchievementID.ItrainingGem);

        // The gem-spin counterpart adds 1 once a gem spin is recorded, plus 2 more when
        // IfeelingLucky has reached 5.
        if (RewardItem2.Progress >= 1)
        {
            AddPrgRebelagainstDestiny(1);
        }

        if (RewardItem2.Progress >= 1 && RewardItem1.Progress >= 5)
        {
            AddPrgRebelagainstDestiny(2);
        }
    }

    void AddPrgRebelagainstDestiny(int num)
    {
        AddProgressAchievement2019(AchievementID.RebelagainstDestin, num);
    }

    void AddPrgPowerLeveling(object num)
    {
        AddProgressAchievement2019(AchievementID.PowerLeveling, (int) num);
    }

    void AddPrgShopaholic()
    {
        AddProgressAchievement2019(AchievementID.Shopaholic, 1);
    }

    void AddPrgItrainingCyborgfluid()
    {
        AddProgressAchievement2019(AchievementID.ItrainingCyborgfluid, 1);
    }

    void AddPrgIwillsurvivor()
    {
        AddProgressAchievement2019(AchievementID.Iwillsurvive, 1);
    }

    void AddPrgIhavetheHighGround()
    {
        AddProgressAchievement2019(AchievementID.IhavetheHighGround, 1);
    }


    void AddPrgIttimetoDuel()
    {
        AddProgressAchievement2019(AchievementID.IttimetoDuel, 1);
    }

    void AddPrgMasterofNinjustsu()
    {
        AddProgressAchievement2019(AchievementID.MasterofNinjustsu, 1);
    }

    void AddPrgTheBiggestSword(object num)
    {
        // The payload is a level, added to TheBiggestSword as progress. The first-load backfill
        // passes hero 1's damage level here.
        AddProgressAchievement2019(AchievementID.TheBiggestSword, (int) num);
    }

    void AddPrgThebestAttackStrategy(object num)
    {
        AddProgressAchievement2019(AchievementID.ThebestAttackStrategy, (int) num);
    }

    void AddPrgHyperLightOverdrive()
    {
        AddProgressAchievement2019(AchievementID.HyperLightOverdrive, 1);
    }

    void AddPrgDonUnderestimateaniceLady()
    {
        AddProgressAchievement2019(AchievementID.DonUnderestimateaniceLady, 1);
    }

    void AddPrgIamDeath()
    {
        AddProgressAchievement2019(AchievementID.IamDeath, 1);
    }

    #endregion
}
