using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defense mode: the chosen tower stands between two spawn points and the waves come at it from
/// both sides, one side after the other. When the last wave is beaten the waves start over with
/// DefenseModeGroup.Loop one higher, which makes the enemies tougher. Instance is set only while
/// the mode runs.
/// </summary>
public class DefenseModeController : MonoBehaviour
{
    public static DefenseModeController Instance;

    /// <summary>
    /// The point enemies walk to.
    /// </summary>
    public Transform TowerTrans;
    public TowerController CurTower;
    public GameObject LeftSpawn;
    public GameObject RightSpawn;
    public LayerMask GroundCheck;
    public List<SceneInfor.Wave> Waves = new List<SceneInfor.Wave>();
    /// <summary>
    /// The enemies of the wave being fought.
    /// </summary>
    public List<Enemy> EnemiesInWave = new List<Enemy>();

    [SerializeField] private float _timeBetweenWaves = 3f;

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        EnemiesInWave.Clear();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Sets up the equipped tower, puts the player beside it and starts the first wave.
    /// </summary>
    public void StartDefense()
    {
        CurTower.Init(GameController.TowerId);
        DefenseModeGroup.Loop = 1;
        GameController.PlayerTrans.position = TowerTrans.position;
        PlayerController.Instance.SetCheckPointPosition(TowerTrans.position);
        SingletonBind<CameraController>.Instance.ResetBoundsImmediate(LeftSpawn.transform.position.x, RightSpawn.transform.position.x);
        StartCoroutine(RunWaves());
    }

    IEnumerator RunWaves()
    {
        int waveNumber = 0;
        while (Waves.Count > 0)
        {
            foreach (var wave in Waves)
            {
                waveNumber++;
                PageManager.Instance.GamePage.DefenseUpdateWave(waveNumber);
                yield return StartCoroutine(SpawnWave(wave));
                yield return new WaitUntil(() => GameController.NumberOfEnermyOfWave <= 0);
                EnemiesInWave.Clear();
                yield return new WaitForSeconds(_timeBetweenWaves);
            }

            DefenseModeGroup.Loop++;
        }
    }

    /// <summary>
    /// The enemies come in turn from the left and the right spawn point. The wave counter is raised
    /// by the whole wave first, so early deaths cannot end the wave.
    /// </summary>
    IEnumerator SpawnWave(SceneInfor.Wave wave)
    {
        GameController.NumberOfEnermyOfWave += wave.Enemies.Count;
        for (int i = 0; i < wave.Enemies.Count; i++)
        {
            var infor = wave.Enemies[i];
            var spawn = i % 2 == 0 ? LeftSpawn : RightSpawn;
            EnemiesInWave.Add(GameController.SpawnWaveEnemy(wave, infor, spawn.transform.position, GroundCheck));
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        }
    }
}
