/*
 * Drives a cannon-type mini boss that alternates idling or random wandering with attacks chosen by
 * remaining health, adding the third attack once health is below half. Attacks 1 and 2 first walk
 * within 2 units of the target on x and then show a facing-based indicator. Attacks 1 and 3 wait
 * for the indicator coroutine before animating, while attack 2 shows it alongside. StateOnEvent
 * turns keyframes into the two damage triggers or the wave bullet, whose direction Attack3 stores
 * in attack3LockDir before its animation starts.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 加农炮
/// </summary>
[RequireComponent(typeof(MiniBossMove))]
public class MiniBoss7Controller : MiniBossController
{
    [SerializeField]
    [SpineEvent]
    private string atk1Event;
    [SerializeField]
    [SpineEvent]
    private string atk2Event;
    [SerializeField]
    [SpineEvent]
    private string atk3Event;

    [SerializeField]
    private Indicator indicator;

    public GameObject TriggerAttack1;
    public GameObject TriggerAttack2;

    /// <summary>
    /// skill2
    /// </summary>
    public Transform attack2SpawnPos;

    /// <summary>
    /// skill3
    /// </summary>
    public Transform attack3SpawnPos;

    private MiniBossMove motor;
    private WaitForSeconds waitAtk1;
    private WaitForSeconds waitAtk2;
    private WaitForSeconds waitAtk3;

    /// <summary>
    /// Set when Attack3 begins and read when its keyframe fires, so the shot follows the indicated
    /// direction even if facing changes in between.
    /// </summary>
    private Vector3 attack3LockDir;
    public override void Awake()
    {
        base.Awake();
        motor = GetComponent<MiniBossMove>();
    }

    public override void Start()
    {
        base.Start();
        var atk1Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        var atk2Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_02");
        var atk3Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_03");
        waitAtk1 = new WaitForSeconds(atk1Time);
        waitAtk2 = new WaitForSeconds(atk2Time);
        waitAtk3 = new WaitForSeconds(atk3Time);
        motor.enabled = false;

        // Subscribed once in Start; keyframes, not the cached waits, decide when damage happens.
        miniBossAnimation.Ani.state.Event += StateOnEvent;
    }

    public override void UpdateFacing()
    {
        motor.UpdateFacing();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        motor.enabled = false;
    }

    protected virtual void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        if (@event.Data.Name.Equals(atk1Event))
        {
            TriggerAttack1.SetActive(true);
        }
        else if (@event.Data.Name.Equals(atk2Event))
        {
            TriggerAttack2.SetActive(true);
            SingletonBind<CameraController>.Instance.ShakeCameraBig();
        }
        else if (@event.Data.Name.Equals(atk3Event))
        {
            // Pooled bullet aimed along the locked direction at its own Speed, rotated so its
            // right axis points that way, and given Damage3.
            var crash = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.miniBoss1Wave)
                .GetComponent<EnemyBullet>();
            crash.Velocity = crash.Speed * attack3LockDir;
            crash.transform.position = attack3SpawnPos.position;
            crash.transform.right = attack3LockDir;
            crash.damage = Damage3;
        }
    }

    public override IEnumerator Attack()
    {
        while (IsLive)
        {
            // Health is re-read between steps, so dropping below half ends the high-health
            // sequence early.
            if (CurrentHp / MaxHP >= 0.5f)
            {
                //动作1 -  待机
                yield return StartCoroutine(WaitIdle());
                //随机进行 1/2
                yield return StartCoroutine(RandomAttack12());
                if (CurrentHp / MaxHP >= 0.5f)
                {
                    //动作6 - 等待 - 移动
                    yield return StartCoroutine(RandomIdleMove());
                    if (CurrentHp / MaxHP >= 0.5f)
                    {
                        //随机进行 1/2
                        yield return StartCoroutine(RandomAttack12());
                    }
                }
            }
            else
            {
                yield return StartCoroutine(RandomIdleMove());
                //随机进行 1/2/3
                yield return StartCoroutine(RandomAttack123());
            }
        }
    }

    /// <summary>
    /// Only indexes 0 and 1 deal damage here; the third attack hurts through its bullet.
    /// </summary>
    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        switch(triggerIndex)
        {
            case 0:
                PlayerController.Instance.TakeDam( this, Damage1);
                break;
            case 1:
                PlayerController.Instance.TakeDam( this, Damage2);
                break;
        }
    }

    /// <summary>
    ///     依概率随机等待或移动
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomIdleMove()
    {
        // True picks wandering, false picks idling.
        if (idleMove.Next())
        {
            yield return StartCoroutine(WaitMove());
        }
        else
        {
            yield return StartCoroutine(WaitIdle());
        }
    }

    /// <summary>
    ///     依概率随机攻击1，2
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomAttack12()
    {
        switch (attack12.Next())
        {
            case 1:
                yield return StartCoroutine(Attack1());
                break;
            case 2:
                yield return StartCoroutine(Attack2());
                break;
        }
    }

    /// <summary>
    ///     依概率随机攻击1，2，3
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomAttack123()
    {
        switch (attack123.Next())
        {
            case 1:
                yield return StartCoroutine(Attack1());
                break;
            case 2:
                yield return StartCoroutine(Attack2());
                break;
            case 3:
                yield return StartCoroutine(Attack3());
                break;
        }
    }

    private IEnumerator WaitIdle()
    {
        miniBossAnimation.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
    }

    private IEnumerator WaitMove()
    {
        // Random mode, unlike the target-following used before attacks, so the boss wanders for
        // one GameConfig.WaitForSeconds2 wait.
        motor.moveType = MiniBossMove.MoveType.Random;
        motor.enabled = true;
        yield return GameConfig.WaitForSeconds2;
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     分裂
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack1()
    {
        yield return StartCoroutine( MoveToTarget() );
        motor.UpdateFacing();
        // Index 0 when facing left, 1 when facing right; the call is yielded, so the attack waits
        // for the indicator to finish.
        yield return  StartCoroutine( indicator.IEShow(motor.IsFacingLeft?0:1,0.5f,0f) );
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        currentAttack = AttackAction.Attack1;
        yield return waitAtk1;
        currentAttack = AttackAction.None;
        
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     炮击
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack2()
    {
        yield return StartCoroutine( MoveToTarget() );
        motor.UpdateFacing();
        miniBossAnimation.SetAttack2State();
        // Show is not awaited, so the indicator runs alongside the cannon animation.
        indicator.Show(motor.IsFacingLeft? 0:1,0.5f,0.2f);
       
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        currentAttack = AttackAction.Attack2;
        yield return waitAtk2;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     地波
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack3()
    {
        // No approach first: this attack fires from wherever the boss stands.
        motor.UpdateFacing();
        attack3LockDir = motor.IsFacingLeft ? Vector3.left : Vector3.right;
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? 0 : 1, 0.5f, 0f));
        miniBossAnimation.SetAttack3State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        currentAttack = AttackAction.Attack3;
        yield return waitAtk3;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    private IEnumerator MoveToTarget()
    {
        var distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
        var ymodify = Random.Range(-1f,0f);
        motor.moveType = MiniBossMove.MoveType.FollowTarget;
        motor.enabled = true;
        motor.UpdateFacing();
        // Fixed 2-unit stop on x: a boss 5 units from the player walks until the gap is 2 or less.
        while (distance > 2f)
        {
            distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
            yield return null;
        }
        motor.enabled = false;
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        // The motor is switched off after the base death handling so the boss no longer moves.
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }
}
