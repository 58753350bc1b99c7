/*
 * Drives a pooled 2D enemy: it sets up health, its health bar and animation timings on Start and
 * on each enable, runs physics probes every frame that set sticky flags about saws, holes, steps,
 * walls and the player's range, and handles damage, knockdown, death and loot. Detection writes to
 * aiDectingState through UpdateAI, HitDam, EnemyDie and the player-input events, while subclasses
 * track what they are handling in aiReactingState through the Reaction and Solved methods. Hit and
 * knockdown recovery runs as a chain of coroutines that toggle State.IsTakeHit and
 * State.IsDelayAttack. Both flag sets are cleared in OnEnableAI and OnDisable, so a respawned
 * enemy starts clean.
 */
using System;
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using Spine;
using UnityEngine;

/// <summary>
/// Nhân vật Enemy
/// </summary>
public class EnemyController : Enemy
{
    /// <summary>
    /// Distance ahead of the enemy, toward the player, at which the saw, hole and stair probes
    /// sample; DetectionOutSightTarget2 also returns the point at this offset.
    /// </summary>
    [SerializeField] protected float forwardDetectDistance = 1f;

    /// <summary>
    /// Bit flags, each a distinct power of two, so any mix fits in one value; none is 0 and no flag
    /// uses 1. AIReactionState below mirrors these names and values one for one.
    /// </summary>
    [Flags]
    public enum AIDetectState
    {
        none = 0,
        bePlayerAttacking = 2,
        inputingJump = 4,
        inputingAttack = 8,
        condensedWall = 16,
        outSightTarget = 32,
        facingSaw = 64,
        facingHole = 128,
        facingStair = 256,
        dropSaw= 512,
        dropHole = 1024,
        combine = 2048,
        other = 4096
    }

    /// <summary>
    /// Same flags as AIDetectState but kept in a separate field: detect flags record what was
    /// noticed, reaction flags record what a subclass is currently handling.
    /// </summary>
    [Flags]
    public enum AIReactionState
    {
        none = 0,
        bePlayerAttacking = 2,
        inputingJump = 4,
        inputingAttack = 8,
        condensedWall = 16,
        outSightTarget = 32,
        facingSaw = 64,
        facingHole = 128,
        facingStair = 256,
        dropSaw = 512,
        dropHole = 1024,
        combine = 2048,
        other = 4096
    }

    /// <summary>
    /// UpdateAI and the hit, death and input handlers only add to this; the shown code clears it in
    /// OnEnableAI and OnDisable, and subclasses can clear single flags with RemoveAIDectingState.
    /// </summary>
    [EnumFlag]
    [SerializeField] protected AIDetectState aiDectingState;
    /// <summary>
    /// Set by the Reaction methods and cleared by the matching Solved methods.
    /// </summary>
    [EnumFlag]
    [SerializeField] protected AIReactionState aiReactingState;

    /// <summary>
    /// These four fields hold layer bitmasks built in InitAI, not layer indices, so they can be
    /// passed straight as the mask argument of Physics2D casts.
    /// </summary>
    [Space(20)]
    [Header("AI Stats")]
    protected int bottomLayer;
    [Space(20)]
    [Header("AI Stats")]
    protected int sawLayer;
    [Space(20)]
    [Header("AI Stats")]
    protected int groundLayer;
    [Space(20)]
    [Header("AI Stats")]
    protected int wallLayer;
    /// <summary>
    /// Set true one second after each enable by OnEnableAI and false again in OnDisableAI.
    /// </summary>
    protected bool activeAI;
    
    /// <summary>
    /// Set by JumpToTarget when a jump launch starts.
    /// </summary>
    protected bool jumAttacking;
    
    private Tween doJump;
    /// <summary>
    /// Shown only in Endless or Defence mode at loop 2 or higher; see InitHp.
    /// </summary>
    public GameObject Shield;

    protected float distanceSatna = 2.3f;

    /// <summary>
    /// Knockdown points gathered since the last knockdown; reset to 0 on enable and whenever the
    /// total reaches Knockdown_P.
    /// </summary>
    public float KnockdownPoint;

    [HideInInspector]
    public SpawnPool Spawner;
    /// <summary>
    /// Created in Start, so it is still null during the first OnEnable.
    /// </summary>
    [Header("Enemy Controller")]
    [HideInInspector]
    public EnemyHpBar HpBar;

    public EnemyAnimation Ani;
    public EnemyState State;
    protected PlayerController player;
    protected Transform playerTrans;
    /// <summary>
    /// Overwritten in Start with this object's EnemyMove component.
    /// </summary>
    public EnemyMove Move;
    
    /// <summary>
    /// False until Start runs. Unity calls OnEnable before Start, so the first OnEnable skips
    /// StartAction, and only later enables, such as pool respawns, start the actions there.
    /// </summary>
    private bool _isInit;
    protected float AttackDuration;
    
    /// <summary>
    /// Handles of running recovery coroutines, kept so a new hit or knockdown can stop the old
    /// timer before starting another.
    /// </summary>
    private Coroutine _courKnocdown;
    private Coroutine _courTakeHit;
    private Coroutine _courDelay;

    /// <summary>
    /// True only when every bit of state is set: passing none always returns true, and a mix such
    /// as facingSaw | facingHole needs both bits.
    /// </summary>
    protected bool ContainAIDetecting(AIDetectState state)
    {
        return (aiDectingState & state) == state;
    }
    
