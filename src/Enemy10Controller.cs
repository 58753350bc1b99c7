using System.Collections;
using Spine;
using UnityEngine;

/// <summary>
/// Melee enemy: walks up to the player and strikes; the strike's hit box is its
/// Enemy10AttackTrigger, switched on by the attack animation's Spine event.
/// </summary>
public class Enemy10Controller : EnemyController
{
    public GameObject TriggerAttack1;
    private Coroutine _callReAttackCorou;

    public override void Start()
    {
        base.Start();
        this.AttackDuration = GameHelper.GetAnimationLeng(this.Ani.Ani, "Attack_01");
        this.Ani.Ani.state.Event += this.StateOnEvent;
    }

    protected virtual void StateOnEvent(TrackEntry trackEntry, Spine.Event @event)
    {
        this.TriggerAttack1.SetActive(true);
    }

    public override IEnumerator RunEnemyActions()
    {
        yield return base.RunEnemyActions();
        this.Move.enabled = true;
    }

    public override void Update()
    {
        // Strikes only from the ground and once the previous attack's cooldown is over.
        if (this.IsLive && this.State.IsNearTarget && !this.State.IsDelayAttack && this.Move.IsGround)
        {
            this.Attack();
        }

        base.Update();
    }

    public override void UpdateFacing()
    {
        this.Move.UpdateFacing();
    }

    public virtual void Attack()
    {
        if (this.State.IsAttaking || this.State.IsTakeHit) return;
        this.Move.UpdateFacing();
        this.Move.enabled = false;
        this.State.IsAttaking = true;
        this.State.IsDelayAttack = true;
        this.Ani.SetAttack1State();
        _callReAttackCorou = StartCoroutine(this.CallReAttack());
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy1Attack);
    }

    public override void StopAttack()
    {
        this.State.IsAttaking = false;
        if (_callReAttackCorou != null)
        {
            StopCoroutine(_callReAttackCorou);
        }
    }

    /// <summary>
    /// Movement comes back when the attack clip ends, and the next attack one second later.
    /// </summary>
    public IEnumerator CallReAttack()
    {
        yield return new WaitForSeconds(this.AttackDuration);
        this.State.IsAttaking = false;
        this.Move.enabled = true;
        yield return GameConfig.WaitForSeconds1;
        this.State.IsDelayAttack = false;
    }

    public override void EnableMove()
    {
        this.Move.enabled = true;
    }
}
