using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Runs a match: starts the chosen mode when the start page's play button is pressed, keeps the
/// run's score, kills, souls and experience, and stops it again. The state the menus, enemies and
/// pickups read between runs is static. A story level ends on its boss's death (SetComplete and
/// UnlockLevel); a run ends on the player's death (ShowRevive, then SetGameover), on the tower's
/// fall in defense mode, or on the last level of an adventure chapter.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    public static PlayMode PlayMode;
    /// <summary>
    /// Zero-based level within the zone; -1 is the tutorial.
    /// </summary>
    public static int Level = -1;
    /// <summary>
    /// One-based zone.
    /// </summary>
    public static int Zone = 1;
    public static int Score;
    public static bool IsTestPlayer;
    /// <summary>
    /// Enemies of the current wave still standing; raised before a wave spawns, lowered by each
    /// death.
    /// </summary>
    public static int NumberOfEnermyOfWave;
    public static int NumEnemiesKilled;
    public static Transform PlayerTrans;
    public static bool SoulsBooster;
    public static bool IsPlaying;
    public static int TowerId;

    public static event Action OnNumSoulChange;
    public static event Action OnLoadNew;

    /// <summary>
    /// Items picked on the start page, spent when the run starts.
    /// </summary>
    private static readonly List<ItemGameType> _itemsSelected = new List<ItemGameType>();

    public PlayerController Player;
    public int Exp;
    public int AllExpCollectedOneMap;
    public bool IsDoubleSoul;

    [SerializeField] private AdventureModeController _adventureMode;
    [SerializeField] private DefenseModeController _defenseMode;

    [Header("Endless mode")]
    [SerializeField] private Transform _endlessArena;
    [SerializeField] private List<SceneInfor.Wave> _endlessWaves = new List<SceneInfor.Wave>();
    [SerializeField] private LayerMask _groundCheck;
    [SerializeField] private float _timeBetweenWaves = 2f;

    private int _numSoul;
    private GameObject _map;

    /// <summary>
    /// Souls collected in this run.
    /// </summary>
    public int NumSoul
    {
        get => _numSoul;
        set
        {
            _numSoul = value;
            OnNumSoulChange?.Invoke();
        }
    }

    private void Awake()
    {
        Instance = this;
        TowerId = PrefData.CurrentTower;
        // The mode controllers are switched on only while their mode runs.
        _adventureMode.gameObject.SetActive(false);
        _defenseMode.gameObject.SetActive(false);
    }

    /// <summary>
    /// From the start page, the run starts behind the loading screen that takes the page away.
    /// Replay and Next call it with false, already behind their own transition.
    /// </summary>
    public void StartGame(bool fromMenu = true)
    {
        if (fromMenu)
        {
            BlackLoading.Instance.Loading(() =>
            {
                PageManager.Instance.StartPage.Hide();
                Play(true);
            });
        }
        else
        {
            Play(false);
        }
    }

    private void Play(bool newRun)
    {
        Score = 0;
        NumEnemiesKilled = 0;
        NumberOfEnermyOfWave = 0;
        HitControl.MaxHit = 0;
        NumSoul = 0;
        Exp = 0;
        AllExpCollectedOneMap = 0;
        SceneInforObj.CurScene = null;

        PageManager.Instance.StartGame();
        PageManager.Instance.GamePage.Show();
        PageManager.Instance.ControlPage.Show();
        Player.gameObject.SetActive(true);
        PlayerTrans = Player.transform;
        IsPlaying = true;
        SoundController.PlayBackgroundSound(SoundController.Instance.BackGroundMap[0], true);

        switch (PlayMode)
        {
            case PlayMode.Endless:
                EndlessModeGroup.Loop = 1;
                PlacePlayer(_endlessArena.position);
                StartCoroutine(RunEndless());
                break;
            case PlayMode.Defence:
                _defenseMode.gameObject.SetActive(true);
                _defenseMode.StartDefense();
                break;
            case PlayMode.Adventure:
                _adventureMode.gameObject.SetActive(true);
                if (newRun)
                {
                    _adventureMode.CurrentChapter = AdventureModeGroup.CurChapter;
                    _adventureMode.ReplayAdvetureMode();
                }
                else
                {
                    _adventureMode.SetLevel(_adventureMode.CurrentLevel);
                }
                break;
            default:
                LoadStoryMap();
                break;
        }

        EventDispatcher.Dispatch(EventKey.OnStartGame);
        OnLoadNew?.Invoke();
    }

    /// <summary>
    /// Takes the run down: map, enemies, pickups, effects, mode controllers and the player.
    /// </summary>
    public void StopGame()
    {
        IsPlaying = false;
        StopAllCoroutines();
        SceneInforObj.CurScene = null;
        if (_map != null)
        {
            Destroy(_map);
            _map = null;
        }
        MapManager.Instance.SceneInforObjs.Clear();
        _adventureMode.gameObject.SetActive(false);
        _defenseMode.gameObject.SetActive(false);

        EnemyManager.Instance.DespawnAllEnemies();
        EnemyManager.Instance.DespawnAllBullets();
        PoolManager.Pools["IT"].DespawnAll();
        RemoveAllEffect();
        GamePage.IsBossUpdate = false;
        PageManager.Instance.GamePage.BossHp.SetActive(false);

        Player.gameObject.SetActive(false);
        PageManager.Instance.StopGame();
    }

    /// <summary>
    /// The story maps are GameData.Maps in level order, the tutorial first: map (Zone - 1) * 10 +
    /// Level + 1. The player starts at the map's origin.
    /// </summary>
    private void LoadStoryMap()
    {
        var mapManager = MapManager.Instance;
        var maps = SingletonBind<GameData>.Instance.Maps;
        _map = Instantiate(maps[(Zone - 1) * 10 + Level + 1], mapManager.transform);
        mapManager.SceneInforObjs.Clear();
        mapManager.SceneInforObjs.AddRange(_map.GetComponentsInChildren<SceneInforObj>(true));
        foreach (var scene in mapManager.SceneInforObjs)
        {
            scene.InitData();
        }
        PlacePlayer(_map.transform.position);
    }

    /// <summary>
    /// The start point is also the first checkpoint, where a revive puts the player back.
    /// </summary>
    private void PlacePlayer(Vector3 position)
    {
        PlayerTrans.position = position;
        Player.SetCheckPointPosition(position);
    }

    /// <summary>
    /// Endless mode plays its waves around the arena one after another; each time the last one is
    /// beaten they start over with EndlessModeGroup.Loop one higher, which makes the enemies
    /// tougher.
    /// </summary>
    IEnumerator RunEndless()
    {
        while (_endlessWaves.Count > 0)
        {
            foreach (var wave in _endlessWaves)
            {
                yield return StartCoroutine(SpawnEndlessWave(wave));
                yield return new WaitUntil(() => NumberOfEnermyOfWave <= 0);
                yield return new WaitForSeconds(_timeBetweenWaves);
            }

            EndlessModeGroup.Loop++;
        }
    }

    IEnumerator SpawnEndlessWave(SceneInfor.Wave wave)
    {
        // Raised by the whole wave first, so early deaths cannot end the wave.
        NumberOfEnermyOfWave += wave.Enemies.Count;
        foreach (var infor in wave.Enemies)
        {
            SpawnWaveEnemy(wave, infor, _endlessArena.position, _groundCheck);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
    }

    /// <summary>
    /// One enemy of a wave: spawned at origin plus its offset, among EnemyManager's enemies, with its
    /// appear effect where it stands on the ground; a boss wave's enemy starts its boss entrance.
    /// </summary>
    public static Enemy SpawnWaveEnemy(SceneInfor.Wave wave, SceneInfor.EnemyInfor infor, Vector3 origin, LayerMask ground)
    {
        var enemy = (wave.IsBossWave
            ? EnemyManager.Instance.SpawnBoss((int)infor.Type)
            : EnemyManager.Instance.SpawnEnemy((int)infor.Type)).GetComponent<Enemy>();
        enemy.transform.position = origin + infor.Position;
        enemy.transform.SetParent(EnemyManager.Instance.transform);
        enemy.UpdateFacing();

        var hit = Physics2D.Raycast(enemy.transform.position + Vector3.up * 2, Vector2.down, 10, ground);
        if (hit.collider != null)
        {
            EffectManager.Instance.SpawnAppearEffectEnemy(infor.Type, hit.point);
        }

        if (wave.IsBossWave)
        {
            enemy.GetComponent<BossController>().StartBoss(3.3f, 2f);
        }

        SoundController.PlaySoundEffect(SoundController.Instance.EnemyAppear);
        return enemy;
    }

    /// <summary>
    /// An arena is over: the camera goes back to the depth it had before the arena zoomed it, and
    /// the player's limits back to the camera's boundaries.
    /// </summary>
    public void UnlockCamSize(float camZ)
    {
        var camTrans = Camera.main.transform;
        camTrans.position = new Vector3(camTrans.position.x, camTrans.position.y, camZ);
        SingletonBind<CameraController>.Instance.ResetBounds();
    }

    /// <summary>
    /// Picks or unpicks an item for the next run and tells whether it is picked now. An item that
    /// is not owned cannot be picked, nor Hp, which the fight's own button spends.
    /// </summary>
    public static bool SetItem(ItemGameType type)
    {
        if (_itemsSelected.Remove(type))
        {
            return false;
        }

        if (type == ItemGameType.Hp || !GameData.CanUseItem(type))
        {
            return false;
        }

        _itemsSelected.Add(type);
        return true;
    }

    /// <summary>
    /// Spends one of each picked item for the run that starts, and gives the hero its value for
    /// that run.
    /// </summary>
    public static void UseItemStartGame()
    {
        int used = 0;
        foreach (var type in _itemsSelected)
        {
            if (GameData.UseItem(type))
            {
                used++;
                var item = SingletonFree<GameResources>.Instance.ShopData.Items.Find(i => i.Type == type);
                Instance.Player.UseItem(type, item.Value);
            }
        }
        _itemsSelected.Clear();

        if (used > 0)
        {
            EventDispatcher.Dispatch(EventKey.UseItem, used);
        }
    }

    public static void ClearItemUse()
    {
        _itemsSelected.Clear();
    }

    /// <summary>
    /// Opens a zone once the stars reach its requirement.
    /// </summary>
    public static void UnlockZone(int zoneIndex, int numStars)
    {
        var data = SingletonBind<GameData>.Instance;
        if (!data.ZonePageDt.ZoneData[zoneIndex].IsOpen && numStars >= data.UnlockMapViaStarRanking.Stories[zoneIndex])
        {
            data.ZonePageDt.UnlockZone(zoneIndex);
        }
    }

    /// <summary>
    /// Clears the effects still playing when a result screen opens.
    /// </summary>
    public static void RemoveAllEffect()
    {
        EffectManager.Instance.Spawner.DespawnAll();
    }

    /// <summary>
    /// The story level just won: its star for the chosen difficulty, its gate completed, and the
    /// next gate opened, or after the zone's last level the next zone if the stars allow it. The
    /// tutorial has no gate.
    /// </summary>
    public static void UnlockLevel()
    {
        // Winning the tutorial level ends the first tutorial; winning a story level ends the play tutorial
        // that leads the player to it.
        if (Level < 0)
        {
            PrefData.FinishTutorial = true;
            return;
        }

        PrefData.FinishPlayStoryTutorial = true;
        var data = SingletonBind<GameData>.Instance;
        int zoneIndex = Zone - 1;
        data.SetStarRanking(zoneIndex * 10 + Level, data.GetLevelMode());

        var zonePage = data.ZonePageDt;
        zonePage.GetGateInfor(zoneIndex, Level).GateState = 2;
        zonePage.ZoneData[zoneIndex].SaveZoneData(zoneIndex);

        if (Level < 9)
        {
            if (zonePage.GetGateInfor(zoneIndex, Level + 1).GateState == 0)
            {
                zonePage.UnlockGate(zoneIndex, Level + 1);
                GameData.SaveAchievement.UnlockLevel++;
                GameData.SaveSetAchievement();
            }
        }
        else if (zoneIndex + 1 < GameConfig.NumZone)
        {
            UnlockZone(zoneIndex + 1, GameData.NumStars);
        }

        EventDispatcher.Dispatch(EventKey.ClearStoryLevel);
    }
}
