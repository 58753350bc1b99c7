/*
 * Keeps a static handle to itself and routes every enemy, mini boss, boss and enemy-bullet spawn
 * through two PathologicalGames SpawnPool components on the same GameObject. Awake picks up both
 * pools by component order, so callers can only use Instance and the Spawn methods after it has
 * run. Enemy, mini boss and boss prefabs are chosen by index into inspector lists, while each
 * bullet comes from one fixed serialized prefab. The DespawnAll methods empty one pool at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until then and points at whichever instance woke last.
    /// </summary>
    public static EnemyManager Instance;

    public SpawnPool EnemySpawner;
    public SpawnPool BulletSpawner;

    public GameObject EnemyHpBar;
    public GameObject MarkEnemy;

    [Header("Bullets Enemy")]

    [SerializeField]
    private Transform _enemy3Bullet;
    [SerializeField]
    private Transform _enemy4Bullet;

    [Header("Bullets Mini Boss")]

    [SerializeField]
    private Transform _miniBoss3Bullet1;
    [SerializeField]
    private Transform _miniBoss3Bullet2;
    [SerializeField]
    private Transform _miniBoss3Bullet3;
    [SerializeField]
    private Transform _miniBoss4Bullet;
    [SerializeField]
    private Transform _miniBoss5BumpLine;
    [SerializeField]
    private Transform _miniBoss8Bullet;
    [SerializeField]
    private Transform _miniBoss9MiniBoom;
    [SerializeField]
    private Transform _miniBoss9BigBoom;
    [SerializeField]
    private Transform _miniBoss11Children;
    [SerializeField]
    private Transform _miniBoss12MiniRocket;
    [SerializeField]
    private Transform _miniBoss12BigRocket;
    [SerializeField]
    private Transform _miniBoss13Weapon;

    [Header("Enemies Prefab")]
    public List<Transform> Enemies;

    [Header("Mini Boss Prefab")]
    public List<Transform> MiniBoss;

    [Header("Boss Prefab")]
    public List<Transform> Boss;

    private void Awake()
    {
        Instance = this;
        // Overwrites any pools set in the inspector: the first SpawnPool component becomes the
        // enemy pool and the second the bullet pool. With fewer than two components, reading
        // spawners[1] throws IndexOutOfRangeException.
        var spawners = GetComponents<SpawnPool>();
        EnemySpawner = spawners[0];
        BulletSpawner = spawners[1];
    }

    /// <summary>
    /// Every bullet method below returns the pooled instance's transform from BulletSpawner rather
    /// than a new object.
    /// </summary>
    public Transform SpawnBullet3()
    {
        return BulletSpawner.Spawn(_enemy3Bullet);
    }

    #region SpawnMiniBossBullets

    public Transform SpawnMiniBoss3Bullet1()
    {
        return BulletSpawner.Spawn(_miniBoss3Bullet1);
    }
    public Transform SpawnMiniBoss3Bullet2()
    {
        return BulletSpawner.Spawn(_miniBoss3Bullet2);
    }
    public Transform SpawnMiniBoss3Bullet3()
    {
        return BulletSpawner.Spawn(_miniBoss3Bullet3);
    }
    public Transform SpawnMiniBoss4Bullet()
    {
        return BulletSpawner.Spawn(_miniBoss4Bullet);
    }
    public Transform SpawnMiniBoss5BumpLine()
    {
        return BulletSpawner.Spawn(_miniBoss5BumpLine);
    }
    public Transform SpawnMiniBoss8Bullet()
    {
        return BulletSpawner.Spawn(_miniBoss8Bullet);
    }
    public Transform SpawnMiniBoss9MiniBoom()
    {
        return BulletSpawner.Spawn(_miniBoss9MiniBoom);
    }
    public Transform SpawnMiniBoss9BigBoom()
    {
        return BulletSpawner.Spawn(_miniBoss9BigBoom);
    }
    public Transform SpawnMiniBoss11Children()
    {
        return BulletSpawner.Spawn(_miniBoss11Children);
    }
    public Transform SpawnMiniBoss12BigRocket()
    {
        return BulletSpawner.Spawn(_miniBoss12BigRocket);
    }
    public Transform SpawnMiniBoss12MiniRocket()
    {
        return BulletSpawner.Spawn(_miniBoss12MiniRocket);
    }
    public Transform SpawnMiniBoss13Weapond()
    {
        return BulletSpawner.Spawn(_miniBoss13Weapon);
    }
    #endregion SpawnMiniBossBullets

    public Transform SpawnBullet4()
    {
        return BulletSpawner.Spawn(_enemy4Bullet);
    }

    /// <summary>
    /// type is a zero-based list index, so SpawnEnemy(0) spawns the first entry of Enemies. An
    /// index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public Transform SpawnEnemy(int type)
    {
        return EnemySpawner.Spawn(Enemies[type]);
    }
    public Transform SpawnMiniBoss(int type)
    {
        return EnemySpawner.Spawn(MiniBoss[type]);
    }
    public Transform SpawnBoss(int type)
    {
        return EnemySpawner.Spawn(Boss[type]);
    }


    /// <summary>
    /// Mini bosses and bosses share this pool with ordinary enemies, so this clears all of them but
    /// leaves bullets alive.
    /// </summary>
    public void DespawnAllEnemies()
    {
        EnemySpawner.DespawnAll();
    }

    public void DespawnAllBullets()
    {
        BulletSpawner.DespawnAll();
    }

}
