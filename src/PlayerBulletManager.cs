/*
 * Singleton whose Awake sets Instance, while Start falls back to a SpawnPool on this object and
 * gives it to the Player2 ultimate prefab's AutoDestroyObj.
 */
using PathologicalGames;
using UnityEngine;

public class PlayerBulletManager : MonoBehaviour
{
    public static PlayerBulletManager Instance;

    public SpawnPool Spawner;

    public GameObject Player1SkillStartPrefab;
    public GameObject Player2UltiPrefab;
    public GameObject Player3UltiArrowPrefab;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (Spawner == null) Spawner = GetComponent<SpawnPool>();

        Player2UltiPrefab.GetComponent<AutoDestroyObj>().Spawner = Spawner;
    }
}
