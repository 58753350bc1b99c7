/*
 * Runs a ground mini boss that fights in melee. Attack1 and Attack2 walk the boss into range
 * before striking, and Attack3 dashes past the player with a knockdown. Attack follows the same
 * health-split loop as the flying boss, rechecking health between high-health steps. Each attack
 * first waits for the indicator on the side the boss faces, then plays its animation with
 * currentAttack set, and TriggerEnter applies damage based on currentAttack. A Spine event
 * matching snakeEvent shakes the camera.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(MiniBossMove))]
public class MiniBoss14Controller : MiniBossController
{
    /// <summary>
    /// attack1Range and attack2Range set how close the boss walks before striking. attack3Range is
    /// how far past the target the dash aims.
    /// </summary>
    [SerializeField] private float attack1Range, attack2Range, attack3Range;
    [SerializeField, SpineEvent] private string snakeEvent;
    [SerializeField] private GameObject attack3Trigger;
    [SerializeField] private Indicator indicator;

    private MiniBossMove motor;
    private WaitForSeconds waitAtk1, waitAtk2, waitAtk3Start, waitAtk3End;
    /// <summary>
    /// Attack_03 is split into a 0.35 windup, this 0.15 dash and a 0.5 end, which adds up to the
    /// whole clip.
    /// </summary>
    private float attack3DashTime;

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
        float atk1Length = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        float atk2Length = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_02");
        float atk3Length = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_03");
        waitAtk1 = new WaitForSeconds(atk1Length);
        waitAtk2 = new WaitForSeconds(atk2Length);
        // A 2 s Attack_03 gives a 0.7 s windup, a 0.3 s dash and a 1 s end.
        waitAtk3Start = new WaitForSeconds(atk3Length * 0.35f);
        attack3DashTime = atk3Length * 0.15f;
        waitAtk3End = new WaitForSeconds(atk3Length * 0.5f);
        motor.enabled = false;
        miniBossAnimation.Ani.state.Event += State_Event;
    }

    private void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Only the configured event name shakes the camera. Other events are ignored.
        if (e.Data.Name.Equals(snakeEvent))
        {
            SingletonBind<CameraController>.Instance.ShakeCameraBig();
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
            if (CurrentHp / MaxHP >= 0.5f)
            {
                yield return StartCoroutine(WaitIdle());
                yield return StartCoroutine(RandomAttack12());
                if (CurrentHp / MaxHP < 0.5f) continue;
                yield return StartCoroutine(RandomIdleMove());
                if (CurrentHp / MaxHP < 0.5f) continue;
                yield return StartCoroutine(RandomAttack12());
            }
            else
            {
                yield return StartCoroutine(RandomIdleMove());
                yield return StartCoroutine(RandomAttack123());
            }

        }
        yield break;
    }
    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        switch (currentAttack)
        {
            case AttackAction.Attack1:
                PlayerController.Instance.TakeDam(this, Damage1, false, true);
                break;
            case AttackAction.Attack2:
                PlayerController.Instance.TakeDam(this, Damage2, false, true);
                break;
            case AttackAction.Attack3:
                PlayerController.Instance.StopAttack();
                // Knocks the player down away from the boss, toward the left when the boss is on
                // the player's right.
                if (transform.position.x > PlayerController.Instance.transform.position.x)
                {
                    PlayerController.KnockdownToLeft = true;
                }
                else
                {
                    PlayerController.KnockdownToLeft = false;
                }
                PlayerController.Knowndown = true;
                PlayerController.Instance.TakeDam(this, Damage3, false, true);
                break;
            default:
                break;
        }
    }

    private IEnumerator RandomIdleMove()
    {
        if (idleMove.Next()) yield return StartCoroutine(WaitMove());
        else yield return StartCoroutine(WaitIdle());
    }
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
            default:
                break;
        }
    }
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
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike WaitMove, this leaves the motor's enabled state as it is.
    /// </summary>
    private IEnumerator WaitIdle()
    {
        miniBossAnimation.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
        yield break;
    }
    private IEnumerator WaitMove()
    {
        // The move type is set before enabling so the motor starts in HideTarget mode.
        motor.moveType = MiniBossMove.MoveType.HideTarget;
        motor.enabled = true;
        yield return GameConfig.WaitForSeconds2;
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator Attack1()
    {
        // Walks in to slightly inside attack1Range. MoveToTarget also subtracts a random amount of
        // up to 1.
        yield return StartCoroutine(MoveToTarget(attack1Range - 0.5f));
        // The indicator gets index 0 when the boss faces left and 1 otherwise, and the strike
        // starts only after it finishes.
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? 0 : 1, 0.5f, 0f));
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy2Attack);
        currentAttack = AttackAction.Attack1;
        yield return waitAtk1;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator Attack2()
    {
        yield return StartCoroutine(MoveToTarget(attack2Range - 0.5f));
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? 0 : 1, 0.5f, 0f));
        miniBossAnimation.SetAttack2State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy2Attack);
        currentAttack = AttackAction.Attack2;
        // CanHitDam stays off for the whole Attack2 animation and is turned back on before
        // returning to idle.
        CanHitDam = false;
        yield return waitAtk2;
        CanHitDam = true;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator Attack3()
    {
        // Attack3 does not approach. It turns to the target and dashes from wherever the boss
        // stands.
        motor.UpdateFacing();
        yield return StartCoroutine(indicator.IEShow(motor.IsFacingLeft ? 0 : 1, 0.5f, 0f));
        miniBossAnimation.SetAttack3State();
        currentAttack = AttackAction.Attack3;
        yield return waitAtk3Start;
        yield return StartCoroutine(DashToTarget());
        // Activated only once the dash has finished.
        attack3Trigger.SetActive(true);
        yield return waitAtk3End;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator MoveToTarget()
    {
        // Defaults the stopping distance to 2.
        yield return MoveToTarget(2f); 
    }
    private IEnumerator MoveToTarget(float limit)
    {
        float xDistance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
        // Lowers the stopping distance by up to 1. For example, limit 2.5 with random -0.4 stops
        // once the gap is at most 2.1.
        float random = Random.Range(-1f, 0f);
        motor.moveType = MiniBossMove.MoveType.FollowTarget;
        motor.enabled = true;
        motor.UpdateFacing();
        // FollowTarget mode does the walking while this loop only watches the horizontal gap. It
        // has no time limit.
        while (xDistance > limit + random)
        {
            xDistance = Mathf.Abs(transform.position.x - TargetTrans.position.x);
            yield return null;
        }
        motor.enabled = false;
        yield break;
    }
    private IEnumerator DashToTarget()
    {
        CanHitDam = false;
        Vector3 position = transform.position;
        // Aims attack3Range beyond the target on the side the boss faces, clamped 0.5 inside the
        // map limits.
        Vector3 targetPosition = TargetTrans.position + (motor.IsFacingLeft ? Vector3.left * attack3Range : Vector3.right * attack3Range);
        targetPosition.x = Mathf.Clamp(targetPosition.x, MapManager.Instance.LimitLeft.position.x + 0.5f, MapManager.Instance.LimitRight.position.x - 0.5f);
        float passedDistance = 0f;
        motor.enabled = true;
        motor.CanMove = false;
        float dashDistance = Mathf.Abs(targetPosition.x - position.x);
        // Sets the speed so the full distance takes attack3DashTime, e.g. 3 units over 0.3 s gives
        // 10 units per second.
        float dashSpeed = dashDistance / attack3DashTime;
        // Stops early when the motor reports the facing side blocked, so the dash can fall short
        // of its distance.
        while (passedDistance < dashDistance && ((motor.IsFacingLeft && motor.CanMoveLeft) || (!motor.IsFacingLeft && motor.CanMoveRight)))
        {
            float distance = dashSpeed * Time.deltaTime;
            passedDistance += distance;
            position = transform.position;
            // Only x changes, in the facing direction, so height is untouched during the dash.
            position.x += motor.IsFacingLeft ? -distance : distance;
            transform.position = position;
            yield return null;
        }
        motor.enabled = false;
        motor.CanMove = true;
        CanHitDam = true;
        yield break;
    }
 
    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        motor.enabled = false;
        // Sets the idle state on death instead of a knockdown animation.
        miniBossAnimation.SetIdleState();
    }
}