    protected bool ContainAIReacting(AIReactionState state)
    {
        return (aiReactingState & state) == state;
    }
    
    protected void AddAIDectingState(AIDetectState state)
    {
        aiDectingState |= state;
    }

    protected void AddAIReactionState(AIReactionState state)
    {
        aiReactingState |= state;
    }
    
    /// <summary>
    /// Clears only the given bits. For example, removing facingHole from facingSaw | facingHole
    /// leaves facingSaw.
    /// </summary>
    protected void RemoveAIDectingState(AIDetectState state)
    {
        aiDectingState &= ~state;
    }

    protected void RemoveAIReactingState(AIReactionState state)
    {
        aiReactingState &= ~state;
    }

    /// <summary>
    /// Builds the masks once, from Start, before any probe runs.
    /// </summary>
    protected virtual void InitAI()
    {
        // NameToLayer returns -1 for an unknown name, and in C# 1 << -1 shifts by 31, which gives
        // int.MinValue as the mask.
        bottomLayer = 1 << LayerMask.NameToLayer("Bottom");
        sawLayer = 1 << LayerMask.NameToLayer("Obs");
        groundLayer = 1 << LayerMask.NameToLayer("Ground");
        wallLayer = 1 << LayerMask.NameToLayer("Limit");
    }

    /// <summary>
    /// Resets both flag sets, subscribes to the player's jump and attack events, then sets activeAI
    /// only after a one-second delayed call, so it stays false for the first second after each
    /// spawn.
    /// </summary>
    protected virtual void OnEnableAI()
    {
        aiDectingState = AIDetectState.none;
        aiReactingState = AIReactionState.none;
        ListenEvent();

        DOVirtual.DelayedCall(1, () =>
        {
            activeAI = true;
        });
    }

