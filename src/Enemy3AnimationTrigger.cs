using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spawn bullet at hand after end attack
/// </summary>
public class Enemy3AnimationTrigger : EnemyAnimationTrigger
{
    [SpineEvent] public string EndAttack;

    public Enemy3Controller E3Controller;

    public override void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        // The bullet spawns on the end-of-attack event, so its timing follows the animation rather
        // than a timer.
        if (e.Data.Name.Equals(EndAttack))
        {
            StartCoroutine(E3Controller.SpawnBullet());
        }
    }
}
