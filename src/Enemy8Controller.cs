/*
 * Controls a ranged enemy that fires one reused projectile out and back, retreats if the player is
 * close, then re-arms, and also jumps over saws, holes and stairs ahead. Update starts Attack when
 * the target is near; any Spine event sends the bullet, whose return starts EndAttack, which runs
 * moveBack and then CallReAttack to clear IsDelayAttack. UpdateAI detects each obstacle once and
 * keeps an AIDetectState entry until the matching Solved method removes it after the jump.
 * canmoveLeft, canmoveRight and UnmovingBack are shared between moveBack, Update and ResetAll for
 * the one-second retreat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Const;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using EnemyState = Enemy.EnemyState;

public class Enemy8Controller : EnemyController
{

    public GameObject BulletPrefab;
    /// <summary>
    /// One bullet is created in Start and reused for every shot, so each shot repositions the same
    /// object.
    /// </summary>
    public GameObject BulletObj;
    public Transform AttackPos;
    [SerializeField] [SpineAnimation] private string _startAttackAniName;
    [SerializeField] [SpineAnimation] private string _endAttackAniName;
    private float _attackStartDuration;
    private float _attackEndDuration;

    /// <summary>
    /// Per-frame displacement; only x is written, so y and z stay zero.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    public float MoveSpeed = 1.5f;
    /// <summary>
    /// In Update canmoveLeft adds to x and canmoveRight subtracts from it; moveBack sets whichever
    /// carries the enemy away from the player.
    /// </summary>
    private bool canmoveLeft;
    private bool canmoveRight;
    /// <summary>
    /// Kept so StopAttack can cancel a pending re-arm.
    /// </summary>
    private Coroutine _callReAttackCorou;
    [SerializeField] [SpineAnimation] private string moveAni;
    private Vector3 posJumpTo;


    public override void Start()
    {
        base.Start();
        _attackStartDuration = GameHelper.GetAnimationLeng(Ani.Ani, _startAttackAniName);
        _attackEndDuration = GameHelper.GetAnimationLeng(Ani.Ani, _endAttackAniName);
        BulletObj = Instantiate(BulletPrefab);
        BulletObj.GetComponent<Enemy8Bullet>().SetOwner(this);
        BulletObj.SetActive(false);
        Ani.Ani.state.Event += StateOnEvent;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        ResetAll();
       
    }

    private void ResetAll()
    {
        State.IsAttaking = false;
        State.IsDelayAttack = false;
        State.IsKnockdowning = false;
        State.IsNearTarget = false;
        State.IsTakeHit = false;
        // A disable during moveBack leaves the sprite flipped; negating scale x undoes it, e.g.
        // -1.5 - 2 * (-1.5) = 1.5.
        if (!UnmovingBack)
            Trans.localScale -= Vector3.right * 2 * Trans.localScale.x;
        canmoveLeft = false;
        canmoveRight = false;
      
        
        UnmovingBack = true;
    }

    private void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        BulletObj.SetActive(true);
        BulletObj.transform.position = AttackPos.position;
        
        // The bullet's x scale is set per side, then it moves 2 * distanceSatna relative to its
        // start over 0.5 s; two yoyo loops take it out and back, 1 s in all, so with distanceSatna
        // 3 it reaches 6 units away.
        if (Move.IsFacingLeft)
        {
            BulletObj.transform.localScale = new Vector3(1, 1, 1);
            BulletObj.transform.DOMoveX(-distanceSatna * 2, 0.5f).SetLoops(2,LoopType.Yoyo).OnComplete(() =>
            {
                BulletObj.SetActive(false);
                // EndAttack starts only if the enemy is still active, since Unity cannot start a
                // coroutine on an inactive object.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(EndAttack());
                
            }).SetRelative();
        }
        else
        {
            BulletObj.transform.localScale = new Vector3(-1, 1, 1);
            BulletObj.transform.DOMoveX(distanceSatna * 2, 0.5f).SetLoops(2,LoopType.Yoyo).OnComplete(() =>
            {
                BulletObj.SetActive(false);
                if (gameObject.activeInHierarchy)
                    StartCoroutine(EndAttack());
                
            }).SetRelative();
        }

        

        
        
    }

    public override IEnumerator RunEnemyActions()
    {
        // Attacks stay delayed while the moving animation plays through the wait and base
        // RunEnemyActions.
        State.IsDelayAttack = true;
        Ani.SetMovingState();
        yield return GameConfig.WaitForSeconds1;
        yield return base.RunEnemyActions();
        
    }

    public override void Update()
    {
      
        if (IsLive)
        {
            // Once a backing-away move has ended (UnmovingBack is true), a target out of reach
            // drops the attack delay; near it, the delay runs its course.
            if (!State.IsNearTarget && UnmovingBack)
            {
                State.IsDelayAttack = false;
              
            }
            // Attack sets IsAttaking and IsDelayAttack before its first yield, so this condition
            // is false on the next frame and only one Attack runs.
            if (State.IsNearTarget && !State.IsDelayAttack && !State.IsAttaking)
                StartCoroutine(Attack());
        }
        
        base.Update();
        if (canmoveLeft)
        {
            // At the default MoveSpeed of 1.5, a one-second retreat covers about 1.5 units.
            velocity.x = MoveSpeed * Time.deltaTime;
            Trans.position += velocity;
        }

        if (canmoveRight)
        {
            velocity.x = -MoveSpeed * Time.deltaTime;
            Trans.position += velocity;

        }
        

    }

    public override void UpdateFacing()
    {
        // Facing comes only from Move; the base facing logic is not called.
        Move.UpdateFacing();
    }

    /// <summary>
    /// IsDelayAttack stays true after this coroutine ends; only EndAttack's chain, CallReAttack or
    /// the out-of-reach check in Update clear it.
    /// </summary>
    public IEnumerator Attack()
    {
        State.IsDelayAttack = true;
        State.IsAttaking = true;
        // The bullet is not launched here but by a Spine event raised while this animation plays,
        // through StateOnEvent.
        Ani.SetAnimation(_startAttackAniName, false, 0);
        yield return new WaitForSeconds(_attackStartDuration);
        
        State.IsAttaking = false;

    }

    public IEnumerator EndAttack()
    {
        State.IsAttaking = false;

        Ani.Ani.loop = false;
        Ani.Ani.AnimationName = _endAttackAniName;
        yield return new WaitForSeconds(_attackEndDuration);
        // moveBack finishes, retreat included, before the one-wait re-arm in CallReAttack starts.
        yield return StartCoroutine(moveBack());
        _callReAttackCorou = StartCoroutine(CallReAttack());
        
        
    }

    public override void StopAttack()
    {
        State.IsAttaking = false;
        // Cancels only the pending re-arm; an EndAttack or moveBack already running keeps going.
        if (_callReAttackCorou is not null)
            StopCoroutine(_callReAttackCorou);
     }

    public IEnumerator CallReAttack()
    {
        yield return GameConfig.WaitForSeconds1;
        State.IsDelayAttack = false;
        State.IsAttaking = false;

    }

    public override void EnemyDie(Enemy.DieType dieType = Enemy.DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
    }


    public override void EnableMove()
    {
        Move.enabled = true;
    }
    
    public override void EnemyKnockdown(float point)
    {
        
     }
    
    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        // Hits on a dead enemy are ignored entirely.
        if (!IsLive)
        {
            return;
        }
        State.IsAttaking = false;
        // SolvedBePlayerAttack clears IsTakeHit again inside ReactionBePlayerAttack, so it is true
        // only while base.HitDam and the base reaction run.
        State.IsTakeHit = true;
        base.HitDam(dam, backDam, isUltimate);
        ReactionBePlayerAttack();
    }
    
    
      
    #region AI Detection


    protected override void UpdateAI()
    {
       
        if (!activeAI)
        {
            return;
        }
        // Landing ends a jump; until then no new obstacle is checked.
        if (Move != null && Move.IsGround)
        {
            jumAttacking = false;
        }

        if (!jumAttacking && !State.IsAttaking && !State.IsTakeHit)
        {
            // check saw and saw with distance
            if (!ContainAIDetecting(AIDetectState.facingSaw))
            {
                Tuple<Vector2, int> dectionSawData = DetectionSaw2();
                if (dectionSawData != null)
                {
                    AddAIDectingState(AIDetectState.facingSaw);
                    StartCoroutine(ReactionFacingSaw(dectionSawData.Item1, dectionSawData.Item2));
                   
                }
            }


            
            // check hole
            if (!ContainAIDetecting(AIDetectState.facingHole))
            {
                Tuple<Vector2, int> dectionHoleData = DetectionHole2();
                if (dectionHoleData != null)
                {
                    AddAIDectingState(AIDetectState.facingHole);
                    StartCoroutine(ReactionFacingHole(dectionHoleData.Item1, dectionHoleData.Item2));
                   
                }
            }
            

            // Stairs are checked only when no hole, saw, drop or stair reaction is active,
            // including one found earlier in this same frame.
            if (!ContainAIDetecting(AIDetectState.facingHole) && !ContainAIDetecting(AIDetectState.facingSaw) && 
                !ContainAIDetecting(AIDetectState.dropHole) && !ContainAIDetecting(AIDetectState.dropSaw)
                && !ContainAIDetecting(AIDetectState.facingStair))
            {
                
                Tuple<Vector2, int> dectionStair = DetectionStair2();
                if (dectionStair != null)
                {
                    AddAIDectingState(AIDetectState.facingStair);
                    ReactionFacingStair(dectionStair.Item1, dectionStair.Item2);
                   
                }

            }
          

        }
        
    }
    
    protected override void ReactionBePlayerAttack()
    {
        base.ReactionBePlayerAttack();

        SolvedBePlayerAttack();
    }


    protected IEnumerator ReactionFacingHole(Vector2 rootPos, int direction)
{
    base.ReactionFacingHole();
    // rootPos moves 0.3 along direction on each try, and a retry passes the moved value to be
    // moved again, so the search walks forward 0.3 per frame: 5.3, 5.6, 5.9 from an edge at 5.
    posJumpTo = rootPos = rootPos + Vector2.right * direction * 0.3f;
    // check wall ahead
    RaycastHit2D sawHit =
        Physics2D.Raycast(rootPos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, 0.4f, wallLayer);
    // A wall just ahead cancels the jump. This clears the facingHole state, and
    // IsDelayAttack is not set on this path.
    if (sawHit.transform != null)
    {
        base.SolvedFacingHole();
        RemoveAIDectingState(AIDetectState.facingHole);
        yield break;
    }

    // check ground
    RaycastHit2D groundHit =
        Physics2D.Raycast(rootPos + new Vector2(0, 10), Vector2.down, 20f, groundLayer);
    // The ray starts 10 above and runs 20 down, so ground within 10 units above or below rootPos
    // counts.
    if (groundHit.collider == null)
    {
        yield return null;
        // No ground yet: wait a frame and try further along in a new coroutine, with the
        // facingHole entry still set.
        StartCoroutine(ReactionFacingHole(rootPos, direction));
    }
    else
    {
        // IsDelayAttack holds through the jump and SolvedFacingHole clears it on landing; the
        // landing point is 0.5 beyond where ground was found.
        State.IsDelayAttack = true;
        JumpToTarget(posJumpTo = groundHit.point + Vector2.right * direction * 0.5f, direction, SolvedFacingHole, true);
        
    }
}

protected IEnumerator ReactionFacingSaw(Vector2 rootPos, int direction)
{
    base.ReactionFacingSaw();
    // The saw search steps 0.1 per try, retrying once per frame like the hole search.
    rootPos = rootPos + Vector2.right * direction * 0.1f;
    // check wall ahead
    RaycastHit2D wallHit =
        Physics2D.Raycast(rootPos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, 0.4f, wallLayer);
    if (wallHit.transform != null)
    {
        SolvedFacingSaw();
        yield break;
    }

    // check edge of saw
    posJumpTo = rootPos;
    // A zero-distance box cast, 0.3 wide and 10 tall, tests whether a saw overlaps this spot.
    RaycastHit2D sawHit =
        Physics2D.BoxCast(posJumpTo, new Vector2(0.3f, 10f), 0, Vector2.right * direction, 0f, sawLayer);
    if (sawHit.transform == null)
    {
        // Once clear, the jump aims 0.6 further on, drops onto ground within 10 units up or down
        // if found, and adds 0.5; clear at x 4 with ground at y 0 gives (5.1, 0).
        Vector2 targetPos = rootPos + Vector2.right * direction * 0.6f;
        RaycastHit2D groundHit =
            Physics2D.Raycast(targetPos + Vector2.up * 10, Vector2.down, 20f, groundLayer);
        posJumpTo =
            (groundHit.transform != null ? groundHit.point : targetPos) + Vector2.right * direction * 0.5f;
    }
    else
    {
        yield return null;
        StartCoroutine(ReactionFacingSaw(rootPos, direction));
        yield break;
      
    }
   
    JumpToTarget(posJumpTo, direction, SolvedFacingSaw, true);
    
}

protected void ReactionFacingStair(Vector2 target, int direction)
{
    base.ReactionFacingStair();
    // Lands 0.5 units past the stair point from the detection.
    JumpToTarget(target + Vector2.right * direction * 0.5f, direction, SolvedFacingStair, true);
    
}


protected override void SolvedFacingSaw()
{
    base.SolvedFacingSaw();
    RemoveAIDectingState(AIDetectState.facingSaw);
}

protected override void SolvedFacingHole()
{
    base.SolvedFacingHole();
    // Releases the attack delay set before the hole jump.
    State.IsDelayAttack = false;
    RemoveAIDectingState(AIDetectState.facingHole);
}

protected override void SolvedFacingStair()
{
    base.SolvedFacingStair();
    RemoveAIDectingState(AIDetectState.facingStair);
}

protected override void SolvedBePlayerAttack()
{
    base.SolvedBePlayerAttack();
    RemoveAIDectingState(AIDetectState.bePlayerAttacking);
    State.IsAttaking = false;
    State.IsTakeHit = false;
}

#endregion
    
    
    
    
    /// <summary>
    /// True when no retreat is running; moveBack sets it false for its one second, and ResetAll
    /// reads it to undo a flip left by an interrupted retreat.
    /// </summary>
    bool UnmovingBack = true;
    IEnumerator moveBack()
    {
        if (!UnmovingBack)
            yield break;
        var x = player.transform.position.x;
        // The retreat runs only when the player is within 1.5 times distanceSatna horizontally;
        // otherwise EndAttack goes straight on to the re-arm.
        if (Mathf.Abs(Trans.position.x - x) <= distanceSatna * 1.5f)
        {
            UnmovingBack = false;
            State.IsDelayAttack = true;
            // Each branch faces the direction of travel, flips scale x and moves away from the
            // player: toward -x when left of the player, toward +x when right of it.
            if (Trans.position.x <= player.transform.position.x)
            {
                Ani.Ani.AnimationName = moveAni;
                Ani.Ani.loop = true;
                Ani.LockAnimation(1f);
                    
                canmoveRight = true;
                Move.SetFacingLeft();
                Trans.localScale -= Vector3.right * 2 * Trans.localScale.x;
            }
            else
            {
                Ani.Ani.AnimationName = moveAni;
                Ani.Ani.loop = true;
                Ani.LockAnimation(1f);
                
                canmoveLeft = true;
                Move.SetFacingRight();
                Trans.localScale -= Vector3.right * 2 * Trans.localScale.x;
            }

            yield return Yielder.Get(1f);
            // After one second the flip is reversed and the movement flags cleared, restoring the
            // state from before the retreat.
            Trans.localScale -= Vector3.right * 2 * Trans.localScale.x;
            canmoveLeft = false;
            canmoveRight = false;
            State.IsDelayAttack = false;
            UnmovingBack = true;
        }
        

    }


}
