/*
 * Drives a Spine-animated mini boss through an endless cycle of idling or chasing the target and
 * attacking, and adds a third attack once health falls below half. Start caches each attack clip's
 * length as a reusable wait. It also subscribes StateOnEvent, so damage triggers, camera shake and
 * the bump-line effect start on animation keyframes rather than on coroutine timing. The
 * MiniBossMove motor stays disabled except inside WaitMove and the MoveToTarget coroutines.
 * currentAttack names the running attack only while its animation plays and goes back to None
 * afterwards.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MiniBossMove))]
public class MiniBoss5Controller : MiniBossController
{
    [SerializeField]
    [SpineEvent]
    private string atk1Event;
    [SerializeField]
    [SpineEvent]
    private string atk3Event;
    [SerializeField]
    private GameObject atk1Trigger;
    [SerializeField]
    private GameObject atk3Trigger;

    /// <summary>
    /// skill2
    /// </summary>
    public Transform attack2SpawnPos;

    /// <summary>
    /// skill3
    /// </summary>
    public Transform attack3SpawnPos;

    /// <summary>
    /// Attack3Effect spawns this many bump lines, each attack3BumpDistance further along the facing
    /// and attack3BumpDelay after the last; with the defaults 5, 1.5 and 0.5 they land at offsets
    /// 0, 1.5, 3, 4.5 and 6.
    /// </summary>
    [SerializeField]
    private int attack3BumpCount = 5;
    [SerializeField]
    private float attack3BumpDistance = 1.5f;
    [SerializeField]
    private float attack3BumpDelay = 0.5f;

    /// <summary>
    /// Horizontal gap at which MoveToTarget() stops approaching; only x is compared, so vertical
    /// separation is ignored.
    /// </summary>
    public float attackRange = 4f;

    private MiniBossMove motor;
    private WaitForSeconds waitAtk1;
    private WaitForSeconds waitAtk2;
    private WaitForSeconds waitAtk3;
    private WaitForSeconds waitAtk3Delay;

    public override void Awake()
    {
        base.Awake();
        motor = GetComponent<MiniBossMove>();
    }

    public override void UpdateFacing()
    {
        motor.UpdateFacing();
    }

    public override void Start()
    {
        base.Start();
        // Each wait lasts exactly one playback of its clip, so an attack coroutine resumes as its
        // animation ends.
        var atk1Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        var atk2Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_02");
        var atk3Time = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_03");
        waitAtk1 = new WaitForSeconds(atk1Time);
        waitAtk2 = new WaitForSeconds(atk2Time);
        waitAtk3 = new WaitForSeconds(atk3Time);
        waitAtk3Delay = new WaitForSeconds(attack3BumpDelay);
        // Disabled here and in OnEnable so the boss stands still until a movement coroutine
        // switches the motor on.
        motor.enabled = false;

        miniBossAnimation.Ani.state.Event += StateOnEvent;
    }

    /// <summary>
    /// Matches keyframe names against the serialized event names: atk1 switches on its trigger with
    /// a big shake, atk3 does the same and starts the staggered bump lines, and any other event is
    /// ignored.
    /// </summary>
    protected virtual void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        if (@event.Data.Name.Equals(atk1Event))
        {
            atk1Trigger.SetActive(true);
            SingletonBind<CameraController>.Instance.ShakeCameraBig();
        }
        else if (@event.Data.Name.Equals(atk3Event))
        {
            atk3Trigger.SetActive(true);
            SingletonBind<CameraController>.Instance.ShakeCameraBig();
            StartCoroutine(Attack3Effect());
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        motor.enabled = false;
    }

    public override IEnumerator Attack()
    {
        while (IsLive)
        {
            // Health is re-read before each later step, so a boss that drops below half mid-cycle
            // skips the remaining steps and takes the low-health branch on the next pass.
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

    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        switch(triggerIndex)
        {
            case 0:
                PlayerController.Instance.TakeDam( this, Damage1);
                break;
            case 1:
                // Only this index is scaled by frame time; if the trigger reports every frame
                // while the player is inside, the hits add up to about Damage2 per second.
                PlayerController.Instance.TakeDam( this, Damage2 * Time.deltaTime);
                break;
            case 2:
                PlayerController.Instance.TakeDam( this, Damage3);
                break;
        }
    }

    /// <summary>
    ///     依概率随机等待或移动
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomIdleMove()
    {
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
        // A value other than 1 or 2 matches no case and the coroutine ends without attacking.
        switch (attack12.Next())
        {
            case 1:
                yield return StartCoroutine(Attack1());
                break;
            case 2:
                yield return StartCoroutine(Attack2() );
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
                yield return StartCoroutine(Attack3() );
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
        // Follows the target for one GameConfig.WaitForSeconds2 wait, then stops wherever it got
        // to and goes idle.
        motor.moveType = MiniBossMove.MoveType.FollowTarget;
        motor.enabled = true;
        yield return GameConfig.WaitForSeconds2;
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     旋风攻击
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack1()
    {
        yield return StartCoroutine( MoveToTarget() );
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        currentAttack = AttackAction.Attack1;
        yield return waitAtk1;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    ///     冰封武器
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack2()
    {
        //先切换动作 
        motor.UpdateFacing();
        miniBossAnimation.SetAttack2State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        currentAttack = AttackAction.Attack2;
        // The tornado is a pooled bullet fired from attack2SpawnPos along the current facing at
        // its own Speed, carrying Damage2 itself.
        var crash = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.miniBoss5Tornado)
        .GetComponent<EnemyBullet>();
        crash.damage = Damage2;
        crash.Velocity = crash.Speed * (motor.IsFacingLeft? Vector3.left:Vector3.right);
        crash.transform.position = attack2SpawnPos.position;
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
        //先缩短距离
        yield return StartCoroutine(MoveToTarget(attackRange + attack3BumpDistance* (attack3BumpCount -1) ) );
        miniBossAnimation.SetAttack3State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        currentAttack = AttackAction.Attack3;
        yield return waitAtk3;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    /// <summary>
    /// the attack3 's efffect
    /// </summary>
    /// <returns></returns>
    private IEnumerator Attack3Effect()
    {
        // Direction is fixed when the keyframe fires, so turning during the effect does not bend
        // the line.
        var offset = motor.IsFacingLeft? Vector3.left* attack3BumpDistance : Vector3.right * attack3BumpDistance;
        for (int i = 0; i<attack3BumpCount; i++)
        {
            var leaf = EnemyManager.Instance.SpawnMiniBoss5BumpLine()
                  .GetComponent<EnemyBullet>();
            // Bump i deals (1 + i) × Damage3, so the fifth of the default five deals five times
            // Damage3.
            leaf.damage = (1+i) * Damage3;
            leaf.transform.position = attack3SpawnPos.position + offset *i;
            // The wait also follows the last bump, so with defaults the coroutine lasts 5 × 0.5 =
            // 2.5 seconds.
            yield return waitAtk3Delay;
        }
    }

    /// <summary>
    ///     缩短距离到可以攻击的范围
    /// </summary>
    /// <returns></returns>
    private IEnumerator MoveToTarget()
    {
        // Polls the x gap every frame while the motor chases; boss at x = 10 and player at x = 3
        // gives 7 > 4, so it walks until the gap is 4 or less. If already in range the motor is
        // switched on and off in the same frame.
        var distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
        var ymodify = Random.Range(-1f,0f);
        motor.moveType = MiniBossMove.MoveType.FollowTarget;
        motor.enabled = true;
        motor.UpdateFacing();
        while (distance > attackRange)
        {
            distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
            yield return null;
        }
        motor.enabled = false;
    }

    /// <summary>
    /// Same approach as MoveToTarget() but stops at the caller's distance instead of attackRange.
    /// </summary>
    private IEnumerator MoveToTarget(float dis)
    {
        var distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
        var ymodify = Random.Range(-1f, 0f);
        motor.moveType = MiniBossMove.MoveType.FollowTarget;
        motor.enabled = true;
        motor.UpdateFacing();
        while (distance > dis)
        {
            distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
            yield return null;
        }
        motor.enabled = false;
    }

    /// <summary>
    /// After the base death handling the motor is switched off so the boss no longer chases, and
    /// the idle animation is set.
    /// </summary>
    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }
}
