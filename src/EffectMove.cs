using UnityEngine;

/// <summary>
/// Moves an effect in a straight line at Velocity, in world units per second. Speed is the size the
/// spawner gives Velocity; the direction is the spawner's choice.
/// </summary>
public class EffectMove : MonoBehaviour
{
    public float Speed = 10f;
    [HideInInspector] public Vector2 Velocity;

    private void Update()
    {
        transform.position += (Vector3)(Velocity * Time.deltaTime);
    }
}
