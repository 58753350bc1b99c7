/*
 * Drives a melee enemy that attacks when its target is near, may parry after being hit, and jumps
 * over saws, holes and stairs or after a jumping player. Attack, CallReAttack and StopAttack share
 * the IsDelayAttack flag and a stored coroutine handle to pace attacks. A hit that passes
 * GetDecision(20) starts DoParryBlows, which sets parrying for one second, so HitDam ignores
 * damage during that time, then runs DoSkill. UpdateAI records each obstacle it finds as a detect
 * state, and the matching reaction coroutine clears that state through a Solved method once the
 * jump is issued or turns out to be impossible.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy1Controller : EnemyController
{
    public GameObject TriggerAttack1;
    /// <summary>
    /// Handle of the running CallReAttack coroutine, kept so StopAttack can cancel it.
    /// </summary>
    Coroutine _callReAttackCorou;
    /// <summary>
    /// While true, HitDam returns before applying damage, and ReactionBePlayerAttack may push the
    /// player back.
    /// </summary>
    private bool parrying;
    private float jumpAttackDuration;
    [SerializeField] private float jumpPower = 50;
    /// <summary>
    /// Used as the upward velocity of the follow-player jump.
    /// </summary>
    [SerializeField] private float distanceJumpWithPlayer = 7.5f;
    [SerializeField] private float jumpOutObstaclePercent;
    [SerializeField] private float timeWaitPlayerJump = 0.2f;
    [SerializeField] private bool allowJumpFollowPlayer;
    [SerializeField] private Transform effecparrying;
    /// <summary>
    /// Set when a follow-player jump starts, so later player jumps do not start another one;
    /// EnemyDie resets it.
    /// </summary>
    private bool jumpWithPlayer;
    private Vector3 posJumpTo;

    public override void Start()
    {
        base.Start();
        // The Spine animation lengths time the attack cooldown and how long jumAttacking stays
        // set.
        this.AttackDuration = GameHelper.GetAnimationLeng(this.Ani.Ani, "Attack_01");
        jumpAttackDuration = GameHelper.GetAnimationLeng(this.Ani.Ani, "JumpAttack");
        // Any Spine event on this skeleton enables the attack trigger, whatever the event's name.
        this.Ani.Ani.state.Event += this.StateOnEvent;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Unity stops coroutines when an object is disabled, so a parry effect cut off mid-fade
        // would otherwise stay visible.
        effecparrying.gameObject.SetActive(false);
    }

    protected virtual void StateOnEvent(TrackEntry trackEntry, Spine.Event @event)
    {
        this.TriggerAttack1.SetActive(true);
    }

    public override IEnumerator RunEnemyActions()
    {
        // The enemy stands idle and delayed for WaitForSeconds1 before the base action routine
        // runs, and regains movement only after that routine finishes.
        this.Move.enabled = false;
        this.State.IsDelayAttack = true;
        this.Ani.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
        yield return base.RunEnemyActions();
        this.Move.enabled = true;
    }

    public override void Update()
    {
        // Attacks only while alive, grounded, near the target and off cooldown; Attack also
        // refuses while already attacking or taking a hit.
        if (this.IsLive && this.State.IsNearTarget && !this.State.IsDelayAttack && this.Move.IsGround)
        {
            this.Attack();
        }

        base.Update();
    }

    public override void UpdateFacing()
    {
        this.Move.UpdateFacing();
    }

    public virtual void Attack()
    {
        if (this.State.IsAttaking || this.State.IsTakeHit) return;
        this.Move.enabled = false;
        // Blocks Update from calling Attack again until CallReAttack clears the flag.
        this.State.IsDelayAttack = true;
        this.Ani.SetAttack1State();
        _callReAttackCorou = StartCoroutine(this.CallReAttack());
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy1Attack.Clip, 1f);
    }


    public override void StopAttack()
    {
        this.State.IsAttaking = false;
        // Cancelling the pending CallReAttack means its later steps, re-enabling movement and
        // clearing IsDelayAttack, do not run.
        if (_callReAttackCorou != null)
        {
            StopCoroutine(_callReAttackCorou);
        }
    }

    public IEnumerator CallReAttack()
    {
        // Movement returns after the Attack_01 length, and attacks resume WaitForSeconds1 later;
        // for a 0.8 s clip, the enemy moves at 0.8 s and can attack after the extra delay.
        yield return new WaitForSeconds(this.AttackDuration);
        this.Move.enabled = true;
        yield return GameConfig.WaitForSeconds1;
        this.State.IsDelayAttack = false;
    }

    public override void EnableMove()
    {
        this.Move.enabled = true;
    }


    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        // Hits that land during a parry are dropped entirely.
        if (parrying) return;
        TargetTrans = PlayerController.Instance.transform;
        base.HitDam(dam, backDam, isUltimate);
        // Shows the damage as a negative amount at the health bar position.
        ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);
        EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EnemyTakeHit).transform.position =
            transform.position;
        // Parries only if GetDecision(20) passes, the object is active and HP is still above zero
        // after the hit.
        if (GetDecision(20) && gameObject.activeSelf && ((float)this.CurrentHp / (float)this.MaxHP > 0))
        {
            StartCoroutine(DoParryBlows());
        }
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        // Clears the parry and jump flags that pending coroutines would otherwise leave set.
        parrying = false;
        this.jumAttacking = false;
        jumpWithPlayer = false;
    }


    [ContextMenu("Set double atk1")]
    protected override void DoSkill()
    {
        base.DoSkill();
        Ani.SetDoubleAttack1State();
    }

    protected override void ReactionPlayerInputJump()
    {
        StartCoroutine(ReactionPlayerInputJumpNew());
    }

    protected IEnumerator ReactionPlayerInputJumpNew()
    {
        if (!IsLive || !Move.IsGround || ContainAIReacting(AIReactionState.inputingJump))
            yield return null;

        var diffX = player.transform.position.x - Trans.position.x;
        // Reacts only when the player is within distanceSatna horizontally.
        if (!jumpWithPlayer && Move.IsGround && Mathf.Abs(diffX) < distanceSatna)
        {
            jumpWithPlayer = true;
            jumAttacking = true;
            yield return new WaitForSeconds(timeWaitPlayerJump);
            base.ReactionPlayerInputJump();
            Ani.UnlockAnimation();
            Ani.SetAnimations("JumpAttack");
            var duration = Ani.LockAnimation("JumpAttack");
            if (diffX > 0)
            {
                Move.SetFacingRight();
            }
            else
            {
                Move.SetFacingLeft();
            }
            // Facing is locked and movement disabled so the jump velocity holds until UnlockFacing
            // runs after the locked animation duration.
            Move.LockFacing = true;
            Move.enabled = false;
            // Fixed horizontal speed of 3.5 toward the player, with distanceJumpWithPlayer as the
            // vertical speed.
            Rigid.velocity = new Vector2(diffX < 0 ? -3.5f : 3.5f, distanceJumpWithPlayer);
            StartCoroutine(UnlockFacing(duration));

            // jumAttacking stays true for the JumpAttack length, which keeps UpdateAI from running
            // obstacle checks mid-jump.
            yield return new WaitForSeconds(jumpAttackDuration);
            jumAttacking = false;
        }
        yield return null;
    }

    IEnumerator UnlockFacing(float duration)
    {
        yield return Yielder.Get(duration);
        Move.enabled = true;
        Move.LockFacing = false;
        SolvedPlayerInputJump();
    }

    protected override void SolvedPlayerInputJump()
    {
        RemoveAIDectingState(AIDetectState.inputingJump);
        base.SolvedPlayerInputJump();
    }

    protected override void ReactionBePlayerAttack()
    {
        base.ReactionBePlayerAttack();
        if (parrying)
        {
            var diff = player.transform.position.x - transform.position.x;
            // Pushes back only when the enemy faces the player: facing left with the player to the
            // left, or facing right with the player to the right.
            if (Move.IsFacingLeft && diff < 0 || !Move.IsFacingLeft && diff > 0)
            {
                // With distanceSatna 2 and the player to the right, pushForce is 6 and the applied
                // x force is 240; the y component is the player's y position.
                var pushForce =  diff > 0 ? distanceSatna * 3 : -distanceSatna * 3;
                player.Rigid.AddForce(new Vector2(pushForce * 40, player.transform.position.y));
                player.Attack.SetTakeHitState();
                SolvedBePlayerAttack();
            }
        }
    }

    IEnumerator DoParryBlows()
    {
        Ani.SetBlockState();
        parrying = true;
        // Called at once so a player who is already attacking gets pushed back as the parry
        // begins.
        ReactionBePlayerAttack();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ActiveEffectParry());
        }
        
        yield return Yielder.Get(1f);
        parrying = false;
        DoSkill();

    }

    IEnumerator ActiveEffectParry()
    {
        var color = effecparrying.GetComponent<SpriteRenderer>();
        effecparrying.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        // The effect shows for 0.4 s, fades out over 0.4 s, is hidden, and is then tweened back to
        // full alpha for next time.
        color.DOFade(0, 0.4f);
        yield return new WaitForSeconds(0.4f);
        effecparrying.gameObject.SetActive(false);
        color.DOFade(1, 0.4f);
    }

    protected override void UpdateAI()
    {
        if (!activeAI) return;
        // Obstacle checks run only when grounded, not hit, not jump attacking and not near the
        // target.
        if (!State.IsTakeHit && Move.IsGround && !jumAttacking && !State.IsNearTarget)
        {
            if (!ContainAIDetecting(AIDetectState.facingSaw))
            {
                var sawSlot = DetectionSaw2();
                if (sawSlot != null)
                {
                    AddAIDectingState(AIDetectState.facingSaw);
                    StartCoroutine(ReactionFacingSaw(sawSlot.Item1, sawSlot.Item2));
                }
            }

            if (!ContainAIDetecting(AIDetectState.facingHole))
            {
                var holeSlot = DetectionHole2();
                if (holeSlot != null)
                {
                    AddAIDectingState(AIDetectState.facingHole);
                    StartCoroutine(ReactionFacingHole(holeSlot.Item1, holeSlot.Item2));
                }
            }

            // Stairs are checked only while no saw, hole, drop or stair reaction is pending, so
            // the jumps do not overlap.
            if (!ContainAIDetecting(AIDetectState.facingHole) && !ContainAIDetecting(AIDetectState.facingSaw) && !ContainAIDetecting(AIDetectState.dropHole)
                && !ContainAIDetecting(AIDetectState.dropSaw) && !ContainAIDetecting(AIDetectState.facingStair))
            {
                var stairSlot = DetectionStair2();
                if (stairSlot != null)
                {
                    AddAIDectingState(AIDetectState.facingStair);
                    ReactionFacingStair(stairSlot.Item1, stairSlot.Item2);
                }               
            }
        }
    }

    protected IEnumerator ReactionFacingSaw(Vector2 rootPos, int direction)
    {
        base.ReactionFacingSaw();
        rootPos += Vector2.right * direction * 0.1f;
        var hit = Physics2D.Raycast(rootPos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, 0.4f, wallLayer);
        // A wall just beyond the obstacle means no jump; the saw state is cleared instead.
        if (hit.transform != null)
        {
            SolvedFacingSaw();
            yield break;
        }
       posJumpTo = rootPos; 
       var hitSaw = Physics2D.BoxCast(posJumpTo, new Vector2(0.3f, 10), 0, Vector2.right * direction, 0, sawLayer);
        // If the tall thin box at the probe still touches a saw, the routine waits a frame and
        // restarts, moving the probe 0.1 further each try until it clears the saw.
        if (hitSaw.transform != null)
        {
            yield return null;
            StartCoroutine(ReactionFacingSaw(rootPos, direction));
            yield break;
        }
        var newRoot = rootPos + Vector2.right * direction * 0.6f;
        var rayGround = Physics2D.Raycast(newRoot + Vector2.up * 10, Vector2.down, 20, groundLayer);
        // The landing point is the ground under a spot 0.6 past the probe, plus 0.5 more; with no
        // ground, the spot itself is used.
        posJumpTo = (rayGround.transform != null ? rayGround.point : newRoot) + Vector2.right * direction * 0.5f;
        JumpToTarget(posJumpTo, direction, SolvedFacingSaw, true);
    }

    protected IEnumerator ReactionFacingHole(Vector2 rootPos, int direction)
    {
        base.ReactionFacingHole();
        posJumpTo = rootPos += Vector2.right * direction * 0.3f;
        var hit = Physics2D.Raycast(rootPos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, 0.4f, wallLayer);
        if (hit.transform != null)
        {
            SolvedFacingHole();
            yield break;
        }

        var hitGround = Physics2D.Raycast(rootPos + new Vector2(0, 10), Vector2.down, 20, groundLayer);
        // No ground under the probe means it is still over the hole, so the routine retries next
        // frame 0.3 further on; a hole 1 unit wide takes about four tries.
        if (hitGround.collider == null)
        {
            yield return null;
            StartCoroutine(ReactionFacingHole(rootPos, direction));
            yield break;
        }

        JumpToTarget(posJumpTo = hitGround.point + Vector2.right * direction * 0.5f, direction, SolvedFacingHole, true);
    }

    protected void ReactionFacingStair(Vector2 target, int direction)
    {
        base.ReactionFacingStair();
        JumpToTarget(target + Vector2.right * direction * 0.5f, direction, SolvedFacingStair, true);
    }

    protected override void SolvedFacingSaw()
    {
        base.SolvedFacingSaw();
        // Each Solved method clears its detect state so UpdateAI can detect that obstacle again.
        RemoveAIDectingState(AIDetectState.facingSaw);
    }

    protected override void SolvedFacingHole()
    {
        base.SolvedFacingHole();
        RemoveAIDectingState(AIDetectState.facingHole);
    }

    protected override void SolvedFacingStair()
    {
        base.SolvedFacingStair();
        RemoveAIDectingState(AIDetectState.facingStair);
    }
}
