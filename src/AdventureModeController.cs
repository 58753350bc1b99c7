using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adventure mode: a chapter is a row of levels, each on a freshly generated map, each a row of
/// waves drawn from the chapter data. A wave locks the camera on the area around the player until
/// its enemies are beaten or its time limit runs out. Beating the last level completes the
/// chapter. Instance is set only while the mode runs.
/// </summary>
public class AdventureModeController : MonoBehaviour
{
    public static AdventureModeController Instance;

    public AdventureChapterData Data;
    public RandomMapGenerator MapGenerator;
    public LayerMask GroundCheck;
    public int CurrentChapter;
    public int CurrentLevel;
    public int CurrentWave;
    /// <summary>
    /// The enemies of the wave being fought.
    /// </summary>
    public List<Enemy> Enemies = new List<Enemy>();

    [SerializeField] private float _timeBetweenWaves = 2f;

    private float _mapLeft;
    private float _mapRight;

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        Enemies.Clear();
        EventDispatcher.Dispatch(EventKey.FinishAdventureMode);
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void SetChapter(int chapter, int level)
    {
        CurrentChapter = chapter;
        SetLevel(level);
    }

    /// <summary>
    /// Generates the level's map and plays it from its first wave.
    /// </summary>
    public void SetLevel(int level)
    {
        CurrentLevel = level;
        CurrentWave = 0;
        ClearWave();
        BuildMap();
        StartCoroutine(Run());
    }

    /// <summary>
    /// Plays the current level again from the given wave, on the same map.
    /// </summary>
    public void SetWave(int wave)
    {
        CurrentWave = wave;
        ClearWave();
        StartCoroutine(Run());
    }

    /// <summary>
    /// A fresh run of the current chapter: full revives, no leftover slot-machine debuffs.
    /// </summary>
    public void ReplayAdvetureMode()
    {
        PrefData.NumberReviveLeftInAdventureMode = Data.GetReviveNumber();
        PlayerPrefs.SetInt("RNGIllusion", 0);
        PlayerPrefs.SetInt("RNGLockdown", 0);
        SetChapter(CurrentChapter, 0);
    }

    /// <summary>
    /// The player came back from death: one revive is spent and the wave goes on.
    /// </summary>
    public void ContinueAdvetureMode()
    {
        PrefData.NumberReviveLeftInAdventureMode--;
    }

    private void ClearWave()
    {
        StopAllCoroutines();
        EnemyManager.Instance.DespawnAllEnemies();
        Enemies.Clear();
        GameController.NumberOfEnermyOfWave = 0;
    }

    /// <summary>
    /// A level with a boss wave gets the flat boss map. The player starts on the map's first cell.
    /// </summary>
    private void BuildMap()
    {
        transform.position = Data.GetlevelPosition(CurrentChapter, CurrentLevel);

        bool isBossLevel = false;
        int waveCount = Data.GetWaveCount(CurrentChapter, CurrentLevel);
        for (int i = 0; i < waveCount; i++)
        {
            isBossLevel |= Data.IsBossWave(CurrentChapter, CurrentLevel, i);
        }

        MapGenerator.Generate(isBossLevel);
        MapGenerator.GenCollider();
        MapGenerator.GenObject();

        var mapData = MapGenerator.gen.mapData;
        var origin = MapGenerator.transform.position;
        _mapLeft = origin.x;
        _mapRight = origin.x + mapData.grid.x - 1;
        FreeArea();

        var start = origin + new Vector3(mapData.startIndex.x + 1, -mapData.startIndex.y + 1);
        GameController.PlayerTrans.position = start;
        PlayerController.Instance.SetCheckPointPosition(start);
    }

    IEnumerator Run()
    {
        while (true)
        {
            int waveCount = Data.GetWaveCount(CurrentChapter, CurrentLevel);
            while (CurrentWave < waveCount)
            {
                yield return StartCoroutine(RunWave());
                FreeArea();
                yield return new WaitForSeconds(_timeBetweenWaves);
                CurrentWave++;
            }

            if (CurrentLevel + 1 >= Data.GetLevelCount(CurrentChapter))
            {
                break;
            }

            CurrentLevel++;
            CurrentWave = 0;
            EnemyManager.Instance.DespawnAllEnemies();
            Enemies.Clear();
            GameController.NumberOfEnermyOfWave = 0;
            BuildMap();
        }

        GameController.IsPlaying = false;
        PageManager.Instance.GamePopup.SetComplete();
    }