    /// <summary>
    /// Runs every frame from Update. Nothing is probed while State.IsTakeHit is set, which covers
    /// stagger, knockdown and death. The terrain probes run only for enemy types not listed below
    /// and only while grounded. Each probe is skipped once its flag is set, so a flag stays set
    /// until a subclass clears it or the object is re-enabled.
    /// </summary>
    protected virtual void UpdateAI()
    {
        if (!State.IsTakeHit)
        {
            if (EType != EnemyType.Enemy4 && EType != EnemyType.Enemy6 && EType != EnemyType.Enemy13 && EType != EnemyType.Enemy11 && EType != EnemyType.Enemy12)
            {
                if (Move.IsGround)
                {
                    if (!ContainAIDetecting(AIDetectState.facingSaw))
                    {
                        if (DetectionSaw1())
                        {
                            AddAIDectingState(AIDetectState.facingSaw);
                        }
                    }

                    if (!ContainAIDetecting(AIDetectState.facingHole))
                    {
                        if (DetectionHole1())
                        {
                            AddAIDectingState(AIDetectState.facingHole);
                        }
                    }

                    if (!ContainAIDetecting(AIDetectState.facingStair))
                    {
                        if (
                            DetectionStair1())
                        {
                            AddAIDectingState(AIDetectState.facingStair);
                        }
                    }

                    if (!ContainAIDetecting(AIDetectState.condensedWall))
                    {
                        if (DetectionCondenseWall())
                        {
                            AddAIDectingState(AIDetectState.condensedWall);
                        }
                    }
                }
            }

            // Out-of-sight detection runs for every enemy type, whether or not the enemy is
            // grounded.
            if (!ContainAIDetecting(AIDetectState.outSightTarget))
            {
                if (DetectionOutSightTarget())
                {
                    AddAIDectingState(AIDetectState.outSightTarget);
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes, so an inactive pooled enemy no longer receives player input events.
    /// </summary>
    protected virtual void OnDisableAI()
    {
        RemoveListenEvent();
        activeAI = false;
    }

    /// <summary>
    /// Called from OnEnableAI and undone by RemoveListenEvent from OnDisableAI; an override of one
    /// needs the same events handled in the other so additions and removals stay paired.
    /// </summary>
    protected virtual void ListenEvent()
    {
        EventDispatcher.AddListener(EventKey.OnCharacterJump, ReactionPlayerInputJump);
        EventDispatcher.AddListener(EventKey.OnCharacterAttack, ReactionPlayerInputAttack);
    }

    protected virtual void RemoveListenEvent()
    {
        EventDispatcher.RemoveListener(EventKey.OnCharacterJump, ReactionPlayerInputJump);
        EventDispatcher.RemoveListener(EventKey.OnCharacterAttack, ReactionPlayerInputAttack);
    }

    /// <summary>
    /// Casts one horizontal ray across the enemy's own movement bounds, from 0.1 left of the left
    /// edge to 0.1 past the right edge, against the wall mask. Any wall collider inside that span
    /// counts as a hit. Without an EnemyMove it uses a 1-unit span centred on the position.
    /// </summary>
    protected virtual bool DetectionCondenseWall()
    {
        Vector2 pos = Trans.position;
        var targetPos = playerTrans.position.x;
        // Unity's object bool test, false when Move is null or destroyed.
        if (Move)
        {
            var rhit = Physics2D.Raycast(new Vector2(Move.RayBoundsRectangle.xMin - .1f, pos.y), Vector2.right,
                Move.RayBoundsRectangle.width + .2f, wallLayer);
            return rhit.transform != null;
        }
        else
        {
            var rhit = Physics2D.Raycast(new Vector2(pos.x - .5f, pos.y), Vector2.right, 1f, wallLayer);
            return rhit.transform != null;
        }
    }

    /// <summary>
    /// Same cast as DetectionCondenseWall, but returns the hit point and a direction, or null when
    /// there is no wall. Here the direction is 1 when the player is to the left and -1 when to the
    /// right, so it points away from the player, the opposite sign of the other probes.
    /// </summary>
    protected virtual Tuple<Vector2, int> DetectionCondenseWall2()
    {
        Vector2 pos = Trans.position;
        int direction = playerTrans.position.x < pos.x ? 1 : -1;
        if (Move)
        {
            var rhit = Physics2D.Raycast(new Vector2(Move.RayBoundsRectangle.xMin - .1f, pos.y), Vector2.right,
                Move.RayBoundsRectangle.width + .2f, wallLayer);
            return rhit.transform != null ? new Tuple<Vector2, int>(rhit.point, direction) : null;
        }
        else
        {
            var rhit = Physics2D.Raycast(new Vector2(pos.x - .5f, pos.y), Vector2.right, 1f, wallLayer);
            return rhit.transform != null ? new Tuple<Vector2, int>(rhit.point, direction) : null;
        }
    }

    /// <summary>
    /// Probes forwardDetectDistance ahead in the player's direction, and a wall within 0.4 beyond
    /// that point cancels the check. Otherwise a box 0.3 wide and 10 tall with cast distance 0 acts
    /// as an overlap test at that point, and only a collider on the saw mask carrying an
    /// ObstacleDam counts. Example: enemy at x=5, player at x=9 and distance 1 give a box centred
    /// at x=6.
    /// </summary>
    protected virtual bool DetectionSaw1()
    {
        Vector2 pos = Trans.position;
        var direction = playerTrans.position.x > pos.x ? 1 : -1;
        var checkWallForward =
            Physics2D.Raycast(pos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, .4f,
                wallLayer);
        if (checkWallForward.transform != null)
        {
            return false;
        }

        var rhit = Physics2D.BoxCast(pos + Vector2.right * forwardDetectDistance * direction, new Vector2(0.3f, 10f),
            0, Vector2.right * direction, 0, sawLayer);
        return rhit.transform != null && rhit.transform.GetComponent<ObstacleDam>() != null;
    }

    /// <summary>
    /// Same test as DetectionSaw1, returning the hit point and the direction toward the player, or
    /// null.
    /// </summary>
    protected virtual Tuple<Vector2, int> DetectionSaw2()
    {
        Vector2 pos = Trans.position;
        var direction = playerTrans.position.x > pos.x ? 1 : -1;
        var checkWallForward =
            Physics2D.Raycast(pos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, .4f,
                wallLayer);
        if (checkWallForward.transform != null)
        {
            return null;
        }

        var rhit = Physics2D.BoxCast(pos + Vector2.right * forwardDetectDistance * direction, new Vector2(0.3f, 10f),
            0, Vector2.right * direction, 0, sawLayer);
        if (rhit.transform != null && rhit.transform.GetComponent<ObstacleDam>() != null)
        {
            return new Tuple<Vector2, int>(rhit.point, direction);
        }

        return null;
    }

    /// <summary>
    /// Reports a hole when no ground lies within 20 units straight below the point
    /// forwardDetectDistance ahead toward the player, unless a wall sits within 0.4 beyond that
    /// point.
    /// </summary>
    protected virtual bool DetectionHole1()
    {
        Vector2 pos = Trans.position;
        var direction = playerTrans.position.x > pos.x ? 1 : -1;
        var checkWallForward =
            Physics2D.Raycast(pos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, .4f,
                wallLayer);
        if (checkWallForward.transform != null)
        {
            return false;
        }

        var rhit = Physics2D.Raycast(pos + Vector2.right * forwardDetectDistance * direction, Vector2.down, 20, groundLayer);
        return rhit.transform == null;
    }
    
    /// <summary>
    /// Same hole test as DetectionHole1, but returns the probe point itself, not a ground point,
    /// together with the direction.
    /// </summary>
    protected virtual Tuple<Vector2, int> DetectionHole2()
    {
        var direction = playerTrans.position.x > Trans.position.x ? 1 : -1;
        var detectPoint = (Vector2)Trans.position + Vector2.right * forwardDetectDistance * direction;
        var checkWallForward =
            Physics2D.Raycast(detectPoint, Vector2.right * direction, .4f,
                wallLayer);
        if (checkWallForward.transform != null)
        {
            return null;
        }

        var rhit = Physics2D.Raycast(detectPoint, Vector2.down, 20, groundLayer);
        return rhit.transform == null ? new Tuple<Vector2, int>(detectPoint, direction) : null;
    }

    /// <summary>
    /// True whenever State.IsNearTarget is false, which holds right after enable and after each
    /// recovery resets it.
    /// </summary>
    protected virtual bool DetectionOutSightTarget()
    {
        return !State.IsNearTarget;
    }

    /// <summary>
    /// Looks for a change of floor height ahead. The probe starts 10 above the top-right corner of
    /// the movement bounds, shifted forwardDetectDistance - 0.3 in the player's direction, and a
    /// wall within 0.4 beyond it cancels the check. A 20-unit downward ray then collects ground
    /// hits. With one or two hits, a stair is reported when the enemy has no ground within 10 below
    /// itself, or when the first hit differs from that ground by more than 0.25. Zero hits or more
    /// than two return false.
    /// </summary>
    protected virtual bool DetectionStair1()
    {
        var dir = playerTrans.position.x > Trans.position.x ? 1 : -1;
        var detectPos = Move.RayBoundsRectangle.max + Vector2.up * 10f + Vector2.right * dir * (forwardDetectDistance - .3f);
        var checkWallForward = Physics2D.Raycast(detectPos, Vector2.right * dir, .4f, wallLayer);
        if (checkWallForward.transform != null)
        {
            return false;
        }

        var rhits = Physics2D.RaycastAll(detectPos, Vector2.down, 20, groundLayer);
        var myGround = Physics2D.Raycast(Trans.position, Vector2.down, 10, groundLayer);
        if (rhits.Length == 2 || rhits.Length == 1)
        {
            if (rhits[0].transform != null)
            {
                // Example: own floor at y=0 and a first hit at y=0.4 gives 0.4 > 0.25, which
                // counts as a stair; a hit at y=0.2 does not.
                return myGround.transform == null || Mathf.Abs(rhits[0].point.y - myGround.point.y) > .25f;
            }
        }

        return false;
    }

    /// <summary>
    /// Same height test as DetectionStair1, but probed from the enemy's own position,
    /// forwardDetectDistance + 0.3 ahead, with no upward offset.
    /// </summary>
    protected virtual Tuple<Vector2, int> DetectionStair2()
    {
        var dir = playerTrans.position.x > Trans.position.x ? 1 : -1;
        var detectPos = (Vector2)Trans.position + Vector2.right * (forwardDetectDistance + .3f) * dir;
        var checkWallForward = Physics2D.Raycast(detectPos, Vector2.right * dir, .4f, wallLayer);
        if (checkWallForward.transform != null)
        {
            return null;
        }

        var rhits = Physics2D.RaycastAll(detectPos, Vector2.down, 20, groundLayer);
        var myGround = Physics2D.Raycast(Trans.position, Vector2.down, 10, groundLayer);
        if ((rhits.Length == 2 || rhits.Length == 1) && rhits[0].transform != null &&
            (myGround.transform == null || Mathf.Abs(rhits[0].point.y - myGround.point.y) > .25f))
        {
            // A surface above the bottom of the movement bounds is a step up, and its point is
            // used as is. A lower surface is a step down, so the target moves 1.5 further ahead: a
            // hit at (4, -1) with dir 1 becomes (5.5, -1).
            var pos = rhits[0].point.y > Move.RayBoundsRectangle.yMin
                ? rhits[0].point
                : rhits[0].point + Vector2.right * dir * 1.5f;
            return new Tuple<Vector2, int>(pos, dir);
        }

        return null;
    }
    
    /// <summary>
    /// Never null: returns the point forwardDetectDistance toward the player, with that direction.
    /// </summary>
    protected virtual Tuple<Vector2, int> DetectionOutSightTarget2()
    {
        Vector2 pos = Trans.position;
        var direction = playerTrans.position.x > pos.x ? 1 : -1;
        return new Tuple<Vector2, int> (pos + Vector2.right * direction * forwardDetectDistance, direction);
    }

    /// <summary>
    /// The Reaction methods for player input and for being attacked set both the detect flag and
    /// the reaction flag; the other Reaction methods below set only the reaction flag.
    /// </summary>
    protected virtual void ReactionBePlayerAttack()
    {
        AddAIDectingState(AIDetectState.bePlayerAttacking);
        AddAIReactionState(AIReactionState.bePlayerAttacking);
    }

    protected virtual void ReactionPlayerInputJump()
    {
        AddAIDectingState(AIDetectState.inputingJump);
        AddAIReactionState(AIReactionState.inputingJump);
    }

    protected virtual void ReactionPlayerInputAttack()
    {
        AddAIDectingState(AIDetectState.inputingAttack);
        AddAIReactionState(AIReactionState.inputingAttack);
    }
    
    protected virtual void ReactionDropSaw()
    {
        AddAIReactionState(AIReactionState.dropSaw);
    }
    
    protected virtual void ReactionDropHole()
    {
        AddAIReactionState(AIReactionState.dropHole);
    }
    
    protected virtual void ReactionFacingSaw()
    {
        AddAIReactionState(AIReactionState.facingSaw);
    }
    
    protected virtual void ReactionFacingHole()
    {
        AddAIReactionState(AIReactionState.facingHole);
    }
    
    protected virtual void ReactionFacingStair()
    {
        AddAIReactionState(AIReactionState.facingStair);
    }
    
    protected virtual void ReactionOutSightTarget()
    {
        AddAIReactionState(AIReactionState.outSightTarget);
    }
    
    protected virtual void ReactionOther()
    {
        AddAIReactionState(AIReactionState.other);
    }
    
    protected virtual void ReactionCondenseWall()
    {
        AddAIReactionState(AIReactionState.condensedWall);
    }

    /// <summary>
    /// The Solved methods clear only the reaction flag. The matching detect flag stays set, so
    /// UpdateAI keeps skipping that probe until the detect flag is removed or the object is
    /// re-enabled.
    /// </summary>
    protected virtual void SolvedPlayerInputJump()
    {
        RemoveAIReactingState(AIReactionState.inputingJump);
    }

    protected virtual void SolvedPlayerInputAttack()
    {
        RemoveAIReactingState(AIReactionState.inputingAttack);
    }

    protected virtual void SolvedBePlayerAttack()
    {
        RemoveAIReactingState(AIReactionState.bePlayerAttacking);
    }
    
    protected virtual void SolvedDropSaw()
    {
        RemoveAIReactingState(AIReactionState.dropSaw);
    }
    
    protected virtual void SolvedDropHole()
    {
        RemoveAIReactingState(AIReactionState.dropHole);
    }
    
    protected virtual void SolvedFacingSaw()
    {
        RemoveAIReactingState(AIReactionState.facingSaw);
    }
    
    protected virtual void SolvedFacingHole()
    {
        RemoveAIReactingState(AIReactionState.facingHole);
    }
    
    protected virtual void SolvedFacingStair()
    {
        RemoveAIReactingState(AIReactionState.facingStair);
    }

    protected virtual void SolvedOther()
    {
        RemoveAIReactingState(AIReactionState.other);
    }
    
    protected virtual void SolvedOutSightTarget()
    {
        RemoveAIReactingState(AIReactionState.outSightTarget);
    }
    
    protected virtual void SolvedCondenseWall()
    {
        RemoveAIReactingState(AIReactionState.condensedWall);
    }

    /// <summary>
    /// Faces the sprite toward the player, marks a jump attack and sets the launch velocity from
    /// CaculateVelocity. onFinish runs straight away in this same call, at launch and not on
    /// landing.
    /// </summary>
    protected virtual void JumpToTarget(Vector3 target, int direction, Action onFinish, bool reduceHeight = true)
    {
        Ani.Ani.initialFlipX = player.transform.position.x > transform.position.x;
        jumAttacking = true;
        Rigid.velocity = CaculateVelocity(gameObject, target);
        onFinish();
    }

    /// <summary>
    /// Computes a ballistic launch that peaks Multiplier units above the start. The vertical speed
    /// is sqrt(2·|g|·Multiplier). The flight time is the rise time sqrt(2·Multiplier/|g|) plus the
    /// fall time sqrt(2·(Multiplier − OffsetY)/|g|). The horizontal velocity is the horizontal
    /// offset divided by that time.
    /// </summary>
    protected virtual Vector3 CaculateVelocity(GameObject go, Vector3 Target)
    {
        Rigidbody2D rigid = go.GetComponent<Rigidbody2D>();
        Vector3 disPlayer = player.transform.position;
        int Multiplier = 1;//速度倍数

        // Peak height depends on how far above the enemy the target is: more than 0.5 higher gives
        // 5, between 0 and 0.5 gives 4, and level or lower gives 1.
        if (Target.y - go.transform.position.y > 0.5f) Multiplier = 5;
        else if (Target.y - go.transform.position.y <= 0f) Multiplier = 1;
        else if (Target.y - go.transform.position.y > 0f && Target.y - go.transform.position.y < 0.5) Multiplier = 4;

        float g = -49.05f; //重力加速度
        float OffsetY = Target.y - rigid.transform.position.y;
        Vector3 OffsetXZ = new Vector3(Target.x - rigid.transform.position.x, 0, Target.z - rigid.transform.position.z);
        float Yspeed = -2 * g * Multiplier;
        // Example with Multiplier 1 and a target 3 to the right at the same height: Y = sqrt(98.1)
        // ≈ 9.9, both time terms are sqrt(2/49.05) ≈ 0.202, so Vx = 3 / 0.404 ≈ 7.4.
        Vector3 Y = Vector3.up * Mathf.Sqrt(Mathf.Abs(Yspeed));
        float temp1 = -2 * Multiplier / g;
        float temp2 = 2 * (OffsetY - Multiplier) / (g);
        // Abs keeps both square roots defined when a term comes out negative.
        Vector3 Vxz = OffsetXZ / (Mathf.Sqrt(Mathf.Abs(temp1)) + Mathf.Sqrt(Mathf.Abs(temp2)));
        Vector3 V = Vxz + Y;
        return V;
    }

    /// <summary>
    /// Runs on every enable, including pool respawns. The HpBar null check covers the first enable,
    /// which happens before Start creates the bar.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        
        OnEnableAI();

        State.IsNearTarget = false;
        KnockdownPoint = 0;
        if (HpBar != null)
            HpBar.UpdateProgress(1);
        UpdateTarget();

        // True only on re-enables; see _isInit.
        if (_isInit)
        {
            IsLive = true;
            StartAction();
            State.IsTakeHit = false;
        }

        InitHp();
    }

    /// <summary>
    /// Stops all coroutines, which drops any pending recovery timer. Then it unsubscribes from
    /// events, kills DOTween tweens whose target is this object, and clears both flag sets.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
        OnDisableAI();
        DOTween.Kill(this);
        
        aiDectingState = AIDetectState.none;
        aiReactingState = AIReactionState.none;
    }

    /// <summary>
    /// InitAI runs first, so the layer masks exist before any probe, and _isInit is set before
    /// base.Start. The health bar is instantiated as a child at HpbarPosition, full and hidden. The
    /// take-hit and knockdown durations are read from the animation lengths only when the animation
    /// supports those states; otherwise they keep their current values.
    /// </summary>
    public override void Start()
    {
        InitAI();
        
        State.IsTakeHit = false;
        IsLive = true;
        _isInit = true;
        base.Start();
        HpBar = Instantiate(EnemyManager.Instance.EnemyHpBar).GetComponent<EnemyHpBar>();
        HpBar.transform.SetParent(transform);
        HpBar.transform.localPosition = HpbarPosition;
        HpBar.UpdateProgress(1);
        HpBar.gameObject.SetActive(false);
        if (Ani != null)
        {
            if (Ani.CanTakeHit)
            {
                TakeHitDuration = GameHelper.GetAnimationLeng(Ani.Ani, "TakeHit");
            }
            if (Ani.CanKnockDown)
            {
                KnowDuration = GameHelper.GetAnimationLeng(Ani.Ani, "Knockdown");
            }
        }
        // Every probe reads playerTrans, so UpdateAI depends on these being set here first.
        player = PlayerController.Instance;
        playerTrans = player.transform;
        Move = GetComponent<EnemyMove>();
    }

    /// <summary>
    /// Base update first, then the AI probes.
    /// </summary>
    public override void Update()
    {
        base.Update();
        UpdateAI();
    }

    /// <summary>
    /// In Endless and Defence modes, MaxHP is multiplied by the current option's score scale and by
    /// the loop count, and health is refilled to the result; the shield shows from loop 2 on.
    /// Example: MaxHP 100, scale 1.5 and loop 2 give 300 with a shield. Other modes refill to MaxHP
    /// with no shield.
    /// </summary>
    private void InitHp()
    {
        if (GameController.PlayMode == PlayMode.Endless)
        {
            CurrentHp = MaxHP = MaxHP * EndlessModeGroup.ScoreScale[EndlessModeGroup.CurOptionIndex] *
                                EndlessModeGroup.Loop;
            if (EndlessModeGroup.Loop >= 2)
            {
                Shield.SetActive(true);
            }
            else
            {
                Shield.SetActive(false);
            }
        }
        else if (GameController.PlayMode == PlayMode.Defence)
        {
            CurrentHp = MaxHP = MaxHP * EndlessModeGroup.ScoreScale[DefenseModeGroup.CurOptionIndex] *
                                DefenseModeGroup.Loop;
            if (DefenseModeGroup.Loop >= 2)
            {
                Shield.SetActive(true);
            }
            else
            {
                Shield.SetActive(false);
            }
        }
        else
        {
            Shield.SetActive(false);
            CurrentHp = MaxHP;
        }
    }

    /// <summary>
    /// Runs the subclass's action routine as a coroutine on this object.
    /// </summary>
    public void StartAction()
    {
        StartCoroutine(RunEnemyActions());
    }
    
    /// <summary>
    /// Stops every coroutine on this object, recovery timers included, and leaves the State flags
    /// as they were.
    /// </summary>
    public void StopAction()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The base version resets the stagger and attack flags and ends after one frame; subclasses
    /// override it with their own behaviour loop.
    /// </summary>
    public virtual IEnumerator RunEnemyActions()
    {
        State.IsTakeHit = false;
        State.IsDelayAttack = false;
        State.IsAttaking = false;

        yield return null;
    }

    /// <summary>
    /// Records the death cause in the detect flags, drops loot and experience, and sets IsTakeHit
    /// so UpdateAI stops probing. It then plays the death animation and sound, adds score and
    /// achievement counts, and despawns the enemy to the pool if it is still active.
    /// </summary>
    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        if (dieType == DieType.OutofBlood)
        {
            AddAIDectingState(AIDetectState.dropHole);
        }
        else if (dieType == DieType.DropSaw)
        {
            AddAIDectingState(AIDetectState.dropSaw);
        }
        // Loot drops at the player's position when IsHitObstacle is set, otherwise at the enemy's
        // position.
        var posSpawn = IsHitObstacle ? PlayerController.Instance.transform.position : transform.position;
        // When both second-set values are zero, set 1 always drops. Otherwise Random.Range(0, 2)
        // returns 0 or 1 with even odds: 1 picks set 1 and 0 picks set 2. The booster doubles both
        // counts, so V1=3 and X1=1 with the booster give six value-1 coins and two value-2 coins.
        if (Soul_V2 == 0 && Soul_X2 == 0)
        {
            var valueRate1 = (int)Soul_V1;
            var valueRate2 = (int)Soul_X1;
            if (GameController.SoulsBooster)
            {
                valueRate1 *= 2;
                valueRate2 *= 2;
            }

            for (var i = 0; i < valueRate1; i++)
            {
                var coin = ItemManager.Instance.SpawnCoin();
                coin.Init(posSpawn, 1);
            }

            for (var i = 0; i < valueRate2; i++)
            {
                var coin = ItemManager.Instance.SpawnCoin(ItemManager.CoinType.coin2);
                coin.Init(posSpawn, 2);
            }
        }
        else
        {
            var value = UnityEngine.Random.Range(0, 2);
            if (value == 1)
            {
                var valueRate1 = (int)Soul_V1;
                var valueRate2 = (int)Soul_X1;
                if (GameController.SoulsBooster)
                {
                    valueRate1 *= 2;
                    valueRate2 *= 2;
                }

                for (var i = 0; i < valueRate1; i++)
                {
                    var coin = ItemManager.Instance.SpawnCoin();
                    coin.Init(posSpawn, 1);
                }

                for (var i = 0; i < valueRate2; i++)
                {
                    var coin = ItemManager.Instance.SpawnCoin(ItemManager.CoinType.coin2);
                    coin.Init(posSpawn, 2);
                }
            }
            else
            {
                var valueRate1 = (int)Soul_V2;
                var valueRate2 = (int)Soul_X2;
                if (GameController.SoulsBooster)
                {
                    valueRate1 *= 2;
                    valueRate2 *= 2;
                }

                for (var i = 0; i < valueRate1; i++)
                {
                    var coin = ItemManager.Instance.SpawnCoin();
                    coin.Init(posSpawn, 1);
                }

                for (var i = 0; i < valueRate2; i++)
                {
                    var coin = ItemManager.Instance.SpawnCoin(ItemManager.CoinType.coin2);
                    coin.Init(posSpawn, 2);
                }
            }
        }
        // Experience orbs: one for tier 1, two for tier 2 and five for any other tier, each worth
        // 1.
        var valueSatna = Tier == 1 ? 1 : (Tier == 2 ? 2 : 5);
        for (var i = 0; i < valueSatna; i++)
        {
            var coin = ItemManager.Instance.SpawnCoin(ItemManager.CoinType.exp) as Exp;
            coin.Init(posSpawn, 1);
            coin.Value = 1;
        }

        // From here on, UpdateAI skips all probes.
        State.IsTakeHit = true;
        HpBar.gameObject.SetActive(false);
        if (Ani != null)
        {
            Ani.SetDieState();
        }

        SoundController.PlaySoundEffect(SoundController.Instance.EnemyDie);
        GameController.Score += Score;
        if (GameController.PlayMode == PlayMode.Defence)
        {
            PageManager.Instance.GamePage.DefenseUpdateScore();
        }
        else if (GameController.PlayMode == PlayMode.Endless)
        {
            GameData.SaveAchievement.TheSuvivor++;
            GameData.SaveSetAchievement();
        }

        GameData.SaveAchievement.HeadHunter++;
        GameData.SaveSetAchievement();
        DailyQuestStatitic.Instance.NumEnemiesKilled[EnemyIndex]++;
        // Despawn is skipped for an object that is already inactive.
        if (gameObject.activeInHierarchy)
        {
            EnemyManager.Instance.EnemySpawner.Despawn(transform);
        }
    }

    /// <summary>
    /// TargetTrans is set to the player both before and after the base call, so it holds the player
    /// during and after the call. The bar shows the remaining fraction, so 30 of 120 shows 0.25.
    /// The floating number is the damage truncated to int and negated, so 12.7 shows -12.
    /// </summary>
    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        TargetTrans = PlayerController.Instance.transform;
        base.HitDam(dam, backDam, isUltimate);
        AddAIDectingState(AIDetectState.bePlayerAttacking);
        TargetTrans = PlayerController.Instance.transform;
        HpBar?.UpdateProgress(CurrentHp / MaxHP);
        
        ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);

