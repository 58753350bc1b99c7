/*
 * A ground enemy that fires a bullet at the player in a repeating cycle, walks toward the player
 * between shots and sometimes jumps away when hit. Update calls Attack every frame that the enemy
 * is alive and not hit, attacking or cooling down. Attack starts CallReAttack, which runs a
 * timeline: attack for AimTime, then idle with IsDelayAttack set. SpawnBullet sets finisFire, and
 * the movement coroutines wait on that flag before they run. The AI state flags link the jump-back
 * to the next shot: SolvedBePlayerAttack switches SpawnBullet to its alternate bullet, and that
 * branch later schedules SolvedOther.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;
using Spine;
using DG.Tweening;
using Rigidbody = UnityEngine.Rigidbody2D;
using Sydelio.Common;

public class Enemy3Controller : EnemyController
{
    public Transform HeadGun;
    public Transform Center;
    public float AimTime = 1f;
    public float bonusSpeed = 2f;
    public Vector3 Angle;
    [SerializeField]
    private float timeResetReactOutSight = .5f;
    [SerializeField] private float jumpPower = 2f;
    [SerializeField] private float initialAngle = 30f;
    TransformConstraint _myConstraint;
    private Vector2 direct;
    Coroutine _callReAttackCorou;
    Vector2 _direct;
    float posLeftLimited;
    float posRightLimited;

    bool finisFire;
    IEnumerator CondenseWall;
    Vector3 posJumpTo, targetJump;
    private Tween doJump;

    public override void Start()
    {
        base.Start();
        AttackDuration = GameHelper.GetAnimationLeng(Ani.Ani, "Attack_01");
        _myConstraint = Ani.Ani.skeleton.FindTransformConstraint("adsd");
        // Only the side facing the origin is opened at start. For example, an enemy that starts at
        // x = 5 may move left but not right.
        Move.CanMoveLeft = Trans.position.x > 0;
        Move.CanMoveRight = Trans.position.x < 0;
    }

    public override void OnEnable(){
        // The jump-back limits sit inside the gates, 0.7 units in from Gate1 and 0.5 units in from
        // Gate2, so ReactionBePlayerAttack never sends the enemy onto a gate.
        posLeftLimited = MapManager.Instance.Gate1.transform.position.x + 0.7f;
        posRightLimited = MapManager.Instance.Gate2.transform.position.x - 0.5f;
        base.OnEnable();
        GetComponent<EnemyMove>().enabled = true;
        State.IsTakeHit = false;
        State.IsKnockdowning = false;
    }

    public override IEnumerator RunEnemyActions(){
        // Waits on the shared GameConfig.WaitForSeconds1 yield before the base action routine
        // runs, so a newly enabled enemy holds still briefly.
        yield return GameConfig.WaitForSeconds1;
        yield return base.RunEnemyActions();
    }

    public override void Update(){
        // This restarts the attack cycle as soon as CallReAttack clears IsDelayAttack. Attack
        // checks the flags again, so calling it here cannot start a second attack while one is
        // running.
        if (IsLive && !State.IsTakeHit && !State.IsAttaking && !State.IsDelayAttack){
            Attack();
        }
        base.Update();
    }

    public override void UpdateFacing(){
        Move.UpdateFacing();
    }

    public void Attack(){
        if (!State.IsAttaking && !State.IsDelayAttack){
            UpdateFacing();
            State.IsAttaking = true;
            finisFire = false;
            Move.enabled = false;
            Ani.SetAttack1State();
            // The handle is kept so that StopAttack can cancel this coroutine.
            _callReAttackCorou = StartCoroutine(CallReAttack());
            SoundController.PlaySoundEffect(SoundController.Instance.Enemy3Attack);
        }
    }

    public override void StopAttack(){
        State.IsAttaking = false;
        // Clearing IsAttaking and stopping the timeline lets Update start a fresh attack on the
        // next frame, unless IsDelayAttack is already set.
        if(_callReAttackCorou != null)
            StopCoroutine(_callReAttackCorou);
    }

    /// <summary>
    /// In the "other" reaction state, which SolvedBePlayerAttack sets, this waits 0.2 s and fires
    /// the alternate bullet at a random speed. It also schedules SolvedOther one second later,
    /// which leaves that state. Otherwise the standard bullet fires at once with its own speed.
    /// </summary>
    public IEnumerator SpawnBullet(){
        EnemyBullet bullet = null;
        if(aiReactingState == AIReactionState.other){
            yield return new WaitForSeconds(0.2f);
            bullet = EnemyManager.Instance.SpawnMiniBoss3Bullet2().GetComponent<EnemyBullet>();
            bullet.SetOwner(this);
            DOVirtual.DelayedCall(1, SolvedOther);
            // The int overload of Random.Range excludes its upper bound, so the speed is 7, 8 or
            // 9.
            bullet.Speed = Random.Range(7, 10);
        }
        else
        {
            bullet = EnemyManager.Instance.SpawnBullet3().GetComponent<EnemyBullet>();
            bullet.SetOwner(this);
        }
        bullet.damage = Damage1;
        bullet.transform.position = HeadGun.position;
        // Aim is taken from the body position, not HeadGun. For example, with the enemy at (0,4)
        // and the player at (3,0), the direction is (3,-4), which normalizes to (0.6,-0.8) and is
        // then scaled by Speed.
        Vector2 direct = player.transform.position - transform.position;
        bullet.Velocity = direct.normalized * bullet.Speed;
        // FolowPlayer, UpdateAI and ReactionOutSightTarget all wait for this flag before any
        // movement.
        finisFire = true;
        yield return new WaitForSeconds(0.2f);
        // Turns movement back on, because Attack disabled it when the shot began.
        Move.enabled = true;
    }

    /// <summary>
    /// Sets the cycle's timing. IsAttaking stays true for AimTime; the enemy then idles with
    /// IsDelayAttack set during the WaitForSeconds2 yield. Clearing IsDelayAttack lets Update fire
    /// again.
    /// </summary>
    public IEnumerator CallReAttack(){
        yield return new WaitForSeconds(AimTime);
        State.IsDelayAttack = true;
        Ani.SetIdleState();
        State.IsAttaking = false;
        Move.UpdateFacing();
        yield return GameConfig.WaitForSeconds2;
        State.IsDelayAttack = false;
    }

    public override void EnemyDie(DieType dieType = DieType.OutofBlood){
        Move.enabled = false;
        base.EnemyDie(dieType);
    }

    public override void EnableMove(){
        Move.enabled = true;
    }

    protected override void UpdateAI(){
        if (!activeAI) return;
        // A new FolowPlayer coroutine starts on every call that passes these checks.
        if(!State.IsNearTarget && finisFire && !State.IsAttaking)
        StartCoroutine(FolowPlayer());
    }

    public override void HitDam(float dam, bool backDam, bool isUltimate = false){
        base.HitDam(dam, backDam, isUltimate);
        // The popup shows the damage as a negative whole number. The int cast truncates toward
        // zero, so 12.7 damage shows as -12.
        ItemManager.Instance.SpawnHpUp(transform.position + HpbarPosition, (int)-dam);
        EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.EnemyTakeHit).transform.position = transform.position;
        // The jump-back happens only when the enemy is grounded and GetDecision(50) returns true.
        if(Move.IsGround && GetDecision(50)){
            ReactionBePlayerAttack();
        }
    }

    protected override void ListenEvent()
    {
        
    }


    /// <summary>
    /// After the reset delay, this waits until the shot has finished, the attack has ended and the
    /// enemy is no longer near the target. It then restores full speed and reopens movement on one
    /// side.
    /// </summary>
    protected IEnumerator ReactionOutSightTarget(Vector2 rootPos, int direction)
    {
        yield return new WaitForSeconds(timeResetReactOutSight);
        yield return new WaitUntil(() => finisFire);
        yield return new WaitUntil(() => !State.IsAttaking);
        yield return new WaitUntil(() => !State.IsNearTarget);
        Ani.IsRun = true;
        Ani.SetRunState();
        Move.SpeedRate = 1f;
        Move.SetMoveSpeed();
        Move.CanMove = true;
        // A direction of -1 opens the left side; any other value opens the right side.
        if(direction == -1)Move.CanMoveLeft = true;
        else Move.CanMoveRight = true;
        Ani.SetIdleState();
    }

    IEnumerator FolowPlayer(){
        yield return new WaitUntil(() => finisFire);
        yield return new WaitUntil(() => !State.IsAttaking);
        yield return new WaitUntil(() => !State.IsNearTarget);
        // CheckMove decides whether the current facing allows movement. Running at speed 3 is
        // applied only when it does.
        CheckMove();
        if(Move.CanMove){
            Ani.SetRunState();
            Move.MoveSpeed = 3;
        }
        else Ani.SetIdleState();
    }

    /// <summary>
    /// Movement is allowed only toward a side that is open. Facing a blocked side stops the enemy
    /// but leaves Move's enabled state unchanged.
    /// </summary>
    void CheckMove(){
        if((Move.IsFacingLeft && Move.CanMoveLeft) || (!Move.IsFacingLeft && Move.CanMoveRight)){
            Move.enabled = true;
            Move.CanMove = true;
        }
        else Move.CanMove = false;
    }

    protected override void ReactionBePlayerAttack()
    {
        base.ReactionBePlayerAttack();
        // The enemy jumps away from the player: +1 (right) when the player is to its left.
        int direction = player.transform.position.x < Trans.position.x ? 1 : -1;
        Vector3 target = transform.position + Vector3.right * direction * distanceSatna * 1.5f;
        float  distance = 0;
        // For example, with distanceSatna = 2 the wanted jump is 3. From x = 4 with
        // posRightLimited = 5.5, the room is 1.5, so the target is clamped to x = 5.5. With room
        // below 0.5, no jump happens.
        if(direction == 1) distance = Mathf.Abs(transform.position.x - posRightLimited);
        else distance = Mathf.Abs(transform.position.x - posLeftLimited);
        if(distance < .5f) return;
        if (distance<distanceSatna * 1.5f)
        {
            target = transform.position + Vector3.right * direction * distance;
        }
        // After a 0.2 s delay, the jump raises gravity to 5 for the arc and locks the animation
        // for 0.8 s. It passes SolvedBePlayerAttack as the landing callback, and then calls both
        // solved handlers directly.
        DOVirtual.DelayedCall(.2f, () =>
        {
            Ani.SetJumpBack();
            Ani.LockAnimation(.8f);
            Rigid.gravityScale = 5;
            JumpToTarget(target, direction, SolvedBePlayerAttack);
            SolvedBePlayerAttack();
            SolvedOutSightTarget();
        });
    }

    protected override void SolvedFacingHole()
    {
        RemoveAIDectingState(AIDetectState.facingHole);
        base.SolvedFacingHole();
    }

    protected override void SolvedFacingSaw()
    {
        base.SolvedFacingSaw();
        RemoveAIDectingState(AIDetectState.facingSaw);
    }

    protected override void SolvedCondenseWall()
    {
        base.SolvedCondenseWall();
        RemoveAIDectingState(AIDetectState.condensedWall);
    }

    protected override void SolvedBePlayerAttack()
    {
        base.SolvedBePlayerAttack();
        // Sets gravity back to 3 after the jump raised it to 5. Adding the "other" reaction state
        // makes the next SpawnBullet fire the alternate bullet.
        Rigid.gravityScale = 3;
        RemoveAIDectingState(AIDetectState.bePlayerAttacking);
        AddAIDectingState(AIDetectState.other);
        AddAIReactionState(AIReactionState.other);
        Ani.SetIdleState();
    }

    protected override void SolvedOutSightTarget()
    {
        base.SolvedOutSightTarget();
        RemoveAIDectingState(AIDetectState.outSightTarget);
        // Zeroes the speed rate and calls Move.Start() again, which puts the mover back to its
        // starting setup before idling.
        Move.SpeedRate = 0;
        Move.Start();
        Ani.IsRun = false;
        Ani.SetIdleState();
    }

    protected override void SolvedOther()
    {
        RemoveAIDectingState(AIDetectState.other);
        base.SolvedOther();
    }

    protected override void SolvedFacingStair()
    {
        base.SolvedFacingStair();
        RemoveAIDectingState(AIDetectState.facingStair);
    }

    /// <summary>
    /// Blocks movement for timeResetReactOutSight seconds, then clears IsNearTarget so the follow
    /// coroutines can go ahead.
    /// </summary>
    IEnumerator ReSetState(){
        Move.CanMove = false;
        yield return new WaitForSeconds(timeResetReactOutSight);
        State.IsNearTarget = false;
    }

    void StopWaitingBeAttack()
    {
        // Stops the stored CondenseWall routine, then clears its detect state through
        // SolvedCondenseWall.
        StopCoroutine(CondenseWall);
        SolvedCondenseWall();
    }
}
