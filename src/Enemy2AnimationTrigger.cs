/*
 * Enables the linked Enemy2Controller's attack trigger when the Spine event named by EndAttack
 * fires, and ignores other events.
 */
using Spine.Unity;

public class Enemy2AnimationTrigger : EnemyAnimationTrigger
{
    public Enemy2Controller E2Controller;
    [SpineEvent] public string EndAttack;
    
    public override void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name.Equals(EndAttack))
        {
            E2Controller.TriggerAttack1.SetActive(true);
        }
    }
}