        var fx = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EnemyTakeHit);
        fx.transform.position = transform.position;
    }

    /// <summary>
    /// Shows the damage number before the tower damage is applied, then refreshes the bar.
    /// </summary>
    public override void HitDamFromTower(float dam)
    {
        ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);
        base.HitDamFromTower(dam);
        HpBar.UpdateProgress(CurrentHp / MaxHP);
    }
    /// <summary>
    /// The shader's _Black colour is set to black and tweened to white over 0.1s, then back over
    /// 0.1s (two yoyo loops), so it ends black after 0.2s.
    /// </summary>
    public override void EnemyHitTowerBulletAnimation()
    {
        if (Ani != null)
        {
            Ani.Render.DOKill();
            Ani.Render.material.SetColor("_Black", Color.black);
            Ani.Render.material.DOColor(Color.white, "_Black", .1f).SetLoops(2, LoopType.Yoyo);
        }
    }
    /// <summary>
    /// The take-hit animation and sound play on every hit. While State.IsTakeHit is already set the
    /// method stops there, so the recovery timer, the knockback push and the flash start only on
    /// the first hit of a stagger.
    /// </summary>
    public override void EnemyHitDamAnimation()
    {
        Ani.SetTakeHitState();
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyTakeHit);

        if (State.IsTakeHit)
        {
            return;
        }
        StopAttack();
        base.EnemyHitDamAnimation();
        if (gameObject.activeInHierarchy)
        {
            // Unity cannot start a coroutine on an inactive object.
            _courTakeHit = StartCoroutine(ReactiveAffterTakeHit());
        }
        State.IsTakeHit = true;
        State.IsDelayAttack = true;

        // Horizontal push of 200 away from the player.
        if (transform.position.x > GameController.PlayerTrans.position.x)
        {
            Rigid.AddForce(new Vector2(200f, 0));
        }
        else
        {
            Rigid.AddForce(new Vector2(-200f, 0));
        }
        Ani.Render.DOKill();
        Ani.Render.material.SetColor("_Black", Color.black);
        Ani.Render.material.DOColor(Color.white, "_Black", .1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Same flash as in EnemyHitDamAnimation, without any hit logic.
    /// </summary>
    public void PlayBlinkAnim()
    {
        Ani.Render.DOKill();
        Ani.Render.material.SetColor("_Black", Color.black);
        Ani.Render.material.DOColor(Color.white, "_Black", .1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Points accumulate across hits, and a knockdown happens when the total reaches Knockdown_P;
    /// any excess is dropped. Example: with Knockdown_P 10, hits worth 4, 4 and 3 trigger on the
    /// third (total 11) and reset the total to 0. Dead or immortal enemies ignore points.
    /// </summary>
    public override void EnemyKnockdown(float point)
    {
        if (!IsLive || ImmortalAndNoStillEffect)
        {
            return;
        }
        KnockdownPoint += point;
        if (KnockdownPoint >= Knockdown_P)
        {
            State.IsTakeHit = true;
            State.IsDelayAttack = true;
            KnockdownPoint = 0;
            StopAttack();
            // Any pending take-hit or knockdown timer is stopped, so only the new recovery runs.
            if (_courTakeHit != null)
            {
                StopCoroutine(_courTakeHit);
            }
            base.EnemyKnockdown(point);

            if (_courKnocdown != null)
            {
                StopCoroutine(_courKnocdown);
            }
            // Without a knockdown animation, the shorter take-hit recovery is used instead.
            if (Ani.CanKnockDown)
            {
                Ani.SetKnockdownState();
                _courKnocdown = StartCoroutine(ReactiveAffterKnocdown());
            }
            else
            {
                _courTakeHit = StartCoroutine(ReactiveAffterTakeHit());
            }

            // Velocity is cleared so the launch impulse, 280–320 away from the player and 350–400
            // upward, does not stack on existing motion.
            Rigid.velocity = Vector2.zero;
            if (transform.position.x > GameController.PlayerTrans.position.x)
            {
                Rigid.AddForce(new Vector2(UnityEngine.Random.Range(280f, 320f), UnityEngine.Random.Range(350, 400f)));
            }
            else
            {
                Rigid.AddForce(new Vector2(-UnityEngine.Random.Range(280f, 320f), UnityEngine.Random.Range(350, 400f)));
            }
        }
    }

    /// <summary>
    /// Waits for the knockdown animation plus 0.3s, then clears the stagger and the attack delay
    /// together and re-enables movement. Unlike the take-hit path, it adds no extra one-second
    /// delay.
    /// </summary>
    public IEnumerator ReactiveAffterKnocdown()
    {
        if (_courDelay != null)
        {
            StopCoroutine(_courDelay);
        }
        yield return new WaitForSeconds(KnowDuration + .3f);
        State.IsTakeHit = false;
        Ani.SetIdleState();
        State.IsNearTarget = false;
        State.IsDelayAttack = false;
        EnableMove();
    }

    /// <summary>
    /// Stops a pending delay timer, waits TakeHitDuration, ends the stagger, then starts the
    /// one-second attack delay. Example: with a 0.5s take-hit animation, the enemy moves and
    /// attacks again 1.5s after the hit.
    /// </summary>
    public IEnumerator ReactiveAffterTakeHit()
    {
        if (_courDelay != null)
        {
            StopCoroutine(_courDelay);
        }
        yield return new WaitForSeconds(TakeHitDuration);
        State.IsTakeHit = false;
        Ani.SetIdleState();

        _courDelay = StartCoroutine(ReactiveAffterDelay());
    }

    /// <summary>
    /// Ends the attack delay, resets IsNearTarget and resumes movement; idle plays unless an attack
    /// has started in the meantime.
    /// </summary>
    public IEnumerator ReactiveAffterDelay()
    {
        yield return new WaitForSeconds(1);

        State.IsDelayAttack = false;
        State.IsNearTarget = false;
        EnableMove();
        if (!State.IsAttaking)
        {
            Ani.SetIdleState();
        }
    }

    /// <summary>
    /// Empty hooks for subclasses: StopAttack is called when a stagger or knockdown starts, and
    /// EnableMove at the end of recovery.
    /// </summary>
    public virtual void StopAttack()
    {
        
    }

    public virtual void EnableMove()
    {
        
    }

    /// <summary>
    /// Contact damage Damage1 goes to the player for tag P, or to the current defence tower for tag
    /// T; other tags are ignored.
    /// </summary>
    public override void TriggerEnter(int triggerIndex, Transform target)
    {
        if (target.tag.Equals("P"))
        {
            PlayerController.Instance.TakeDamFromEnemy(this, Damage1, true);
        }
        else if (target.tag.Equals("T"))
        {
            DefenseModeController.Instance.CurTower.TakeDam(Damage1);
        }
    }

    /// <summary>
    /// Enemy dùng skill
    /// </summary>
    protected virtual void DoSkill()
    {
    }

    /// <summary>
    /// Random.Range with int bounds returns 0 to 999, so the chance is (percent·10 + 1)/1000.
    /// Percent 30 gives 301/1000, about 30.1%; percent 0 still gives 0.1%; and 100 or more is
    /// always true.
    /// </summary>
    protected bool GetDecision(float percent)
    {
        float rd = UnityEngine.Random.Range(0, 1000);
        return rd <= percent * 10;
    }
}
