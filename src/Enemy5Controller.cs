/*
 * Runs a melee enemy that attacks whenever it is alive, near its target and not in attack delay.
 * It uses a one-time side attack once its HP is at or below half, and the standard Attack_01
 * otherwise. CallReAttack then restores idle and movement and clears IsDelayAttack, which is the
 * flag that lets Update call Attack again. While grounded, not hit and not near the target,
 * UpdateAI watches for saws, holes and stairs ahead; each one found is marked as a detecting state
 * and answered with a jump attack through JumpToTarget, and the matching Solved* override clears
 * that state.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Enemy5Controller : EnemyController
{
    public GameObject TriggerAttack1;

    /// <summary>
    /// Stays 0 until the side attack has fired, then 1, so the half-HP skill plays at most once
    /// until ReSetValue runs on the next enable.
    /// </summary>
    private int useSkillTimes = 0;
    private float delayCreatWaveBullet = .1f;
    /// <summary>
    /// Counts grounded hits taken while no animation is locked; the fourth such hit triggers a jump
    /// past the player.
    /// </summary>
    private int beAttackCount = 0;

    [SerializeField] private GameObject waveBullet;

    /// <summary>
    /// Kept so StopAttack can cancel the pending re-attack timer.
    /// </summary>
    private Coroutine _callReAttackCorou;

    // ai
    private float posLeftLimitedJump;
    private float posRightLimitedJump;
    private bool jumBack = false;
    private Vector3 posJumpTo;

    private bool canJump = true;

    public override void Start()
    {
        base.Start();
        if (Ani == null)
            Ani = GetComponent<EnemyAnimation>();
        if (Ani == null) return;
        if (Ani.Ani == null)
            Ani.Ani = GetComponentInChildren<SkeletonAnimation>();
        if (Ani.Ani == null) return;

        // AttackDuration is the Attack_01 clip length and becomes the first wait in CallReAttack;
        // if the animation components cannot be found, the early returns leave it unchanged.
        AttackDuration = GameHelper.GetAnimationLeng(Ani.Ani, "Attack_01");
    }

    /// <summary>
    /// Movement stays off while the idle pose holds for one GameConfig.WaitForSeconds1, and is
    /// switched back on only after the base action sequence finishes.
    /// </summary>
    public override IEnumerator RunEnemyActions()
    {
        Move.enabled = false;

        // Stand up.
        Ani.SetIdleState();
        yield return GameConfig.WaitForSeconds1;

        yield return base.RunEnemyActions();
        Move.enabled = true;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        ReSetValue();
        // canJump is switched to false two seconds after each enable.
        StartCoroutine(resetCanJump());
    }

    IEnumerator resetCanJump()
    {
        yield return new WaitForSeconds(2f);
        canJump = false;
    }

    public override void Update()
    {
        // IsDelayAttack stays true from the start of an attack until the end of CallReAttack, so
        // Attack is not re-entered every frame during that window.
        if(IsLive && State.IsNearTarget && !State.IsDelayAttack)
        {
            Attack();
        }

        base.Update();
    }

    public override void UpdateFacing()
    {
        Move.UpdateFacing();
    }

    public void Attack()
    {
        // Attack.
        if (CurrentHp / MaxHP <= 0.5f && !State.IsAttaking && !State.IsTakeHit && useSkillTimes == 0)
        {
            // Example: with 40 of 100 HP left and no skill used yet, this branch runs and the side
            // attack is spent; every later attack takes the Attack_01 branch.
            useSkillTimes = 1;
            Move.enabled = false;
            State.IsDelayAttack = true;
            Ani.UnlockAnimation();
            Ani.SetAttackSide();
            Ani.LockAnimation("AttackSide");
            _callReAttackCorou = StartCoroutine(CallReAttack());
            SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);
        }
        else if (!State.IsAttaking && !State.IsTakeHit)
        {
            // Movement is frozen and the attack clip is locked so nothing else interrupts it;
            // CallReAttack undoes both.
            Move.enabled = false;
            State.IsDelayAttack = true;
            Ani.SetAttack1State();
            Ani.LockAnimation("Attack_01");
            _callReAttackCorou = StartCoroutine(CallReAttack());
            SoundController.PlaySoundEffect(SoundController.Instance.Enemy5Attack);

        }
    }

    /// <summary>
    /// Activates the wave bullet object after the delayCreatWaveBullet wait (0.1 s by default).
    /// </summary>
    public IEnumerator CreateWaveBullet()
    {
        yield return new WaitForSeconds(delayCreatWaveBullet);
        waveBullet.SetActive(true);
    }

    public override void EnemyHitDamAnimation()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyTakeHit);
        // Existing tweens are killed first so rapid hits restart the flash instead of stacking;
        // the flash sets _Black to black, then tweens to white and back in two 0.1 s yoyo loops.
        Ani.Render.material.DOKill();
        Ani.Render.material.SetColor("_Black", Color.black);
        Ani.Render.material.DOColor(Color.white, "_Black", .1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Empty override, so a knockdown has no effect on this enemy.
    /// </summary>
    public override void EnemyKnockdown(float point)
    {
    }

    public override void EnemyDie(Enemy.DieType dieType = Enemy.DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        Move.enabled = false;
    }

    /// <summary>
    /// Stops the attack.
    /// </summary>
    public override void StopAttack()
    {
        // Cancels only the timer; the attack lock flags set in Attack are not cleared here.
        State.IsAttaking = false;
        if (_callReAttackCorou != null)
            StopCoroutine(_callReAttackCorou);
    }

    public IEnumerator CallReAttack()
    {
        // Waits one full attack clip, returns to idle and re-enables movement, then holds
        // IsDelayAttack for two more GameConfig.WaitForSeconds1 waits as a cooldown before Update
        // may attack again.
        yield return new WaitForSeconds(AttackDuration);

        // Enable animation motion.
        Ani.SetIdleState();

        // Enable move motion.
        Move.enabled = true;

        yield return GameConfig.WaitForSeconds1;
        yield return GameConfig.WaitForSeconds1;

        State.IsDelayAttack = false;
    }

    public override void EnableMove()
    {
        Move.enabled = true;
    }

    public override void TriggerEnter(int triggerIndex, Transform collider2)
    {
        // The player is knocked away from the enemy: if the enemy is to the right of the player,
        // the knockdown goes left.
        if (transform.position.x > PlayerController.Instance.transform.position.x)
        {
            PlayerController.KnockdownToLeft = true;
        }
        else
            PlayerController.KnockdownToLeft = false;
        PlayerController.Knowndown = true;

        base.TriggerEnter(triggerIndex, collider2);
    }

    #region AIs

    protected override void UpdateAI()
    {
        // Reactions are considered only while the AI is active, the enemy is not being hit and
        // jumBack is false, and only when grounded and not yet near the target.
        if (!activeAI)
        {
            return;
        }
        if (!State.IsTakeHit && !jumBack)
        {
            if (Move.IsGround && !State.IsNearTarget)
            {
                // Enemy cảm nhận được sóc trước mặt.
                if (!ContainAIDetecting(AIDetectState.facingSaw))
                {
                    // Each reaction first adds its detecting state, so the same hazard is not
                    // reacted to again until the matching Solved* method removes it.
                    var reactionResult = DetectionSaw2();
                    if (reactionResult != null)
                    {
                        AddAIDectingState(AIDetectState.facingSaw);
                        StartCoroutine(ReactionFacingSaw(reactionResult.Item1, reactionResult.Item2));
                    }
                }

                // Enemy cảm nhận được hố trước mặt.
                if (!ContainAIDetecting(AIDetectState.facingHole))
                {
                    var reactionResult = DetectionHole2();
                    if (reactionResult != null)
                    {
                        AddAIDectingState(AIDetectState.facingHole);
                        StartCoroutine(ReactionFacingHole(reactionResult.Item1, reactionResult.Item2));
                    }
                }

                // Enemy cảm nhận được cầu thang trước mặt.
                if (!ContainAIDetecting(AIDetectState.facingHole) && !ContainAIDetecting(AIDetectState.facingSaw) && !ContainAIDetecting(AIDetectState.dropHole) && !ContainAIDetecting(AIDetectState.dropSaw) && !ContainAIDetecting(AIDetectState.facingStair))
                {
                    // The stair check is skipped while any saw, hole, drop or stair state is set,
                    // including one added earlier in this same call, so a stair jump never starts
                    // alongside a hazard reaction.
                    var reactionResult = DetectionStair2();
                    if (reactionResult != null)
                    {
                        AddAIDectingState(AIDetectState.facingStair);
                        ReactionFacingStair(reactionResult.Item1, reactionResult.Item2);
                    }
                }
            }
        }
    }

    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        base.HitDam(dam, backDam, isUltimate);
        // The hit reaction runs only on the ground; airborne hits just take base damage.
        if (!Move.IsGround) return;
        ReactionBePlayerAttack();
    }

    protected override void ReactionBePlayerAttack()
    {
        base.ReactionBePlayerAttack();
        if (Move.IsGround)
        {
            // Movement.
            int direction = player.transform.position.x < Trans.position.x ? 1 : -1;

            // Đếm số lần động tới enemy.
            beAttackCount++;
            // A locked animation, such as a jump attack in progress, resets the counter, so only
            // hits taken in consecutive unlocked frames add up.
            if (Ani.LockAnim)
            {
                beAttackCount = 0;
            }
            // Example: player at x 0, enemy at x 5, so direction is 1 and the jump target is x 2,
            // on the enemy's side of the player.
            if(beAttackCount > 3 && !Ani.LockAnim)
            {
                // target pos
                Vector3 target = player.transform.position + Vector3.right * direction * 2;
                // jump to target
                JumpToTarget(target, direction, SolvedBePlayerAttack, true);

                // The jump attack clip is locked for 1.9 s, which also resets beAttackCount on the
                // next hit that lands inside that window.
                Ani.SetJumpAttack();
                Ani.LockAnimation(1.9f);

                SolvedBePlayerAttack();
                beAttackCount = 0;
                return;
            }
        }
    }

    protected IEnumerator ReactionFacingSaw(Vector2 rootPos, int direction)
    {
        ReactionFacingSaw();
        // Each call, including each retry, steps the root 0.2 further in the facing direction
        // before testing.
        rootPos += Vector2.right * direction * 0.2f;
        // A wall within 0.4 units beyond the detection distance cancels the jump and clears the
        // saw state.
        var forwardRoot = rootPos + Vector2.right * forwardDetectDistance * direction;
        // trước mặt không có tường.
        RaycastHit2D result = Physics2D.Raycast(forwardRoot, Vector2.right * direction, 
            0.4f, wallLayer);

        // The ray intersect with something
        if (result.transform != null)
        {
            SolvedFacingSaw();
            yield break;
        }

        posJumpTo = rootPos;

        // A zero-distance box cast, 0.3 wide and 10 tall, tests whether a saw overlaps the landing
        // column itself.
        var sawResult = Physics2D.BoxCast(posJumpTo, new Vector2(0.3f, 10f), 0, 
            Vector2.right * direction, 0f, sawLayer);

        if(sawResult.transform != null)
        {
            // The saw is still under the candidate point, so the coroutine waits 0.1 s and
            // restarts from the already shifted root, moving 0.2 further each round.
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(ReactionFacingSaw(rootPos, direction));
            yield break;
        }

        // nhay qua xa 
        var temp = rootPos + Vector2.right * direction * 0.6f;
        // The ray starts 10 units above the point and runs 20 units down, so ground up to 10 above
        // or below the point is found.
        RaycastHit2D result2 = Physics2D.Raycast(temp + Vector2.up * 10, Vector2.down, 
            20, groundLayer);// Mặt đất, hackyJump Mặt đất

        Ani.SetJumpAttack();
        Ani.LockAnimation(1.9f);

        // Example: root x 3 and direction 1 gives a candidate at x 3.2, a probe at x 3.8 that
        // lands on ground at x 3.8 or stays at the probe point, and a jump target at x 4.8.
        posJumpTo = result2.transform == null ? temp : result2.point;
        Vector3 target = posJumpTo + Vector3.right * direction * 1f;// từ xa nhảy sôc
        JumpToTarget(target, direction, SolvedFacingSaw, true);
        // The saw state is cleared as soon as the jump starts, and the same method is also passed
        // to JumpToTarget as its completion callback.
        SolvedFacingSaw();
    }

    protected IEnumerator ReactionFacingHole(Vector2 rootPos, int direction)
    {
        ReactionFacingHole();

        // Both the root and the stored landing point move 0.3 forward on every attempt.
        posJumpTo = rootPos = rootPos + Vector2.right * direction * 0.3f;

        var forwardRoot = rootPos + Vector2.right * forwardDetectDistance * direction;
        // trước mặt không có tường.
        RaycastHit2D result = Physics2D.Raycast(forwardRoot, Vector2.right * direction, 0.4f, wallLayer);

        // The ray intersect with something
        if (result.transform != null)
        {
            // This path clears the hole state set in UpdateAI.
            SolvedFacingHole();
            yield break;
        }

        RaycastHit2D result1 = Physics2D.Raycast(rootPos + new Vector2(0, 10), Vector2.down, 20, groundLayer);
        // No ground below means the point is still over the hole; after one frame the search
        // restarts 0.3 further on. Example: with a gap from x 3 to x 4 and a root at x 2.8, the
        // attempts are 3.1, 3.4 and 3.7, then 4.0 finds ground, giving a target of 5.0.
        if(result1.collider == null)
        {
            yield return 0;
            StartCoroutine(ReactionFacingHole(rootPos, direction));
            yield break;
        }

        Ani.SetJumpAttack();
        Ani.LockAnimation(1.9f);

        posJumpTo = result1.point;
        Vector3 target = posJumpTo + Vector3.right * direction * 1f;// từ xa nhảy sôc
        JumpToTarget(target, direction, SolvedFacingHole, true);
        SolvedFacingHole();
    }

    /// <summary>
    /// Unlike saws and holes, the stair position from DetectionStair2 is used directly as the
    /// target, with no wall or landing checks.
    /// </summary>
    protected void ReactionFacingStair(Vector2 target, int direction)
    {
        // Movement.
        ReactionFacingStair();

        Ani.SetJumpAttack();
        Ani.LockAnimation(1.9f);

        JumpToTarget(target, direction, SolvedFacingStair, true);
        SolvedFacingStair();
    }

    protected override void SolvedOutSightTarget()
    {
        base.SolvedOutSightTarget();
        RemoveAIDectingState(AIDetectState.outSightTarget);
    }

    protected override void SolvedBePlayerAttack()
    {
        base.SolvedBePlayerAttack();
        RemoveAIDectingState(AIDetectState.bePlayerAttacking);
    }

    protected override void SolvedFacingSaw()
    {
        base.SolvedFacingSaw();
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
    #endregion

    #region gameplay
    /// <summary>
    /// resest value, pos, rot
    /// </summary>
    private void ReSetValue()
    {
        useSkillTimes = 0;
        beAttackCount = 0;
        // Jump limits sit 2 units inside the two gates; both values are recomputed on every enable
        // from MapManager's gate positions.
        posLeftLimitedJump = MapManager.Instance.Gate1.transform.position.x + 2;
        posRightLimitedJump = MapManager.Instance.Gate2.transform.position.x - 2;
    }
    #endregion
}
