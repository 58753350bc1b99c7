/*
 * Hands its own transform back to EffectManager's shared spawn pool when Disable is called.
 */
using UnityEngine;

public class EnemySlash : MonoBehaviour
{
    public void Disable()
    {
        EffectManager.Instance.Spawner.Despawn(transform);
    }
}
