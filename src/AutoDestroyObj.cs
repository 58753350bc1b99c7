using System.Collections;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Gives itself back to Spawner _liveTime seconds after each spawn.
/// </summary>
public class AutoDestroyObj : MonoBehaviour
{
    public SpawnPool Spawner;
    [SerializeField] private float _liveTime = 1f;

    private void OnEnable()
    {
        StartCoroutine(Despawn());
    }

    private IEnumerator Despawn()
    {
        yield return new WaitForSeconds(_liveTime);
        Spawner.Despawn(transform);
    }
}
