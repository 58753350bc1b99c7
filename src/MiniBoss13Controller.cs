/*
 * Runs a flying mini boss with three attacks. Attack1 dashes at the player and knocks them down on
 * contact. Attack2 tracks the target with a laser marker and then drops a spear. Attack3 holds
 * spears at a spawn point, then aims and launches them one by one. Attack loops while the boss is
 * alive and rechecks health between steps, so it switches to the below-half pattern as soon as
 * health crosses 0.5. StateOnEvent matches Spine event names to spawn the projectiles, and
 * TriggerEnter applies contact damage chosen by currentAttack. currentWeapond carries the Attack3
 * spears from CreateAttack3Weapond, which fills it on the event, to Attack3, which launches them.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(MiniBossFly))]
public class MiniBoss13Controller : MiniBossController
{

    /// <summary>
    /// FlyToTarget first closes the horizontal gap to dashDistance - 0.5. DashToTarget then travels
    /// dashDistance along the facing side, carrying the boss about 0.5 past a stationary target
    /// (e.g. stop at 2.5, dash 3).
    /// </summary>
    [SerializeField] private float dashDistance = 3;
    /// <summary>
    /// Seconds the Attack2 laser tracks the target before the spear falls.
    /// </summary>
    [SerializeField] private float laserFollowTime = 2f;
    [SerializeField] private int atk3WeaponAmount = 3;
    [SerializeField] private float atk3WeaponDelay = 0.5f;
    [SerializeField] private float atk3WeaponSpeed = 8f;

    /// <summary>
    /// Compared with Spine event names in StateOnEvent. atk1Event is matched but triggers nothing.
    /// </summary>
    [SerializeField, SpineEvent] private string atk1Event, atk2Event, atk3Event;
    [SerializeField] Transform weaponSpawnPos;

    private float attack1Length;
    private WaitForSeconds waiAtk1Start, waitAtk1End, waitAtk2, waitAtk3;
    private WaitForSeconds waitLaserDelay, waitAtk3WepondDelay;
    /// <summary>
    /// Holds the spears created for Attack3 until Attack3 aims and launches them.
    /// </summary>
    private EnemySpear[] currentWeapond;

    private MiniBossFly motor;

    public override void Awake()
    {
        base.Awake();
        motor = GetComponent<MiniBossFly>();
    }

    public override void UpdateFacing()
    {
        motor.UpdateFacing();
    }

    public override void Start()
    {
        base.Start();
        // Sized once from atk3WeaponAmount. CreateAttack3Weapond writes indices 0 to amount - 1,
        // so that amount must not exceed this length.
        currentWeapond = new EnemySpear[atk3WeaponAmount];
        attack1Length = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        float attack2Length = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_02");
        float attack3Length = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_03");
        // Attack1 splits its clip into a 0.5 windup, a 0.35 dash (dashTime in DashToTarget) and a
        // 0.15 end, which adds up to the whole clip. A 1 s clip gives 0.5 s, 0.35 s and 0.15 s.
        waiAtk1Start = new WaitForSeconds(attack1Length * 0.5f);
        waitAtk1End = new WaitForSeconds(attack1Length * 0.15f);
        waitAtk2 = new WaitForSeconds(attack2Length);
        waitAtk3 = new WaitForSeconds(attack3Length);
        waitAtk3WepondDelay = new WaitForSeconds(atk3WeaponDelay);
        miniBossAnimation.Ani.state.Event += StateOnEvent;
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

        }
        else if (@event.Data.Name.Equals(atk2Event))
        {
            // Runs on EnemyManager rather than on this boss, so the laser sequence keeps going if
            // this boss's GameObject is deactivated.
            EnemyManager.Instance.StartCoroutine(LaunchAttack2Weapon(TargetTrans));
        }
        else if (@event.Data.Name.Equals(atk3Event))
        {
            // Refills currentWeapond with fresh spears parked at weaponSpawnPos. Attack3 picks
            // them up after its animation.
            CreateAttack3Weapond(atk3WeaponAmount);
        }
    }

    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        // triggerIndex and tager are not used. Damage depends only on which attack is active, and
        // contact outside an attack does nothing.
        switch (currentAttack)
        {
            case AttackAction.Attack1:
                PlayerController.Instance.StopAttack();
                // The player is knocked down away from the boss, toward the left when the boss is
                // on the player's right.
                if (transform.position.x > PlayerController.Instance.transform.position.x)
                {
                    PlayerController.KnockdownToLeft = true;
                }
                else
                {
                    PlayerController.KnockdownToLeft = false;
                }
                PlayerController.Knowndown = true;
                PlayerController.Instance.TakeDamFromEnemy(this, Damage1, true);
                break;
            case AttackAction.Attack2:
                PlayerController.Instance.TakeDamFromEnemy(this, Damage2, true);
                break;
            case AttackAction.Attack3:
                PlayerController.Instance.TakeDamFromEnemy(this, Damage3, true);
                break;
            default:
                break;
        }
    }

    public override IEnumerator Attack()
    {  
        while (IsLive)
        {
            if (CurrentHp / MaxHP >= 0.5f)
            {
                yield return StartCoroutine(WaitIdle());
                yield return StartCoroutine(RandomAttack12());
                // These rechecks let a drop below half health abandon the rest of the high-health
                // sequence and start the low-health branch on the next pass.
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

    private IEnumerator RandomIdleMove()
    {
        if (idleMove.Next()) yield return StartCoroutine(WaitMove());
        else yield return StartCoroutine(WaitIdle());
    }

    private IEnumerator RandomAttack12()
    {
        int random = attack12.Next();
        switch (random)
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
        int random = attack123.Next();
        switch (random)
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
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
        yield break;
    }
    private IEnumerator WaitMove()
    {
        motor.enabled = true;
        miniBossAnimation.SetRunState();
        yield return GameConfig.WaitForSeconds2;
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
        yield break;
    }

    private IEnumerator Attack1()
    {
        motor.UpdateFacing();
        // Approaches horizontally until within dash range before starting the windup.
        yield return StartCoroutine(FlyToTarget(dashDistance - 0.5f));
        miniBossAnimation.SetAttack1State();
        currentAttack = AttackAction.Attack1;
        // currentAttack is already Attack1 during the windup and dash, so touching the player at
        // any point until the end wait applies Attack1's knockdown.
        yield return waiAtk1Start;
        yield return StartCoroutine(DashToTarget());
        yield return waitAtk1End;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator Attack2()
    {
        motor.UpdateFacing();
        miniBossAnimation.SetAttack2State();
        currentAttack = AttackAction.Attack2;
        yield return waitAtk2;
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator Attack3()
    {
        motor.UpdateFacing();
        miniBossAnimation.SetAttack3State();
        currentAttack = AttackAction.Attack3;
        yield return waitAtk3;
        // WaitIdle turns the motor off and idles before the spears are aimed.
        yield return StartCoroutine(WaitIdle());
        motor.UpdateFacing();
        // The aim direction is fixed once, from boss to target, and every spear in this volley
        // uses it even though each launches later.
        Vector3 lockDir = TargetTrans.position - transform.position;
        lockDir.Normalize();
        var spawnPos = weaponSpawnPos.position;
        // atk3WeaponAmount / 2 is integer division. For 3 spears the column starts 1 * 0.4 below
        // the spawn point, giving offsets -0.4, 0 and +0.4.
        spawnPos.y -= atk3WeaponAmount / 2 * 0.4f;
        for (int i = 0; i < atk3WeaponAmount; i++)
        {
            var weapond = currentWeapond[i];
            // Empty slots are skipped, and the next spear takes the height the skipped one would
            // have used.
            if (weapond == null) continue;
            weapond.transform.position = spawnPos;
            spawnPos.y += 0.4f;
            // Detaches the spear from weaponSpawnPos so it no longer moves with the boss.
            weapond.transform.SetParent(EnemyManager.Instance.transform);
            // A negative x scale is made positive and the spear is given a 180 degree z rotation
            // before it turns toward the aim.
            if(weapond.transform.localScale.x < 0f)
            {
                Vector3 scale = weapond.transform.localScale;
                scale.x *= -1f;
                weapond.transform.localScale = scale;
                weapond.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            }
            // Turns the spear toward lockDir a little each frame until it is within 5 degrees. The
            // turning time depends on frame rate, and each spear turns only after the previous one
            // has launched.
            while (Vector3.Angle(weapond.transform.right, lockDir) > 5f)
            {
                weapond.transform.right = Vector3.Lerp(weapond.transform.right, lockDir, Time.deltaTime * 10f);
                yield return null;
            }
            // Snaps to the exact aim so the spear's facing matches its velocity.
            weapond.transform.right = lockDir;
            weapond.Velocity = lockDir * atk3WeaponSpeed;
            // The spear was created with enabled = false and is enabled only after its velocity is
            // set.
            weapond.enabled = true;
            yield return waitAtk3WepondDelay;
        }
        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
        yield break;
    }
    private IEnumerator DashToTarget()
    {
        // CanHitDam is cleared for the dash and restored when it ends.
        CanHitDam = false;
        Vector3 startPos = transform.position;
        Vector3 targetPos = startPos + (motor.IsFacingLeft ? Vector3.left * dashDistance : Vector3.right * dashDistance);
        // The end point is kept 0.5 inside the map's left and right limits.
        targetPos.x = Mathf.Clamp(targetPos.x, MapManager.Instance.LimitLeft.position.x + 0.5f, MapManager.Instance.LimitRight.position.x - 0.5f);
        // Takes the 0.35 share of the Attack1 clip left between waiAtk1Start and waitAtk1End.
        float dashTime = attack1Length * 0.35f;

        float passedTime = 0f;
        motor.enabled = true;
        // The motor is enabled with CanMove off while this loop sets the position directly.
        motor.CanMove = false;
        while (passedTime < dashTime)
        {
            transform.position = Vector3.Lerp(startPos, targetPos, passedTime / dashTime);
            passedTime += Time.deltaTime;
            yield return null;
        }
        // The loop stops before the interpolation reaches 1, so the final position is set exactly.
        transform.position = targetPos;
        motor.enabled = false;
        motor.CanMove = true;
        CanHitDam = true;
        yield break;
    }
    private IEnumerator FlyToTarget(float distance)
    {
        motor.UpdateFacing(TargetTrans.position);
        float xDistance = Mathf.Abs(TargetTrans.position.x - transform.position.x);
        // Only the horizontal gap is checked, and the loop has no time limit. It ends only when
        // that gap is at most distance.
        while (xDistance > distance)
        {
            motor.UpdateFacing(TargetTrans.position);
            if (motor.IsFacingLeft) motor.MoveToLeft();
            else motor.MoveToRight();
            xDistance = Mathf.Abs(TargetTrans.position.x - transform.position.x);
            yield return null;
        }
        yield break;
    }
    private IEnumerator LaunchAttack2Weapon(Transform target)
    {
        Transform laser = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.miniBoss13Laser);
        // Copies taken at launch, so changing laserFollowTime or Damage2 afterwards does not
        // affect a laser already in flight.
        float laserFollowTime = this.laserFollowTime;
        float damage = Damage2;
        float passedTime = 0f;
        while(passedTime < laserFollowTime)
        {
            // Holds the laser 10 units above the target each frame, so it tracks the target's
            // movement.
            laser.transform.position = target.transform.position + Vector3.up * 10f;
            passedTime += Time.deltaTime;
            yield return null;
        }
        passedTime = 0f;
        float delayTime = 0.2f;
        while(passedTime < delayTime)
        {
            // Blinks by toggling active every third frame for 0.2 s. It may end inactive, which is
            // why it is explicitly deactivated below.
            if(Time.frameCount % 3 == 0) laser.gameObject.SetActive(!laser.gameObject.activeSelf);
            passedTime += Time.deltaTime;
            yield return null;
        }
        // The spear appears where the laser last was, above the target's last tracked position,
        // and falls straight down.
        Vector3 spawnPos = laser.position;
        laser.gameObject.SetActive(false);
        EffectManager.Instance.Spawner.Despawn(laser);
        EnemySpear weapond = EnemyManager.Instance.SpawnMiniBoss13Weapond().GetComponent<EnemySpear>();
        // The int overload excludes the maximum, so the fall speed is a whole number from 5 to 9.
        weapond.Speed = Random.Range(5, 10);
        weapond.SetOwner(this);
        weapond.transform.position = spawnPos;
        weapond.transform.right = Vector3.down;
        weapond.Velocity = Vector3.down * weapond.Speed;
        weapond.damage = damage;
        weapond.stun = true;
        yield break;
    }
    private void CreateAttack3Weapond(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            EnemySpear weapond = EnemyManager.Instance.SpawnMiniBoss13Weapond().GetComponent<EnemySpear>();
            weapond.Speed = Random.Range(5, 8);
            weapond.SetOwner(this);
            weapond.enabled = false;
            weapond.stun = false;
            weapond.damage = Damage3;
            // Parented to weaponSpawnPos and stacked 0.2 apart so the spears ride with the boss
            // until Attack3 detaches them.
            weapond.transform.SetParent(weaponSpawnPos);
            weapond.transform.localPosition = Vector3.up * i * 0.2f;
            weapond.transform.localRotation = Quaternion.Euler(Vector3.zero);
            if(weapond.transform.localScale.x < 0f)
            {
                Vector3 scale = weapond.transform.localScale;
                scale.x *= -1f;
                weapond.transform.localScale = scale;
            }
            // Replaces whatever spear the slot held from an earlier Attack3.
            currentWeapond[i] = weapond;
        }
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        motor.enabled = false;
        // Loop is turned off so the knockdown animation plays once.
        miniBossAnimation.Ani.loop = false;
        miniBossAnimation.SetKnockdownState();
    }
}
