/*
 * Runs one combat area. InitData copies the area's boundaries, zoom, position and size from
 * SceneInfor onto the ProCamera2D trigger components. When the boundaries trigger fires,
 * StartSpawn locks the camera, plays fight music and starts Spawn. Spawn goes through
 * SceneInfor.Waves in order, spawning each wave's enemies and waiting for the shared
 * GameController.NumberOfEnermyOfWave counter to reach zero before the next wave. After the last
 * wave it unlocks the camera, restores map music and deactivates the object, whose OnDisable stops
 * coroutines and, in Adventure mode, re-enables all four camera boundaries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Random = UnityEngine.Random;

public class SceneInforObj : MonoBehaviour
{
    /// <summary>
    /// The area whose trigger fired most recently, even if it had already spawned. It is cleared
    /// after that area's final wave.
    /// </summary>
    public static SceneInforObj CurScene;

    /// <summary>
    /// Holds the z position of the main camera's ProCamera2D transform, read in StartSpawn and
    /// later passed to UnlockCamSize.
    /// </summary>
    private float _camSize;
    public bool IsSpawned = false;
    public List<Enemy> Enemies;
    public SceneInfor SceneInfor;
    public ProCamera2DTriggerBoundaries TriggerBoundaries;
    public ProCamera2DTriggerZoom TriggerZoom;
    public LayerMask GroundCheck;
    /// <summary>
    /// Index into SceneInfor.Waves, advanced by Spawn and reset to 0 by each StartSpawn.
    /// </summary>
    public int WaveIndex = 0;
    public bool useTopBound = false;
    public bool useBotBound = false;
    public bool useLeftBound = false;
    public bool useRightBound = false;

    private void OnEnable()
    {
        // Lets a reactivated area spawn its waves again.
        IsSpawned = false;

        TriggerBoundaries.UpdateInterval = 0;
    }

    /// <summary>
    /// Turns off only the left and right limits; the top and bottom limits stay as they were.
    /// </summary>
    public void DisableBounds()
    {
        TriggerBoundaries.UseLeftBoundary = false;
        TriggerBoundaries.UseRightBoundary = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start runs once per object, so re-enabling the area does not subscribe StartSpawn a
        // second time.
        TriggerBoundaries.OnEnteredTrigger += StartSpawn;
    }

    private void OnDisable()
    {
        // Stops the wave coroutine and any boss warnings still running, so a disabled area spawns
        // nothing more.
        StopAllCoroutines();
        ResetBoundaries();
    }

    private void ResetBoundaries()
    {
        // The null-conditional skips the call when no CameraController instance exists.
        if (GameController.PlayMode == PlayMode.Adventure)
            SingletonBind<CameraController>.Instance?.SetUseBoundaries(top: true, bot: true, left: true, right: true);
    }




    /// <summary>
    /// Also clears IsSpawned directly, because OnEnable does not run when the object is already
    /// active.
    /// </summary>
    public void ResetScene()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        IsSpawned = false;
    }

    /// <summary>
    /// Enemies is cleared after each wave, so this kills only the current wave's enemies. The null
    /// check skips destroyed ones.
    /// </summary>
    public void KillWave()
    {
        foreach (var enemy in Enemies)
        {
            if (enemy != null)
                enemy.KillEnemy(false, false);
        }
    }

    /// <summary>
    /// Boundaries are stored relative to the area; StartSpawn adds the area's x position to turn
    /// them into world coordinates.
    /// </summary>
    public void InitData()
    {
        TriggerBoundaries.TopBoundary = SceneInfor.Top;
        TriggerBoundaries.BottomBoundary = SceneInfor.Bottom;
        TriggerBoundaries.LeftBoundary = SceneInfor.Left;
        TriggerBoundaries.RightBoundary = SceneInfor.Right;
        TriggerZoom.TargetZoom = SceneInfor.TargetZoom;
        transform.position = SceneInfor.Position;
        // A zero Size keeps the trigger's existing scale.
        if (SceneInfor.Size != Vector3.zero)
            TriggerBoundaries.transform.localScale = SceneInfor.Size;
    }

    public float GetCamSize()
    {
        return _camSize;
    }

    private void StartSpawn()
    {
        // CurScene is set before the IsSpawned guard, so re-entering a finished or running area
        // still makes it current.
        CurScene = this;
        if (IsSpawned) return;
        _camSize = Camera.main.GetComponent<ProCamera2D>().transform.position.z;
        IsSpawned = true;
        WaveIndex = 0;
        Enemies.Clear();
        StartCoroutine(Spawn());
        MapManager.Instance.UpdateLimitPos();
        // Example: LeftBoundary -8 with the area at x 20 gives a world left bound of 12.
        var leftBounds = TriggerBoundaries.LeftBoundary + this.transform.position.x;
        var rightBounds = TriggerBoundaries.RightBoundary + this.transform.position.x;
        SingletonBind<CameraController>.Instance.ResetBoundsImmediate(leftBounds, rightBounds);

        // The zone index is clamped to the last fight track. With 3 tracks and Zone 5, track index
        // 2 plays.
        SoundController.PlayBackgroundSound(
            SoundController.Instance.BackGroundFight[GameController.Zone >= SoundController.Instance.BackGroundFight.Length ? SoundController.Instance.BackGroundFight.Length - 1 : GameController.Zone], true);
    }

    /// <summary>
    /// After the delay, plays the boss warning five times, one second apart.
    /// </summary>
    IEnumerator PlaySoudWarning(float second)
    {
        yield return new WaitForSeconds(second);
        for (int i = 0; i < 5; i++)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.WarnBoss);
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator Spawn()
    {
        PageManager.Instance.GamePage.FightNotify.RunAnimation();
        yield return new WaitForSeconds(0.2f);
        var waves = SceneInfor.Waves;
        var countWave = SceneInfor.Waves.Count;
        // Waves of any type other than SpawnEnemy spawn nothing; the loop only advances WaveIndex
        // for them.
        while (WaveIndex < countWave)
        {
            var wave = waves[WaveIndex];
            if (wave.Type == WaveType.SpawnEnemy)
            {
                if (wave.IsBossWave)
                {
                    GamePage.IsBossUpdate = true;
                    PageManager.Instance.GamePage.BossHp.SetActive(true);
                    PageManager.Instance.GamePage.ResetHpBarBoss(1);
                    var enemies = wave.Enemies;
                    var numberOfEnemies = enemies.Count;
                    // The counter is raised by the whole wave size before spawning. The WaitUntil
                    // below resumes only when it has fallen back to zero or below.
                    GameController.NumberOfEnermyOfWave += numberOfEnemies;
                    int id = 0;
                    while (id < numberOfEnemies)
                    {
                        SoundController.PlaySoundEffect(SoundController.Instance.EnemyAppear);

                        // Each boss starts its own warning coroutine, so several bosses produce
                        // overlapping warnings.
                        StartCoroutine(PlaySoudWarning(0.2f));
                        var enemy = EnemyManager.Instance.SpawnBoss(((int)enemies[id].Type)).GetComponent<Enemy>();

                        enemy.transform.position = transform.position + enemies[id].Position;
                        enemy.transform.SetParent(EnemyManager.Instance.transform);
                        Enemies.Add(enemy);
                        // The ray only places the appear effect on the ground; the boss itself
                        // stays at its configured position.
                        var hit = Physics2D.Raycast(enemy.transform.position, Vector2.down, 10, GroundCheck);
                        if (hit.collider != null)
                            EffectManager.Instance.SpawnAppearEffectEnemy(enemies[id].Type, hit.point);
                        enemy.GetComponent<BossController>().StartBoss(3.3f, 2f);
                        // Spawns are staggered by a random 0.1 to 0.5 seconds.
                        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
                        id++;
                    }
                    yield return new WaitUntil(() => GameController.NumberOfEnermyOfWave <= 0);
                    Enemies.Clear();
                }
                else
                {
                    var enemies = wave.Enemies;
                    var numberOfEnemies = enemies.Count;
                    GameController.NumberOfEnermyOfWave += numberOfEnemies;

                    int id = 0;
                    while (id < numberOfEnemies)
                    {
                        SoundController.PlaySoundEffect(SoundController.Instance.EnemyAppear);
                        var enemy = EnemyManager.Instance.SpawnEnemy(((int)enemies[id].Type)).GetComponent<Enemy>();

                        enemy.transform.position = transform.position + enemies[id].Position;
                        enemy.UpdateFacing();
                        Enemies.Add(enemy);
                        // The ray starts 2 units above the spawn point, so ground from 2 above to
                        // 8 below that point is found.
                        var hit = Physics2D.Raycast(enemy.transform.position + Vector3.up * 2, Vector2.down, 10, GroundCheck);
                        if (hit.collider != null)
                        {
                            EffectManager.Instance.SpawnAppearEffectEnemy(enemies[id].Type, hit.point);
                            // Enemies with an UpDistance are snapped above the ground hit.
                            // Example: hit (5, 1) with UpDistance 3 puts the enemy at (5, 4).
                            if (Mathf.Abs(enemy.UpDistance) > 0.1f)
                            {
                                enemy.transform.position = new Vector3(hit.point.x, hit.point.y + enemy.UpDistance);
                            }
                            else
                                enemy.transform.position = transform.position + enemies[id].Position;
                        }
                        else
                        {
                            enemy.transform.position = transform.position + enemies[id].Position;
                        }
                        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
                        id++;
                    }
                    yield return new WaitUntil(() => GameController.NumberOfEnermyOfWave <= 0);
                    // Clearing the list keeps KillWave from touching enemies of finished waves.
                    Enemies.Clear();
                }
            }

            WaveIndex++;
        }

        // Waits one frame before cleaning up after the last wave.
        yield return null;

        CurScene = null;

        GameController.Instance.UnlockCamSize(_camSize);
        SoundController.PlayBackgroundSound(
            SoundController.Instance.BackGroundMap[0], true);
        // Deactivation triggers OnDisable, which restores the camera boundaries in Adventure mode.
        gameObject.SetActive(false);
    }
}
