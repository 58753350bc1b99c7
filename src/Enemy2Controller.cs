/*
 * Drives a shield-bearing melee enemy. Update starts an attack whenever the enemy is near its
 * target, and CallReAttack later re-enables movement and clears the delay flag that gates the next
 * attack. HitDam takes non-ultimate damage only from behind, so frontal hits just flash the parry
 * indicator. Each UpdateAI pass reacts to saws, holes and stairs through per-hazard detect states
 * that the Solved overrides clear, grants Immortal to nearby enemies of other types, revokes it
 * from distant ones, and may leap toward a distant player. E4 shield events are subscribed in
 * OnEnable and unsubscribed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sydelio.Common;
using UnityEngine;

public class Enemy2Controller : EnemyController
{
    /// <summary>
    /// Static, so every Enemy2Controller shares one value; in this file ResetKnockBack is the only
    /// code that writes it.
    /// </summary>
    public static float knockingBackPlayer = 0f;   // set = 0 là được
    public GameObject TriggerAttack1;
    public float minKnockBack;
    public float maxKnockBack;
    /// <summary>
    /// Handle of the running CallReAttack routine, kept so StopAttack can stop it.
    /// </summary>
    private Coroutine _callReAttackCorou;

    [SerializeField] private float jumpOutObstaclePercent;
    [SerializeField] private bool allowJumpFollowPlayer;
    /// <summary>
    /// Allows one target jump. UpdateAI clears it when a jump starts, and only OnEnable sets it
    /// back to true.
    /// </summary>
    [SerializeField] private bool canJump = true;
    [SerializeField] private float jumpPower = 50;
    public Transform sheildTrans;
    /// <summary>
    /// Parry indicator. Start hides it, and ActiveEffectParry flashes it after any hit that passes
    /// HitDam's live and immortal check.
    /// </summary>
    [SerializeField] private GameObject indicatorBlockHit;
    /// <summary>
    /// Last landing point chosen by the saw or hole reactions.
    /// </summary>
    private Vector3 posJumpTo;
    /// <summary>
    /// Tween started by JumpToTargetFix; its own completion callback kills it.
    /// </summary>
    private Tween doJump;

    /// <summary>
    /// Resets movement, vulnerability and jump permission on every enable, and subscribes the E4
    /// handlers that OnDisable removes.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        Move.CanMove = true;
        ImmortalAndNoStillEffect = false;
        canJump = true;
        EventDispatcher.AddListener(EventKey.E4FrireShield, ComboWithE4);
        EventDispatcher.AddListener(EventKey.E4StopFireShield, CompleteComboWithE4);
    }

    public override void Start()
    {
        base.Start();
        // Cached so CallReAttack keeps movement off for one full Attack_01 playback.
        AttackDuration = GameHelper.GetAnimationLeng(Ani.Ani, "Attack_01");
        indicatorBlockHit.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventDispatcher.RemoveListener(EventKey.E4FrireShield, ComboWithE4);
        EventDispatcher.RemoveListener(EventKey.E4StopFireShield, CompleteComboWithE4);

        // Clears Immortal on every enemy in the current mode's list, including enemies that
        // another Enemy2 still covers.
        var enemies = ScanAllEnemyRemoveSkill();
        if (enemies != null)
        {
            RemoveAllEffectE2(enemies);
        }
    }

    /// <summary>
    /// Holds the enemy idle and unmoving for GameConfig.WaitForSeconds1 before the base routine,
    /// and restores movement only after that routine ends.
    /// </summary>
    public override IEnumerator RunEnemyActions()
    {
        Move.enabled = false;
        Ani.SetIdleState();
        yield return GameConfig.WaitForSeconds1;
        yield return base.RunEnemyActions();
        Move.enabled = true;
    }

    // Update is called once per frame
    public override void Update()
    {
        // Attack runs before base.Update. IsDelayAttack stays true from a started attack until
        // CallReAttack finishes, so a started attack is not restarted in the meantime.
        if (IsLive && State.IsNearTarget && !State.IsDelayAttack)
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
        // While the enemy is attacking or being hit, nothing changes, and Update tries again on
        // the next frame.
        if (!State.IsAttaking && !State.IsTakeHit)
        {
            Move.enabled = false;
            State.IsDelayAttack = true;
            Ani.SetAttack1State();
            _callReAttackCorou = StartCoroutine(CallReAttack());
            // Outside Defence mode the enemy lunges with a one-off force of 200 toward its facing
            // side and 50 upward.
            if (GameController.PlayMode != PlayMode.Defence)
            {
                if (Move.IsFacingLeft)
                {
                    Rigid.AddForce(new Vector2(-200, 50));
                }
                else
                {
                    Rigid.AddForce(new Vector2(200, 50));
                }
            }

            SoundController.PlaySoundEffect(SoundController.Instance.Enemy2Attack);
        }
    }


    public override void EnemyDie(DieType dieType = DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        Move.enabled = false;
        // Only enemies currently within 2 units lose Immortal here.
        var enemies = ScanEnemyStillSkill();
        if (enemies != null)
        {
            RemoveEffectSkillE2(enemies);
        }
    }

    /// <summary>
    /// Stopping the routine also skips its later steps, so movement is not re-enabled and
    /// IsDelayAttack is not cleared by it.
    /// </summary>
    public override void StopAttack()
    {
        State.IsAttaking = false;
        if (_callReAttackCorou != null)
        {
            StopCoroutine(_callReAttackCorou);
        }
    }

    /// <summary>
    /// First restores movement after the attack clip, then keeps the attack gate closed for
    /// GameConfig.WaitForSeconds1 longer.
    /// </summary>
    public IEnumerator CallReAttack()
    {
        yield return new WaitForSeconds(AttackDuration);
        Move.enabled = true;
        yield return GameConfig.WaitForSeconds1;
        State.IsDelayAttack = false;
    }

    public override void EnableMove()
    {
        Move.enabled = true;
    }

    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        // The target is reset to the player before any guard, so it changes even on ignored hits.
        TargetTrans = PlayerController.Instance.transform;
        if (!IsLive || ImmortalAndNoStillEffect) return;
        if(!isUltimate)
        {
            // A non-ultimate hit lands only from behind. Example: facing left at x=5, a player at
            // x=7 deals damage, while a player at x=3 is blocked.
            if ((Move.IsFacingLeft && (GameController.PlayerTrans.position.x >= transform.position.x))
            || (!Move.IsFacingLeft && (GameController.PlayerTrans.position.x <= transform.position.x)))
            {
                base.HitDam(dam, backDam, isUltimate);
                // The popup shows the truncated damage: 12.7 shows as -12.
                ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);
                var effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EnemyTakeHit);
                effect.transform.position = transform.position;
                // This passes backDam true as an ultimate hit, so the nested HitDam deals no
                // further damage.
                if (!backDam) ReactionBePlayerAttack(dam);
            }
        }
        else
        {
            // Ultimate hits ignore facing and are not followed by ReactionBePlayerAttack.
            if(!backDam)
            {
                base.HitDam(dam, backDam, isUltimate);
                ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, -(int)dam);
                var effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EnemyTakeHit);
                effect.transform.position = transform.position;
            }
        }
        // Coroutines cannot start on an inactive object. Otherwise the parry flash plays after
        // blocked and landed hits alike.
        if (!gameObject.activeInHierarchy) return;
        StartCoroutine(ActiveEffectParry());
    }

    /// <summary>
    /// Tag P deals Damage1 to the player; tag T deals it to the current defence tower.
    /// </summary>
    public override void TriggerEnter(int triggerIndex, Transform target)
    {
        if (target.tag.Equals("P"))
        {
            player.TakeDamFromEnemy(this, Damage1, true);

            // Because the flag is static, the first contact by any Enemy2 closes it for all of
            // them until ResetKnockBack runs.
            if (!allowKnockBackPlayer) return;
            allowKnockBackPlayer = false;
        }
        else if (target.tag.Equals("T"))
        {
            DefenseModeController.Instance.CurTower.TakeDam(Damage1);
        }


    }

    public static bool allowKnockBackPlayer = true;

    /// <summary>
    /// ResetKnockBack is queued by name through Invoke, so renaming that method breaks the reset.
    /// </summary>
    private void KnockBackPlayer(int direction, float defaultVelo, float timeReset)
    {
        player.KnockBack(200, direction);
        Invoke("ResetKnockBack", timeReset);
        allowKnockBackPlayer = false;
    }


    private void ResetKnockBack()
    {
        knockingBackPlayer = 0;
        allowKnockBackPlayer = true;
    }

    protected override void UpdateAI()
    {
        if (!activeAI) return;

        // A grounded enemy with movement enabled is treated as no longer jump-attacking, which
        // lets hazard detection resume.
        if (Move != null && Move.enabled && Move.IsGround)
        {
            jumAttacking = false;
        }
        if (!jumAttacking)
        {
            #region Detect saw

            // Each hazard's detect state stays set until its Solved override removes it, so only
            // one reaction of each kind runs at a time.
            if (!ContainAIDetecting(AIDetectState.facingSaw))
            {
                var faceSawData = DetectionSaw2();
                if (faceSawData != null)
                {
                    AddAIDectingState(AIDetectState.facingSaw);
                    StartCoroutine(ReactionFacingSaw(faceSawData.Item1, faceSawData.Item2));
                }
            }

            #endregion

            #region Detection hole

            if (!ContainAIDetecting(AIDetectState.facingHole))
            {
                var facingHoleData = DetectionHole2();
                if (facingHoleData != null)
                {
                    AddAIDectingState(AIDetectState.facingHole);
                    StartCoroutine(ReactionFacingHole(facingHoleData.Item1, facingHoleData.Item2));
                }
            }

            #endregion

            #region Detect Skill on E4

            // The scan runs every AI pass, so Immortal follows enemies as they move in and out of
            // the 2-unit range.
            var enemys = ScanEnemyStillSkill();
            if (enemys != null)
            {
                AddEffectSkillE2(enemys);
            }

            // Enemies farther than 2 units, and not near another Enemy2, lose immortality. This
            // includes enemies made immortal by other sources.
            var enemy = ScanEnemyRemoveSkill();
            if (enemy != null)
            {
                RemoveEffectSkillE2(enemy);
            }

            #endregion

            #region Detect Stair

            // Stairs are handled only when no saw, hole, drop or stair reaction is active.
            if (!ContainAIDetecting(AIDetectState.facingHole)
                && !ContainAIDetecting(AIDetectState.facingSaw)
                && !ContainAIDetecting(AIDetectState.dropHole)
                && !ContainAIDetecting(AIDetectState.dropSaw)
                && !ContainAIDetecting(AIDetectState.facingStair))
            {
                var stairData = DetectionStair2();
                if (stairData != null)
                {
                    AddAIDectingState(AIDetectState.facingStair);
                    ReactionFacingStair(stairData.Item1, stairData.Item2);
                }
            }
            

            #endregion
        }

        // The jump check runs even during a jump attack; canJump keeps it to a single jump.
        var jumpData = TargetJump();
        if (canJump && jumpData.Item1)
        {
            Move.CanMove = false;
            canJump = false;
            Ani.UnlockAnimation();
            Ani.SetAnimation("JumpFront", false);
            // LockAnimation returns the clip length, which delays restoring CanMove until
            // JumpFront ends.
            var length = Ani.LockAnimation("JumpFront");
            JumpToTargetFix(jumpData.Item2, jumpData.Item3, null, false);
            DOVirtual.DelayedCall(length, () =>
            {
                Move.CanMove = true;
            });
        }
    }

    protected void ReactionFacingStair(Vector2 target, int direction)
    {
        base.ReactionFacingStair();
        // Aims half a unit past the detected stair in the travel direction.
        JumpToTarget(target + Vector2.right * direction * 0.5f, direction, SolvedFacingStair, true);
    }

    protected override void SolvedBePlayerAttack()
    {
        base.SolvedBePlayerAttack();
        RemoveAIDectingState(AIDetectState.bePlayerAttacking);
    }

    /// <summary>
    /// Calls HitDam again as an ultimate hit with backDam set, which triggers a second parry flash,
    /// then marks the attack reaction solved at once.
    /// </summary>
    protected void ReactionBePlayerAttack(float damage)
    {
        base.ReactionBePlayerAttack();
        HitDam(damage, true, true);
        SolvedBePlayerAttack();
    }

    protected IEnumerator ReactionFacingSaw(Vector2 rootPos, int direction)
    {
        ReactionFacingSaw();
        // Each retry advances the probe 0.1 units, because the restarted routine receives the
        // already shifted rootPos.
        rootPos += Vector2.right * direction * 0.1f;
        // A wall within 0.4 units beyond forwardDetectDistance ends the reaction without jumping.
        var saw = Physics2D.Raycast(rootPos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, 0.4f, wallLayer);
        if (saw.transform != null)
        {
            SolvedFacingSaw();
            yield break;
        }
        // A zero-distance box cast tests only overlap with a saw at rootPos, over a 0.3 by 10
        // area.
        var ground = Physics2D.BoxCast(rootPos, new Vector2(0.3f, 10), 0, Vector2.right * direction, 0, sawLayer);
        // calc jump pos

        if (ground.transform == null)
        {
            yield return null;
            // With no saw yet, it waits one frame and probes again a step further.
            StartCoroutine(ReactionFacingSaw(rootPos, direction));
            yield break;
        }
        // Lands 0.6 units past the probe, on ground found by a 20-unit downward ray from 10 above,
        // or at the probe point if no ground is hit.
        var temPos = rootPos + Vector2.right * direction * 0.6f;
        var posGround = Physics2D.Raycast(temPos + Vector2.up * 10, Vector2.down, 20, groundLayer);
        JumpToTarget(posJumpTo = posGround.transform != null ? posGround.point : temPos, direction, SolvedFacingSaw);
    }

    protected IEnumerator ReactionFacingHole(Vector2 rootPos, int direction)
    {
        ReactionFacingHole();
        // Each retry moves the probe 0.3 units further across the hole.
        rootPos += Vector2.right * direction * 0.3f;
        var saw = Physics2D.Raycast(rootPos + Vector2.right * forwardDetectDistance * direction, Vector2.right * direction, 0.4f, wallLayer);
        if (saw.transform != null)
        {
            // This clears the hole state when a wall ends the reaction.
            SolvedFacingHole();
            yield break;
        }

        var ground = Physics2D.Raycast(rootPos + new Vector2(0, 10), Vector2.down, 20, groundLayer);
        if (ground.collider == null)
        {
            yield return null;
            StartCoroutine(ReactionFacingHole(rootPos, direction));
            yield break;
        }
        else
        {
            // Example: direction 1 with ground first found at x=4.9 gives a landing point at
            // x=5.4.
            JumpToTarget(posJumpTo = ground.point + new Vector2(0.5f, 0) * direction, direction, SolvedFacingHole);
        }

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

    protected override void SolvedOther()
    {
        base.SolvedOther();
        RemoveAIDectingState(AIDetectState.other);
    }

    #region Skill E4
    /// <summary>
    /// While the E4 shield is active, the enemy stands idle and immobile with
    /// ImmortalAndNoStillEffect set, which makes HitDam return at once.
    /// </summary>
    private void ComboWithE4()
    {
        Ani.SetIdleState();
        Ani.LockAnimation(2);
        Move.CanMove = false;
        ImmortalAndNoStillEffect = true;
    }

    private void CompleteComboWithE4()
    {
        Move.CanMove = true;
        ImmortalAndNoStillEffect = false;
    }

    /// <summary>
    /// Selects enemies within 2 units horizontally, excluding Enemy4 and this enemy's own type.
    /// </summary>
    private List<Enemy> ScanEnemyStillSkill()
    {
        var pos = Trans.position;

        if (SceneInforObj.CurScene == null && AdventureModeController.Instance == null && DefenseModeController.Instance == null)
        {
            return null;
        }

        // FindAll returns an empty list, not null, when nothing matches.
        var enemies = GetEnemies().FindAll(e => e.EType != EnemyType.Enemy4 &&
                                                            (e.EType != EType &&
                                                             Mathf.Abs(pos.x - e.Trans.position.x) <= 2));
        if (enemies != null)
        {
            return enemies;
        }

        return null;
    }

    /// <summary>
    /// Selects enemies more than 2 units away that no live Enemy2 is near. This enemy can never be
    /// such a keeper, since each selected enemy is over 2 units from it. Example: with this enemy
    /// at x=0, an enemy at x=3 keeps Immortal if another Enemy2 stands at x=4.
    /// </summary>
    private List<Enemy> ScanEnemyRemoveSkill()
    {
        var pos = Trans.position;

        if (SceneInforObj.CurScene == null && AdventureModeController.Instance == null && DefenseModeController.Instance == null)
        {
            return null;
        }

        // An enemy that another live Enemy2 stands within 2 units of keeps the immortality it grants.
        var enemies = GetEnemies().FindAll(e => Mathf.Abs(e.Trans.position.x - pos.x) > 2
                                                && !GetEnemies().Exists(o => o.EType == EType && o.IsLive && Mathf.Abs(o.Trans.position.x - e.Trans.position.x) <= 2));
        if (enemies != null)
        {
            return enemies;
        }

        return null;
    }

    /// <summary>
    /// Returns the whole list for the current mode, or null when no mode controller or scene
    /// exists.
    /// </summary>
    private List<Enemy> ScanAllEnemyRemoveSkill()
    {
        var pos = Trans.position;

        if (SceneInforObj.CurScene == null && AdventureModeController.Instance == null && DefenseModeController.Instance == null)
        {
            return null;
        }

        var enemies = GetEnemies();
        if (enemies != null)
        {
            return enemies;
        }

        return null;
    }

    /// <summary>
    /// Immortal is one boolean per enemy, so a later removal by any Enemy2 clears it no matter who
    /// set it.
    /// </summary>
    private void AddEffectSkillE2(List<Enemy> enemy)
    {
        foreach (var e in enemy)
        {
            e.Immortal = true;
        }
    }

    private void RemoveEffectSkillE2(List<Enemy> enemy)
    {
        foreach (var e in enemy)
        {
            e.Immortal = false;
        }
    }

    private void RemoveAllEffectE2(List<Enemy> enemy)
    {
        foreach (var e in enemy)
        {
            e.Immortal = false;
        }
    }

    /// <summary>
    /// Picks the enemy list by play mode and returns null for any other mode.
    /// </summary>
    private List<Enemy> GetEnemies()
    {
        if (GameController.PlayMode == PlayMode.Story) return SceneInforObj.CurScene.Enemies;
        if (GameController.PlayMode == PlayMode.Adventure) return AdventureModeController.Instance.Enemies;
        if (GameController.PlayMode == PlayMode.Defence) return DefenseModeController.Instance.EnemiesInWave;
        return null;
    }
    #endregion


    #region Jump attack

    /// <summary>
    /// Returns whether to jump, the landing point and the direction. A jump needs the player at
    /// least distanceSatna*2 away horizontally and on the side the enemy faces. Example: with
    /// distanceSatna=2, pos.x=0 facing left and the player at x=-6, the gap is 6, so the enemy
    /// jumps to x=-2.4 at the same height.
    /// </summary>
    private Tuple<bool, Vector2, int> TargetJump()
    {
        if (!canJump) return new Tuple<bool, Vector2, int>(false, Vector2.zero, 0);
        var pos = (Vector2)Trans.position;
        var enemyPos = (Vector2)playerTrans.position;
        int direction = enemyPos.x < pos.x ? -1 : 1;
        // Facing is read from the EnemyMove2 component.
        bool isFacingLeft = GetComponent<EnemyMove2>().IsFacingLeft;
        if (Math.Abs(enemyPos.x - pos.x) < distanceSatna * 2)
        {
            return new Tuple<bool, Vector2, int>(false, Vector2.zero, 0);
        }

        if (direction == -1 && isFacingLeft)
        {
            pos.x -= distanceSatna * 1.2f;
            return new Tuple<bool, Vector2, int>(true, new Vector2(pos.x, pos.y), direction);
        }
        else if (direction == 1 && !isFacingLeft)
        {
            pos.x += distanceSatna * 1.2f;
            return new Tuple<bool, Vector2, int>(true, new Vector2(pos.x, pos.y), direction);
        }

        return new Tuple<bool, Vector2, int>(false, Vector2.zero, 0);
    }
    #endregion

    #region Effect Fx
    /// <summary>
    /// Shows the indicator for 0.3 s, fades it out over 0.3 s, hides it, then fades alpha back to 1
    /// so a later flash starts visible.
    /// </summary>
    private IEnumerator ActiveEffectParry()
    {
        var color = indicatorBlockHit.GetComponent<SpriteRenderer>();
        indicatorBlockHit.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        color.DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.3f);
        indicatorBlockHit.gameObject.SetActive(false);
        color.DOFade(1, 0.3f);
    }
    #endregion
    protected virtual void JumpToTargetFix(Vector3 target, int direction, Action onFinish, bool reduceHeight = true)
    {
        // The jump height is sqrt(distance)/3.236: a 4-unit jump rises about 0.62. With
        // SetSpeedBased, the 1f is read as a speed rather than a duration.
        doJump = Trans.DOJump(target, Mathf.Sqrt(Vector2.Distance(Trans.position, target)) / 3.236f, 1, 1f).SetSpeedBased().OnComplete(() =>
        {
            onFinish?.Invoke();
            doJump.Kill();
        });
    }
}
