using PathologicalGames;
using UnityEngine;

/// <summary>
/// The effect pool and the effect prefabs that enemies, bosses and heroes spawn from it.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    public SpawnPool Spawner;

    [Header("Enemies")]
    public Transform AppearEffectEnemy;
    public Transform EnemyTakeHit;
    public Transform EDieEffect1;
    public Transform EDieEffect2;
    public Transform EDieEffect3;
    public Transform BDieEffect;

    [Header("Mini bosses")]
    public Transform miniBoss1Wave;
    public Transform miniBoss5Tornado;
    public Transform miniBoss13Laser;

    [Header("Heroes")]
    public Transform StartSkillEffect;
    public Transform DashTrigger;
    public Transform Player1Ulti;
    public Transform Player3SkillLoop;
    public Transform Player3HoldXLoop;
    public Transform Player4XXDBullet;
    public Transform Player5HoldXLoop;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays the appear effect on the ground point under an enemy that has just spawned.
    /// </summary>
    public void SpawnAppearEffectEnemy(EnemyType type, Vector2 point)
    {
        Spawner.Spawn(AppearEffectEnemy).position = point;
    }
}
