/*
 * Routes Spine events on this object to the attached PlayerAttackBase by name: Cancel reopens
 * attack switching and ends a jump attack, End clears IsAttacking, Dam fires the dash effect only
 * during "D-X", Step moves the player forward, and Rung picks a camera shake from the event's
 * string.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class PlayerAnimationTrigger : MonoBehaviour
{
    [Header("Attacks")]
    [SpineEvent]
    public string Cancel;
    [SpineEvent]
    public string End;
    [SpineEvent]
    public string Dam;
    [SpineEvent]
    public string Step;
    [SpineEvent]
    public string Rung = "Rung";

    public PlayerAttackBase Controller;
    
    private SkeletonAnimation _anim;

    public void Start()
    {
        _anim = GetComponent<SkeletonAnimation>();
        _anim.state.Event += this.HandleEvent;
        // Fetched after subscribing, so the component must be on this object before the first
        // event fires.
        Controller = GetComponent<PlayerAttackBase>();
    }

    private void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name.Equals(Cancel))
        {
            Controller.Player.State.CanSwitchAttack = true;
            if (Controller.Player.State.IsJumpAttack)
            {
                Controller.Player.State.IsJumpAttack = false;
            }
        }
        else if (e.Data.Name.Equals(End))
        {
            Controller.Player.State.IsAttacking = false;
        }
        else if (e.Data.Name.Equals(Dam))
        {
            if (Controller.Ani.AnimationName.Equals("D-X"))
            {
                Controller.Player.Attack.DoDXEffectAttack();
            }
        }
        else if (e.Data.Name.Equals(Step))
        {
            Controller.Player.MoveForward();
        }
        else if (e.Data.Name.Equals(Rung))
        {
            // A string matching none of the three GameConfig values causes no shake.
            if (e.String.Equals(GameConfig.Manh))
            {
                SingletonBind<CameraController>.Instance.ShakeCamWithIndex(3);
            }
            else if (e.String.Equals(GameConfig.Vua))
            {
                SingletonBind<CameraController>.Instance.ShakeCamWithIndex(1);
            }
            else if (e.String.Equals(GameConfig.Nhe))
            {
                SingletonBind<CameraController>.Instance.ShakeCameraSmall();
            }
        }
    }
}
