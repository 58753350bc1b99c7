/*
 * Drives a ground mini boss through a coroutine loop of idle, move and three attacks, picked from
 * random sequences on the base class. Each attack first walks the boss toward the target with the
 * MiniBossMove motor and shows a facing indicator. It then dashes, plays a timed strike or jumps
 * onto the target. currentAttack is set only during the active part of an attack, so TriggerEnter
 * knows which damage to deal. The motor stays off except while a move step runs.
 */
using Spine.Unity.Modules;
using DG.Tweening;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MiniBossMove))]
public class MiniBoss10Controller : MiniBossController
{
    public float dashSpeed = 10f;
    public float dashDistance = 5f;
    public float jumpPower = 2f;

    [SerializeField] private SkeletonGhost skeletonGhost;
    [SerializeField] [Spine.Unity.SpineAnimation] private string jumpUp;
    [SerializeField] [Spine.Unity.SpineAnimation] private string jumpDown;
    [SerializeField] private Indicator indicator;

    private WaitForSeconds waitAtk1;
    private WaitForSeconds waitAtk2;
    private WaitForSeconds waitJumpDown;
    private WaitForSeconds waitAttack3Delay;
    private WaitForSeconds waitAttack3EndDelay;

    private MiniBossMove motor;

    private float jumpUpLength;
    private float jumpDownLength;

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