    IEnumerator RunWave()
    {
        bool isBoss = Data.IsBossWave(CurrentChapter, CurrentLevel, CurrentWave);
        bool isMiniBoss = Data.IsMiniBossWave(CurrentChapter, CurrentLevel, CurrentWave);
        LockArea(isBoss ? Data.BossSceneInfo : isMiniBoss ? Data.MiniBossSceneInfo : Data.NormalSceneInfo);
        PageManager.Instance.GamePage.FightNotify.RunAnimation();

        var enemies = new List<EnemyType>(Data.GetEnemiesToSpawn(CurrentChapter, CurrentLevel, CurrentWave));
        var miniBosses = isMiniBoss
            ? new List<MiniBossType>(Data.GetMiniBossesToSpawn(CurrentChapter, CurrentLevel, CurrentWave))
            : new List<MiniBossType>();
        // The counter is raised by the whole wave first, so early deaths cannot end the wave.
        GameController.NumberOfEnermyOfWave += enemies.Count + miniBosses.Count + (isBoss ? 1 : 0);

        foreach (var type in enemies)
        {
            Spawn(Data.GetEnemy(type).transform, type);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        }

        foreach (var type in miniBosses)
        {
            Spawn(Data.GetMiniBoss(type).transform, Data.ToConvert(type)).GetComponent<BossController>().StartBoss(3.3f, 2f);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        }

        if (isBoss)
        {
            var boss = Data.GetBoss(Data.GetBossToSpawn(CurrentChapter, CurrentLevel, CurrentWave));
            Spawn(boss.transform, boss.EType).GetComponent<BossController>().StartBoss(3.3f, 2f);
        }

        // A wave with a time limit moves on when the time is up, whatever is left of it.
        float timeLimit = Data.GetTimeLimitOfWave(CurrentChapter, CurrentLevel, CurrentWave);
        float startTime = Time.time;
        yield return new WaitUntil(() => GameController.NumberOfEnermyOfWave <= 0
                                         || (timeLimit > 0 && GameController.IsPlaying && Time.time - startTime >= timeLimit));
        Enemies.RemoveAll(e => !e.IsLive);
    }

    /// <summary>
    /// Places a new enemy at a random point of the locked area, on the ground below it, with the
    /// chapter's stat scale.
    /// </summary>
    private Enemy Spawn(Transform prefab, EnemyType type)
    {
        var enemy = EnemyManager.Instance.EnemySpawner.Spawn(prefab).GetComponent<Enemy>();
        enemy.transform.SetParent(EnemyManager.Instance.transform);
        enemy.BuildStat(0, Data.GetChapterScale(CurrentChapter));
        enemy.SetCurrenHP = enemy.MaxHP;

        var x = Random.Range(PlayerController.LimitLeftPos, PlayerController.LimitRightPos);
        var position = new Vector3(x, GameController.PlayerTrans.position.y + 2);
        var hit = Physics2D.Raycast(position, Vector2.down, 20, GroundCheck);
        if (hit.collider != null)
        {
            EffectManager.Instance.SpawnAppearEffectEnemy(type, hit.point);
            position = new Vector3(hit.point.x, hit.point.y + enemy.UpDistance);
        }

        enemy.transform.position = position;
        enemy.UpdateFacing();
        Enemies.Add(enemy);
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyAppear);
        return enemy;
    }

    /// <summary>
    /// bound: x and y are how far the area reaches left and right of the player, z and w how far
    /// down and up from the level's height.
    /// </summary>
    private void LockArea(AdventureChapterData.SceneInfo sceneInfo)
    {
        var playerX = GameController.PlayerTrans.position.x;
        var left = Mathf.Clamp(playerX - sceneInfo.bound.x, _mapLeft, _mapRight);
        var right = Mathf.Clamp(playerX + sceneInfo.bound.y, _mapLeft, _mapRight);
        var bottom = transform.position.y - sceneInfo.bound.z;
        var top = transform.position.y + sceneInfo.bound.w;
        var cam = SingletonBind<CameraController>.Instance;
        cam.SetBoundaries(top, bottom, left, right);
        cam.ResetBoundsImmediate(left, right);
        MapManager.Instance.UpdateLimitPos();
    }

    /// <summary>
    /// Between waves the whole map is open.
    /// </summary>
    private void FreeArea()
    {
        var cam = SingletonBind<CameraController>.Instance;
        cam.SetBoundaries(left: _mapLeft, right: _mapRight);
        cam.ResetBoundsImmediate(_mapLeft, _mapRight);
        MapManager.Instance.UpdateLimitPos();
    }
}
