/*
 * HandleEvent compares each Spine event's name with ThrowBoom and calls InitBoom on E9Controller
 * for it; other names, JumpEnd included, do nothing here.
 */
using Spine.Unity;
using UnityEngine;

public class Enemy9AnimationTrigger : EnemyAnimationTrigger
{
    [SpineEvent]
    public string ThrowBoom;

    [SpineEvent]
    public string JumpEnd;
    public Enemy9Controller E9Controller;

    public override void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if(e.Data.Name.Equals(ThrowBoom))
        {
            E9Controller.InitBoom();
        }

    }
}
