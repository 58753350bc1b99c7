/*
 * Controls a flying minion that loops between an idle or move step and one diving attack,
 * restarting the loop each time it is enabled. Idle and move first fly to a random height within
 * the range for its enemy type. The attack chases the target horizontally, dives to a fixed height
 * above the ground below it, then holds a looping attack with a damage trigger. It deals the
 * public damage field, and on death it returns to the enemy pool or is destroyed.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Sydelio.Common;
using Sydelio;

[RequireComponent(typeof(MiniBossFly))]
public class MiniBoss11ChildrenController : Enemy
{
    [SerializeField] [Spine.Unity.SpineAnimation] private string attackLoop;
    [SerializeField] [Spine.Unity.SpineAnimation] private string moveFly;
    [SerializeField] private GameObject attackLoopTrigger;
    [SerializeField] private float attackLoopDuration = 1f;
    [SerializeField] private float miniBossHeight = 1f;
    [SerializeField] private MiniBossAnimation miniBossAnimation;
    [SerializeField] private LayerMask groundLayer;

    private MiniBossFly motor;

    private WaitForSeconds waitAttackLoop;
    private WaitForSeconds waitAttackDelay;
    private WaitForSeconds waitAttackEnd;
    private WaitForSeconds waitAtk23;
    private float attack1Length;

    private RaycastHit2D raycastHit;

    public float damage;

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

        // Any Spine animation event on this skeleton shakes the camera.
        miniBossAnimation.Ani.state.Event += StateOnEvent;
    }

    protected virtual void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        SingletonBind<CameraController>.Instance.ShakeCameraSmall();
    }

    public override void TriggerEnter(int triggerIndex, Transform tager)
    {
        // Index -1 deals damage scaled by frame time, so repeated calls add up to about damage per
        // second; 10 at a 0.016 s frame gives 0.16. Other indices deal the full amount per call.
        if (triggerIndex == -1)
        {
            PlayerController.Instance.TakeDam(this, damage * Time.deltaTime, false, false);
        }
        else
        {
            PlayerController.Instance.TakeDam(this, damage);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The trigger is turned off and the loop restarted, so a pooled reuse starts from a clean
        // state.
        attackLoopTrigger.gameObject.SetActive(false);

        StopAllCoroutines();
        StartCoroutine(Attack());
    }

    public override void HitDam(float dam, bool backDam = false, bool isUltimate = false)
    {
        base.HitDam(dam, backDam, isUltimate);

        // Shows the damage as a negative floating number at the health bar position.
        ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);

        EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EnemyTakeHit).transform.position = transform.position;
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);

        motor.enabled = false;

        // Removal is skipped when the object is already inactive. Pooled instances are despawned
        // and others destroyed.
        if (gameObject.activeInHierarchy)
        {
            if (EnemyManager.Instance.EnemySpawner.IsSpawned(transform))
            {
                EnemyManager.Instance.EnemySpawner.Despawn(transform);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    public IEnumerator Attack()
    {
        // On the first enable this runs before Start. Waiting one frame lets Start build the
        // cached waits before the loop uses them.
        yield return null;

        while (IsLive)
        {
            yield return StartCoroutine(RandomIdleMove());

            yield return StartCoroutine(Attack1());
        }
    }

    private IEnumerator RandomIdleMove()
    {
        // The odds are even, drawn from Random rather than a shared sequence.
        if (Random.Range(0f, 1f) > 0.5f)
        {
            yield return StartCoroutine(WaitMove());
        }
        else
        {
            yield return StartCoroutine(WaitIdle());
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
        // Casts up to 50 units down from the target. If ground is hit, the dive ends
        // miniBossHeight above it; otherwise it ends at the target's own height.
        raycastHit = Physics2D.Raycast(attackPos, Vector2.down, 50, groundLayer);

        if (raycastHit.collider != null)
        {
            attackPos.y = raycastHit.point.y + miniBossHeight;
        }

        miniBossAnimation.SetAttack1State();

        yield return waitAttackDelay;

        // The dive tween takes 15% of the Attack_01 length and starts halfway through the clip.
        transform.DOMoveY(attackPos.y, attack1Length * 0.15f);

        yield return waitAttackEnd;

        miniBossAnimation.Ani.loop = true;
        miniBossAnimation.Ani.AnimationName = attackLoop;

        attackLoopTrigger.gameObject.SetActive(true);

        yield return waitAttackLoop;

        // The idle animation is restored by the next step's ResetHeight.
        attackLoopTrigger.gameObject.SetActive(false);
    }

    private IEnumerator ResetHeight()
    {
        miniBossAnimation.SetIdleState();

        // The height range is relative to the adventure controller. Limits (1, 3) with that
        // controller at y 2 give a target between 3 and 5.
        var heightLimit = AdventureModeController.Instance.Data.GetHeightLimit(this.EType);
        heightLimit.x += AdventureModeController.Instance.transform.position.y;
        heightLimit.y += AdventureModeController.Instance.transform.position.y;

        var yPos = Random.Range(heightLimit.x, heightLimit.y);
        var currentY = transform.position.y;

        // Moves straight up or down at the motor speed until within 0.2 units.
        while (Mathf.Abs(yPos - currentY) > 0.2f)
        {
            transform.position += (yPos > currentY ? Vector3.up : Vector3.down) * motor.MoveSpeed * Time.deltaTime;
            currentY = transform.position.y;

            yield return null;
        }
    }

    private IEnumerator FlyToTopTarget()
    {
        motor.UpdateFacing(TargetTrans.position);

        var xDistance = Mathf.Abs(TargetTrans.position.x - transform.position.x);

        // Only x is closed, to within 0.2 units; height stays where ResetHeight left it.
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
}
