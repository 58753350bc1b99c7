/*
 * Runs a flying mini boss that alternates idle or move steps with three attacks. One is a dive
 * onto the target followed by a looping damage trigger; the other two are summons that spawn
 * minion children. Children from the latest summon are kept in a list, and while any is still
 * active, CanAttack23 forces the dive instead of another summon. currentAttack tells TriggerEnter
 * when contact should hurt.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sydelio.Common;
using UnityEngine;

[RequireComponent(typeof(MiniBossFly))]
public class MiniBoss11Controller : MiniBossController
{
    [SerializeField] [Spine.Unity.SpineAnimation] private string attackLoop;
    [SerializeField] [Spine.Unity.SpineAnimation] private string moveFly;
    [SerializeField] private GameObject attackLoopTrigger;
    [SerializeField] private float attackLoopDuration = 1f;
    [SerializeField] private float miniBossHeight = 1f;
    [SerializeField] private int attack2ChildCount = 2;
    [SerializeField] private int attack3ChildCount = 4;
    [SerializeField] private float childSpawnDelay = 0.5f;

    /// <summary>
    /// Holds only the children of the most recent summon, since each summon clears the list first.
    /// </summary>
    private List<MiniBoss11ChildrenController> childs = new List<MiniBoss11ChildrenController>(4);
    private MiniBossFly motor;

    private WaitForSeconds waitAttackLoop;
    private WaitForSeconds waitAttackDelay;
    private WaitForSeconds waitAttackEnd;
    private WaitForSeconds waitSpawnDelay;
    private float attack1Length;

    private RaycastHit2D raycastHit;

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

        var atk1 = GameHelper.GetAnimationLeng(miniBossAnimation.Ani, "Attack_01");
        attack1Length = atk1;

        waitAttackDelay = new WaitForSeconds(atk1 * 0.5f);
        waitAttackEnd = new WaitForSeconds(atk1 * 0.5f);
        waitAttackLoop = new WaitForSeconds(attackLoopDuration);
        waitSpawnDelay = new WaitForSeconds(childSpawnDelay);

        // Every Spine event from this skeleton shakes the camera.
        miniBossAnimation.Ani.state.Event += StateOnEvent;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        motor.enabled = false;
        attackLoopTrigger.gameObject.SetActive(false);
    }

    protected virtual void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        SingletonBind<CameraController>.Instance.ShakeCameraSmall();
    }

    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        // Only the dive attack hurts on contact. Index -1 deals Damage1 scaled by frame time,
        // adding up to about Damage1 per second while the loop trigger touches; other indices deal
        // it in full. Summons leave damage to the children.
        switch (currentAttack)
        {
            case AttackAction.Attack1:
                if (triggerIndex == -1)
                {
                    PlayerController.Instance.TakeDam(this, Damage1 * Time.deltaTime, false, false);
                }
                else
                {
                    PlayerController.Instance.TakeDam(this, Damage1);
                }
                break;
        }
    }

    public override IEnumerator Attack()
    {
        while (IsLive)
        {
            // Above half health: idle, an attack, then, if still above half, a move or idle and
            // one more attack. Below half: a move or idle, then any of the three attacks. Every
            // attack choice falls back to the dive while summoned children remain active.
            if (CurrentHp / MaxHP >= 0.5f)
            {
                yield return StartCoroutine(WaitIdle());
				if (CanAttack23())
				{
					yield return StartCoroutine(RandomAttack12());
				}
				else
				{
					yield return StartCoroutine(Attack1());
				}

                if (CurrentHp / MaxHP >= 0.5f)
                {
                    yield return StartCoroutine(RandomIdleMove());

                    if (CurrentHp / MaxHP >= 0.5f)
                    {
						if (CanAttack23())
						{
							yield return StartCoroutine(RandomAttack12());
						}
						else
						{
							yield return StartCoroutine(Attack1());
						}
                    }
                }
            }
            else
            {
                yield return StartCoroutine(RandomIdleMove());

                if (CanAttack23())
				{
					yield return StartCoroutine(RandomAttack123());
				}
				else
				{
					yield return StartCoroutine(Attack1());
				}
            }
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
        yield return StartCoroutine(ResetHeight());

        motor.enabled = false;
        miniBossAnimation.SetIdleState();

        yield return GameConfig.WaitForSeconds1;
    }

    private IEnumerator WaitMove()
    {
        yield return StartCoroutine(ResetHeight());

        motor.enabled = true;
        miniBossAnimation.Ani.loop = true;
        miniBossAnimation.Ani.AnimationName = moveFly;

        yield return GameConfig.WaitForSeconds2;

        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }

    private IEnumerator Attack1()
    {
        yield return StartCoroutine(FlyToTopTarget());

        var attackPos = TargetTrans.position;
        // Ground found within 50 units below the target on the GroundCheck mask puts the dive end
        // miniBossHeight above it. With no hit, the target's own height is used.
        raycastHit = Physics2D.Raycast(attackPos, Vector2.down, 50, GroundCheck);

        if (raycastHit.collider != null)
        {
            attackPos.y = raycastHit.point.y + miniBossHeight;
        }

        miniBossAnimation.SetAttack1State();
        // currentAttack covers the whole dive and loop, so any contact in that time deals Damage1.
        currentAttack = AttackAction.Attack1;

        yield return waitAttackDelay;

        // The dive takes 15% of the Attack_01 length and begins at its midpoint.
        transform.DOMoveY(attackPos.y, attack1Length * 0.15f);

        yield return waitAttackEnd;

        miniBossAnimation.Ani.loop = true;
        miniBossAnimation.Ani.AnimationName = attackLoop;

        // The loop trigger stays on for attackLoopDuration seconds.
        attackLoopTrigger.gameObject.SetActive(true);

        yield return waitAttackLoop;

        attackLoopTrigger.gameObject.SetActive(false);

        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    private IEnumerator Attack2()
    {
        childs.Clear();

        motor.UpdateFacing();

        currentAttack = AttackAction.Attack2;

        // Spawns one child at the boss's position every childSpawnDelay; with 2 children and 0.5 s
        // the step takes about 1 s. Each child gets Damage2 as its own damage and raises the
        // wave's enemy count.
        for (var i = 0; i < attack2ChildCount; i++)
        {
            var child = EnemyManager.Instance.SpawnMiniBoss11Children()
                                    .GetComponent<MiniBoss11ChildrenController>();
            child.transform.position = transform.position;

            child.damage = Damage2;

            childs.Add(child);
            GameController.NumberOfEnermyOfWave++;

            yield return waitSpawnDelay;
        }

        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    private IEnumerator Attack3()
    {
        childs.Clear();

        motor.UpdateFacing();

        currentAttack = AttackAction.Attack3;

        // Works like Attack2 with attack3ChildCount children carrying Damage3; 4 children at 0.5 s
        // take about 2 s.
        for (var i = 0; i < attack3ChildCount; i++)
        {
            var child = EnemyManager.Instance.SpawnMiniBoss11Children()
                                    .GetComponent<MiniBoss11ChildrenController>();
            child.transform.position = transform.position;

            child.damage = Damage3;

            childs.Add(child);
            GameController.NumberOfEnermyOfWave++;

            yield return waitSpawnDelay;
        }

        currentAttack = AttackAction.None;
        miniBossAnimation.SetIdleState();
    }

    private IEnumerator ResetHeight()
    {
        miniBossAnimation.SetIdleState();

        // The target height is a random point in this boss type's range, shifted by the adventure
        // controller's y.
        var heightLimit = AdventureModeController.Instance.Data.GetHeightLimit(this.MiniBossType);
        heightLimit.x += AdventureModeController.Instance.transform.position.y;
        heightLimit.y += AdventureModeController.Instance.transform.position.y;

        var yPos = Random.Range(heightLimit.x, heightLimit.y);
        var currentY = transform.position.y;

        while (Mathf.Abs(yPos - currentY) > 0.2f)
        {
            // Steps at the motor speed each frame until within 0.2 units of that height.
            transform.position += (yPos > currentY ? Vector3.up : Vector3.down) * motor.MoveSpeed * Time.deltaTime;
            currentY = transform.position.y;

            yield return null;
        }
    }

    private IEnumerator FlyToTopTarget()
    {
        motor.UpdateFacing(TargetTrans.position);

        var xDistance = Mathf.Abs(TargetTrans.position.x - transform.position.x);

        // Closes only the horizontal gap, to 0.2 units, turning to face the target each frame as
        // it moves.
        while (xDistance > 0.2f)
        {
            motor.UpdateFacing(TargetTrans.position);

            if (motor.IsFacingLeft)
            {
                motor.MoveToLeft();
            }
            else
            {
                motor.MoveToRight();
            }

            xDistance = Mathf.Abs(TargetTrans.position.x - transform.position.x);

            yield return null;
        }
    }

    /// <summary>
    /// Returns false while any tracked child exists and is active in the hierarchy. An empty list,
    /// or children that are all destroyed or despawned, allows a summon.
    /// </summary>
    private bool CanAttack23()
    {
        for (var cnt = 0; cnt < childs.Count; cnt++)
        {
            if (childs[cnt] != null && childs[cnt].gameObject.activeInHierarchy)
            {
                return false;
            }
        }

        return true;
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);

        // Stopping the motor and setting idle stop the boss flying after death.
        motor.enabled = false;
        miniBossAnimation.SetIdleState();
    }
}
