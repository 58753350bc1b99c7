/*
 * Runs a ground mini boss that fires rockets. While the boss is alive, Attack loops through idle
 * or move pauses and attacks. The idleMove, attack12 and attack123 pickers choose each step, and
 * Attack3 is only possible below half health. Each attack coroutine sets currentAttack and plays
 * the attack animation. HandleEvent, subscribed to the Spine state in Start, reads currentAttack
 * to decide what rockets to spawn, so currentAttack must be set before the animation raises its
 * event. MiniBossMove only moves the boss while WaitMove has it enabled.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MiniBossMove))]
public class MiniBoss12Controller : MiniBossController
{
    [SerializeField] public Transform HeadGun;
    [SerializeField] private int attack2RocketCount = 2, attack3RocketCount = 5;
    [SerializeField] private float attack1RocketSpeed = 1f, attack2RocketSpeed = 2f, attack3RocketSpeed = 5f;

    /// <summary>
    /// Measured from the "Attack_01" clip. All three attacks pace themselves with waits built from
    /// it.
    /// </summary>
    private float attackLength;

    private WaitForSeconds waitAttack;
    private WaitForSeconds waitQuickAttack;
    protected MiniBossMove motor;

    public override void Awake()
    {
        base.Awake();
        // Fetched in Awake, which Unity runs before OnEnable, so the motor exists when OnEnable
        // disables it.
        motor = GetComponent<MiniBossMove>();
    }

    public override void UpdateFacing()
    {
        motor.UpdateFacing();
    }

    public override void Start()
    {
        base.Start();
        attackLength = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        waitAttack = new WaitForSeconds(attackLength);
        // The waits are cached once instead of allocated per attack. For example, a 1.2 s
        // Attack_01 gives waitAttack 1.2 s and waitQuickAttack 0.6 s.
        waitQuickAttack = new WaitForSeconds(attackLength * 0.5f);
        // Subscribed once. The handler runs for every Spine event on this skeleton, whatever its
        // name.
        miniBossAnimation.Ani.state.Event += HandleEvent;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // The boss stands still on enable until WaitMove turns the motor on.
        motor.enabled = false;
    }

    protected virtual void HandleEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        // No event name is checked, so any event during an attack spawns according to
        // currentAttack, and AttackAction.None spawns nothing.
        switch (currentAttack)
        {
            case AttackAction.Attack1:
                EnemyRocket r1 = EnemyManager.Instance.SpawnMiniBoss12BigRocket().GetComponent<EnemyRocket>();
                r1.SetOwner(this);
                r1.transform.position = HeadGun.transform.position;
                // The rocket starts out heading toward the side the boss faces and is given
                // TargetTrans to follow.
                r1.Follow(TargetTrans, motor.IsFacingLeft ? Vector3.left : Vector3.right);
                r1.damage = Damage1;
                r1.Speed = attack1RocketSpeed;
                break;
            case AttackAction.Attack2:
                EnemyRocket r2 = EnemyManager.Instance.SpawnMiniBoss12BigRocket().GetComponent<EnemyRocket>();
                r2.SetOwner(this);
                r2.transform.position = HeadGun.transform.position;
                r2.Follow(TargetTrans, motor.IsFacingLeft ? Vector3.left : Vector3.right);
                // Damage2 is divided across attack2RocketCount rockets, e.g. 40 / 2 = 20 per
                // rocket. Attack2 restarts the attack animation once, and each event spawns a
                // single rocket.
                r2.damage = Damage2 / attack2RocketCount;
                r2.Speed = attack2RocketSpeed;
                break;
            case AttackAction.Attack3:
                Vector3 dir = motor.IsFacingLeft ? Vector3.left : Vector3.right;
                // Builds a downward-shifted fan. With attack3RocketCount 5 facing right, the base
                // is (1, -2.5, 0), and adding Vector3.up * i gives y offsets -2.5, -1.5, -0.5,
                // 0.5, 1.5.
                dir += Vector3.down * attack3RocketCount / 2f;
                for (int i = 0; i < attack3RocketCount; i++)
                {
                    EnemyRocket r3 = EnemyManager.Instance.SpawnMiniBoss12MiniRocket().GetComponent<EnemyRocket>();
                    r3.SetOwner(this);
                    r3.transform.position = HeadGun.transform.position;
                    r3.Follow(TargetTrans, dir + Vector3.up * i);
                    // The total Damage3 is spread evenly over the mini rockets.
                    r3.damage = Damage3 / attack3RocketCount;
                    r3.Speed = attack3RocketSpeed;
                }
                break;
            default:
                break;
        }
    }

    public override IEnumerator Attack()
    {
        // Waits one frame before the first cycle.
        yield return null;
        while (IsLive)
        {
            // Health is checked once per cycle, so the four-step high-health sequence finishes
            // even if health drops below half partway through.
            if (CurrentHp / MaxHP >= 0.5f)
            {
                yield return StartCoroutine(WaitIdle());
                yield return StartCoroutine(RandomAttack12());
                yield return StartCoroutine(RandomIdleMove());
                yield return StartCoroutine(RandomAttack12());
            }
            else
            {
                yield return StartCoroutine(RandomIdleMove());
                yield return StartCoroutine(RandomAttack123());
            }
        }
    }

    private IEnumerator RandomIdleMove()
    {
        if (idleMove.Next()) yield return StartCoroutine(WaitMove());
        else yield return StartCoroutine(WaitIdle());
    }

    private IEnumerator RandomAttack12()
    {
        // Values other than 1 or 2 skip the attack, and the cycle continues without waiting.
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
    private IEnumerator WaitIdle()
    {
        // Turns the motor off so the boss does not drift while idling.
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
    }
    private IEnumerator WaitMove()
    {
        // The move type is set before enabling so the motor starts in HideTarget mode.
        motor.moveType = MiniBossMove.MoveType.HideTarget;
        motor.enabled = true;
        yield return GameConfig.WaitForSeconds2;
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }
    private IEnumerator Attack1()
    {
        motor.UpdateFacing();
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy3Attack);
        // Set in the same frame the animation starts, so the animation's event sees Attack1. It is
        // reset to None afterwards so later events spawn nothing.
        currentAttack = AttackAction.Attack1;
        yield return waitAttack;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }
    private IEnumerator Attack2()
    {
        motor.UpdateFacing();
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy3Attack);
        currentAttack = AttackAction.Attack2;
        // Halfway through, idle followed by attack restarts the attack animation, so it plays a
        // second time while currentAttack stays Attack2.
        yield return waitQuickAttack;
        miniBossAnimation.SetIdleState();
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy3Attack);
        yield return waitAttack;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }
    private IEnumerator Attack3()
    {
        motor.UpdateFacing();
        miniBossAnimation.SetAttack1State();
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy3Attack);
        currentAttack = AttackAction.Attack3;
        yield return waitAttack;
        // The extra wait keeps the boss in Attack3 after the animation before it returns to idle.
        yield return GameConfig.WaitForSeconds1;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        motor.enabled = false;
        // Loop is turned off so the knockdown animation plays once instead of repeating.
        miniBossAnimation.Ani.loop = false;
        miniBossAnimation.SetKnockdownState();
    }
}