        // Animation lengths are read once and cached as waits. waitAttack3Delay is half the
        // jump-up clip and is used twice in Attack3.
        var atk1 = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        var atk2 = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_02");
        jumpUpLength = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, jumpUp);
        jumpDownLength = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, jumpDown);

        waitAtk1 = new WaitForSeconds(atk1);
        waitAtk2 = new WaitForSeconds(atk2);
        waitJumpDown = new WaitForSeconds(jumpDownLength);
        waitAttack3Delay = new WaitForSeconds(jumpUpLength * 0.5f);

        // The motor stays off until WaitMove or MoveToTarget turns it on.
        motor.enabled = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        motor.enabled = false;
        skeletonGhost.ghostingEnabled = false;
    }

    public override IEnumerator Attack()
    {
        // The health ratio is checked again before each later step. Dropping under half mid-cycle
        // ends the first-phase sequence, and the next pass uses the second phase: a move or idle,
        // then any of the three attacks.
        while (IsLive)
        {
            if (CurrentHp / MaxHP >= 0.5f)
            {
                yield return StartCoroutine(WaitIdle());

                yield return StartCoroutine(RandomAttack12());

                if (CurrentHp / MaxHP >= 0.5f)
                {
                    yield return StartCoroutine(RandomIdleMove());

                    if (CurrentHp / MaxHP >= 0.5f)
                    {
                        yield return StartCoroutine(RandomAttack12());
                    }
                }
            }
            else
            {
                yield return StartCoroutine(RandomIdleMove());

                yield return StartCoroutine(RandomAttack123());
            }
        }
    }

    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        // Contacts while currentAttack is None deal no damage.
        switch (currentAttack)
        {
            case AttackAction.Attack1:
                PlayerController.Instance.TakeDam(this, Damage1);
                break;
            case AttackAction.Attack2:
                PlayerController.Instance.TakeDam(this, Damage2);
                break;
            case AttackAction.Attack3:
                PlayerController.Instance.TakeDam(this, Damage3);
                break;
        }
    }

    private IEnumerator RandomIdleMove()
    {
        if (MiniBossController.idleMove.Next())
        {
            yield return StartCoroutine(WaitMove());
        }
        else
        {
            yield return StartCoroutine(WaitIdle());
        }
    }

    private IEnumerator RandomAttack12()
    {
        switch (MiniBossController.attack12.Next())
        {
            case 1:
                yield return StartCoroutine(Attack1());
                break;
            case 2:
                yield return StartCoroutine(Attack2());
                break;
        }
    }

    private IEnumerator RandomAttack123()
    {
        switch (MiniBossController.attack123.Next())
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
        motor.moveType = MiniBossMove.MoveType.HideTarget;
        motor.enabled = true;

        yield return GameConfig.WaitForSeconds2;

        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }

    private IEnumerator Attack1()
    {
        // The boss approaches to about dashDistance away so the dash covers the gap. It then waits
        // for the indicator shown on its facing side.
        yield return StartCoroutine(MoveToTarget(dashDistance));
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? Indicator.left : Indicator.right));

        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy2Attack);

        currentAttack = AttackAction.Attack1;
        skeletonGhost.ghostingEnabled = true;
        yield return StartCoroutine(DashToTarget());
        skeletonGhost.ghostingEnabled = false;
        currentAttack = AttackAction.None;

        miniBossAnimation.SetIdleState();
    }

    private IEnumerator Attack2()
    {
        // Yielding the enumerator runs it as a nested coroutine, so the boss stops within about 2
        // units before the strike.
        yield return MoveToTarget();
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? Indicator.left : Indicator.right));

        miniBossAnimation.SetAttack2State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy2Attack);

        currentAttack = AttackAction.Attack2;

        // The hit window lasts one full Attack_02 clip.
        yield return waitAtk2;

        currentAttack = AttackAction.None;

        miniBossAnimation.SetIdleState();
    }

    private IEnumerator Attack3()
    {
        yield return StartCoroutine(MoveToTarget(6));
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? Indicator.left : Indicator.right));

        // CanHitDam is cleared for the jump and set again by the tween's completion callback,
        // which also shakes the camera.
        CanHitDam = false;

        var startPos = transform.position;
        var jumpPos = TargetTrans.position;
        // The landing spot is the target's x at the boss's own height.
        jumpPos.y = startPos.y;

        miniBossAnimation.Ani.loop = false;
        miniBossAnimation.Ani.AnimationName = jumpUp;

        currentAttack = AttackAction.Attack3;

        yield return waitAttack3Delay;

        // Example: with a 1.0 s jump-up clip and a 0.8 s jump-down clip, the tween starts at 0.5 s
        // and lasts 0.66 s. The jump-down clip starts at 1.0 s while the tween is still running,
        // and the attack ends at 1.8 s.
        transform.DOJump(jumpPos, jumpPower, 1, jumpUpLength * 0.5f + jumpDownLength * 0.2f, false)
                 .OnComplete(() =>
                 {
                     SingletonBind<CameraController>.Instance.ShakeCameraSmall();
                     CanHitDam = true;
                 });

        yield return waitAttack3Delay;

        miniBossAnimation.Ani.loop = false;
        miniBossAnimation.Ani.AnimationName = jumpDown;

        yield return waitJumpDown;

        currentAttack = AttackAction.None;

        miniBossAnimation.SetIdleState();
    }

    private IEnumerator MoveToTarget()
    {
        yield return MoveToTarget(2);
    }

    /// <summary>
    /// Follows the target until the horizontal gap drops under limit plus a random value between -1
    /// and 0; limit 5 with -0.4 stops at 4.6. If the boss is already closer, the motor is enabled
    /// and disabled in the same frame, but UpdateFacing still turns it toward the target.
    /// </summary>
    private IEnumerator MoveToTarget(float limit)
    {
        var distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
        var random = Random.Range(-1f, 0f);

        motor.moveType = MiniBossMove.MoveType.FollowTarget;

        motor.enabled = true;
        motor.UpdateFacing();

        while (distance > limit + random)
        {
            distance = Mathf.Abs(transform.position.x - TargetTrans.position.x);

            yield return null;
        }

        motor.enabled = false;
    }

    private IEnumerator DashToTarget()
    {
        // CanHitDam is cleared for the dash and restored afterwards.
        CanHitDam = false;

        var current = transform.position;
        var target = current + (motor.IsFacingLeft ? Vector3.left : Vector3.right) * dashDistance;

        target.x = Mathf.Clamp(target.x, MapManager.Instance.LimitLeft.position.x + 0.5f, MapManager.Instance.LimitRight.position.x - 0.5f);

        var passedDistance = 0f;
        // Moves dashSpeed units per second in the facing direction until dashDistance is covered
        // or the motor reports that side blocked. With speed 10 and distance 5 this takes about
        // half a second, and the last frame can overshoot by one step.
        while (passedDistance < dashDistance
               && ((motor.IsFacingLeft && motor.CanMoveLeft) || (!motor.IsFacingLeft && motor.CanMoveRight)))
        {
            var range = dashSpeed * Time.deltaTime;

            passedDistance += range;

            current = transform.position;
            current.x += (motor.IsFacingLeft ? -range : range);
            transform.position = current;

            yield return null;
        }

        CanHitDam = true;
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        // Stopping the motor and setting idle keeps the boss from walking after death.
        base.EnemyDie(dieType);

        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }
}
