/*
 * Drives an enemy that walks toward the player and, once close on the x axis, stops and
 * jump-attacks, throwing a boom object along a ballistic arc. Each frame, Update calls
 * CheckRageAttack, which also sets State.IsNearTarget and the mover's CanMove and enabled flags,
 * so the range test has side effects. The JumpAttack and ActiveMove coroutines are gated by the
 * shared isJumpthrow and initedboom flags. InitBoom clones the boom, and EffectorBoom arms it two
 * seconds later. Explosive spawns the death effect carrying Damage1 and removes the enemy from the
 * wave.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;

public class Enemy9Controller : EnemyController
{
    /// <summary>
    /// In the code here, only Idle and Run are ever assigned to _state.
    /// </summary>
    public enum E9State
    {
        Run,
        Idle,
        TakeHit,
        JumpUp,
        JumpDown,
        Explode_Start,
        Explode_End
    }

    [SerializeField] private EnemyMove _move;
    [SerializeField] private GameObject _dieEffect;
    private bool _isAttacking;

    private float _lastTime;

    [SerializeField, SpineAnimation]
    private string _explodeStart;

    [SerializeField, SpineAnimation]
    private string _explodeEnd;


    [SerializeField] private float _rangeAttack = 7f;

    [SerializeField, SpineAnimation]
    private string _run;

    private string _moving = "Moving";

    [SerializeField] private GameObject prefabBoom;

    private E9State _state;
    private SkeletonAnimation ani;

    [SerializeField, SpineAnimation]
    private string jumpThrowAnim;

    [SerializeField, SpineAnimation]
    private string idleAnim;

    /// <summary>
    /// Start sets this to 1.4. JumpAttack waits a quarter of it (0.35 s) before launching, then
    /// jumpTime + 1 (2.4 s) before going idle, so one attack lasts about 2.75 s.
    /// </summary>
    private float jumpTime;

    [SerializeField] private float JumpPowerY = 20f;
    private Vector2 target;
    private bool isJumpthrow;

    public override void Start()
    {
        base.Start();
        jumpTime = 1.4f;
        isJumpthrow = false;
        CheckRageAttack();
    }

    public override void OnEnable()
    {
        _isAttacking = false;
        isJumpthrow = false;
        base.OnEnable();
        _lastTime = 0;
        // prefabBoom serves as the template that InitBoom clones under this transform, so the
        // template itself is kept inactive.
        prefabBoom.gameObject.SetActive(false);
    }

    /// <summary>
    /// Movement stays off for one GameConfig.WaitForSeconds1 of idling, then the moving loop starts
    /// and the base action routine takes over.
    /// </summary>
    public override IEnumerator RunEnemyActions()
    {
        _move.enabled = false;
        _state = E9State.Idle;
        Ani.Ani.state.SetAnimation(0, "Idle", true);
        yield return GameConfig.WaitForSeconds1;
        _move.enabled = true;
        _isAttacking = false;
        Ani.Ani.state.SetAnimation(0, _moving, true);
        _state = E9State.Run;
        yield return base.RunEnemyActions();
    }

    public void SetAttackingState()
    {
        _move.enabled = false;
        _isAttacking = true;
        _lastTime = Time.time;
    }

    public override void Update()
    {
        if (IsLive)
        {
            // CheckRageAttack runs first, so its flag writes happen every frame. When it returns
            // true it has already set CanMove to false. isJumpthrow stops a second JumpAttack from
            // starting while one is running.
            if (CheckRageAttack() && !_move.CanMove && !isJumpthrow && State.IsNearTarget)
            {
                StartCoroutine(JumpAttack());
            }
            else if (!isJumpthrow && initedboom)
            {
                StartCoroutine(ActiveMove());
            }
        }

        base.Update();
    }

    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        base.HitDam(dam, backDam, isUltimate);
    }


    private IEnumerator ActiveMove()
    {
        yield return new WaitUntil(() => isJumpthrow == false);
        yield return new WaitUntil(() => initedboom == true);
        // The recheck covers isJumpthrow turning true again while the coroutine waited for
        // initedboom.
        if (isJumpthrow == false && initedboom == true)
        {
            Move.AutoMove();
        }
    }

    public void Explosive()
    {
        var ef = EffectManager.Instance.Spawner.Spawn(_dieEffect);
        ef.transform.position = transform.position;
        ef.GetComponent<Enemy9TriggerDam>().damage = Damage1;
        _isAttacking = false;
        // Both branches update the wave counters the same way; pooled enemies are despawned,
        // others destroyed.
        if (EnemyManager.Instance.EnemySpawner.IsSpawned(transform))
        {
            GameController.NumberOfEnermyOfWave--;
            GameController.NumEnemiesKilled++;
            EnemyManager.Instance.EnemySpawner.Despawn(transform);
        }
        else
        {
            GameController.NumberOfEnermyOfWave--;
            GameController.NumEnemiesKilled++;
            Destroy(gameObject);
        }
    }

    bool CheckRageAttack()
    {
        // With distanceSatna at 2, the enemy engages within 6 units horizontally; vertical
        // distance is ignored.
        if (Mathf.Abs(transform.position.x - player.transform.position.x) <= distanceSatna * 3)
        {
            State.IsNearTarget = true;
            _move.CanMove = false;
            _move.enabled = false;
            return true;
        }
        else
        {
            State.IsNearTarget = false;
            _move.CanMove = true;
            _move.enabled = true;
            return false;
        }
    }

    private bool initedboom;
    [SerializeField] private float JumpPowerX;

    IEnumerator JumpAttack()
    {
        State.IsAttaking = true;
        _move.enabled = false;
        isJumpthrow = true;
        if (gameObject.transform.position.x < player.transform.position.x)
        {
            _move.SetFacingRight();
        }
        else
        {
            _move.SetFacingLeft();
        }

        Ani.SetAnimation(jumpThrowAnim, false, 0);
        yield return new WaitForSeconds(jumpTime / 4);
        // This overwrites the velocity rather than adding to it. JumpPowerX is used as is,
        // whichever way the enemy faces.
        Rigid.velocity = new Vector2(JumpPowerX, JumpPowerY);
        yield return new WaitForSeconds(jumpTime + 1);
        Ani.SetAnimation(idleAnim, false, 0);
        // Clearing this only after the wait lets Update start the next attack if the player is
        // still in range.
        isJumpthrow = false;
    }

    public void InitBoom()
    {
        var go = Instantiate(prefabBoom, gameObject.transform);
        go.gameObject.SetActive(true);
        go.GetComponent<Rigidbody2D>().velocity = (Vector2)CaculateVelocity(go);
        // This is only ever set to true, so after the first throw Update may resume movement
        // through ActiveMove.
        initedboom = true;
        StartCoroutine(EffectorBoom(go));
    }

    IEnumerator EffectorBoom(GameObject go)
    {
        // After two seconds the clone moves to the ETriggerAttack layer, becomes a trigger and
        // enables Enemy9TriggerDam, whose OnEnable starts its own lifetime countdown.
        yield return new WaitForSeconds(2);
        var rg2d = GetComponent<Rigidbody2D>();
        go.layer = LayerMask.NameToLayer("ETriggerAttack");
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        rg2d.sleepMode = RigidbodySleepMode2D.NeverSleep;
        go.GetComponent<Enemy9TriggerDam>().enabled = true;

        yield return new WaitForSeconds(0.05f);
        State.IsAttaking = false;
    }

    private Vector3 CaculateVelocity(GameObject go)
    {
        var rg2d = go.GetComponent<Rigidbody2D>();
        var startPos = player.transform.position;
        var targetPos = player.IsFacingLeft
            ? new Vector3(startPos.x, startPos.y - 0.25f, startPos.z)
            : new Vector3(startPos.x, startPos.y - 0.25f, startPos.z);
        var gravity = -9.81f;

        float hightCanChace = 2;

        // The arc rises to an apex h = max(2, dy) above the boom, then falls to 0.25 below the
        // player. Example: dy = -1, dx = 6 gives h = 2 and vy = sqrt(39.24) ≈ 6.26. Rise time is
        // sqrt(4/9.81) ≈ 0.64 and fall time sqrt(6/9.81) ≈ 0.78, so vx ≈ 6 / 1.42 ≈ 4.22.
        float GetDownHight = targetPos.y - rg2d.transform.position.y;
        hightCanChace = Mathf.Max(hightCanChace, GetDownHight);
        //tinh vector tốc độ cần để ném đá

        var distanceMoveXAndZ = new Vector3(targetPos.x - rg2d.transform.position.x,
            0, targetPos.z - rg2d.transform.position.z);
        var startY2 = Vector3.up * Mathf.Sqrt(-2 * gravity * hightCanChace);
        // The apex is raised to the target's height when the target is higher, so the fall term
        // stays a real number.
        return distanceMoveXAndZ / (Mathf.Sqrt(-2 * hightCanChace / gravity) +
                                    Mathf.Sqrt(2 * (GetDownHight - hightCanChace) / gravity)) + startY2;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Stopping coroutines keeps a pooled enemy from resuming a half-finished jump or arming
        // step; OnEnable resets the flags.
        StopAllCoroutines();
    }
}
