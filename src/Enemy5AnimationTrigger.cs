/*
 * When the Spine event whose name equals EndAttack fires, this activates Enemy5Controller's
 * TriggerAttack1 object and shakes the camera hard. All other events are ignored.
 */
using Spine;
using UnityEngine;
using Spine.Unity;
using Event = Spine.Event;

public class Enemy5AnimationTrigger : EnemyAnimationTrigger
{
    [SpineEvent]
    public string EndAttack;
    [SpineEvent] public string Attack01;
    public Enemy5Controller E5Controller;

    public override void HandleEvent(TrackEntry entry, Event e)
    {
        if (e.Data.Name.Equals(EndAttack))
        {
            E5Controller.TriggerAttack1.SetActive(true);
            SingletonBind<CameraController>.Instance.ShakeCameraBig();
        }
    }
}
