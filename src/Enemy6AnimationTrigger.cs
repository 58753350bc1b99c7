/*
 * Forwards Spine animation events to Enemy6Controller: the attack event starts its attack trigger
 * and the freeze-skill event starts its freeze trigger, matched by the serialized event names.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy6AnimationTrigger : EnemyAnimationTrigger
{
    #region SpineEvent
    [SpineEvent]
    [SerializeField] private string _attack;
    [SpineEvent]
    [SerializeField] private string skillFreeze;
    
    #endregion

    public Enemy6Controller Controller;
    public override void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name.Equals(_attack))
        {
            Controller.EnableTriggerAttack();
        }
        if(e.Data.Name.Equals(skillFreeze))
        {
            Controller.EnableTriggerFreeze();
        }
    }
}
