/*
 * Drives an enemy that alternates a telegraphed melee attack with a roar that knocks the player
 * back. Update picks the action each frame while the enemy is alive, near its target and not
 * delayed, hit or roaring: the roar once at least timeWaitRoar whole seconds have passed since the
 * last hit or roar, otherwise the attack. Each action runs as a coroutine that disables EnemyMove,
 * holds IsDelayAttack, waits out its Spine animation and then restores movement. finisAttack and
 * unfinisRoar keep a second coroutine from starting while one runs. Any Spine event switches on
 * the attack trigger, and TriggerEnter knocks the player down away from the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using EnemyState = Enemy.EnemyState;

public class Enemy7Controller : EnemyController
{
    [Header("UI References")]
    [SerializeField] private GameObject _attackTrigger;
    [SerializeField] private SkeletonAnimation _ani;

    [Header("Animations name")]
    [SerializeField][SpineAnimation] private string _attackAni;
    [SerializeField][SpineAnimation] private string _idleAni;
    [SerializeField][SpineAnimation] private string _movingAni;
    [SerializeField][SpineAnimation] private string _takeHitAni;
    [SerializeField][SpineAnimation]private string roarAni;

    /// <summary>
    /// Lengths of the attack and roar animations, read once in Start and used as the wait times in
    /// RunAttack and SkillRoar.
    /// </summary>
    private float _attackTime;
    private float roarTime;
    private Coroutine _endAttack;
    private Coroutine _takeHitCoroutine;
    [SerializeField] private EnemyMove _move;
    [SerializeField] private MeshRenderer _render;
    [SerializeField] private Indicator indicator;
    /// <summary>
    /// Time of the last hit or roar start, which CheckTimeRoar measures the cooldown from; starting
    /// at zero, the first roar is possible once Time.time reaches timeWaitRoar.
    /// </summary>
    private float timeTakeHit;
    public int timeWaitRoar = 8;
    private Coroutine Attack;
    [SerializeField] private GameObject indicatorRoarLeft;
    [SerializeField] private GameObject indicatorRoarRight;
    [SerializeField] private GameObject noticeRoar;




    
    public override void Start()
    {
        base.Start();
        SetAnimationTime();
        // Overwrites any serialized renderer with the one on the skeleton object, which
        // RunEnemyActions then tints.
        _render = _ani.GetComponent<MeshRenderer>();
        // Every Spine event on this skeleton, whatever its name, lands in StateOnEvent.
        _ani.state.Event += StateOnEvent;
        indicatorRoarLeft.gameObject.SetActive(false);
        indicatorRoarRight.gameObject.SetActive(false);
        noticeRoar.gameObject.SetActive(false);
    }

   

    public override void OnEnable()
    {
        base.OnEnable();
        ReSetAll();

    }

    /// <summary>
    /// Runs on every enable so a reused enemy starts with no attack or roar marked as in progress,
    /// which Update needs before it starts either coroutine.
    /// </summary>
    private void ReSetAll()
    {
        finisAttack = true;
        unfinisRoar = false;
        
        State.IsAttaking = false;
        State.IsDelayAttack = false;
    }

    private void StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event @event)
    {
        _attackTrigger.SetActive(true);

    }

    private bool unfinisRoar;
    private bool finisAttack;

    public override void Update()
    {
        
        // base.Update runs only inside this block, so while the enemy is dead, delayed, hit, away
        // from its target or roaring, the base controller logic is skipped for that frame.
        if (IsLive && !State.IsDelayAttack && !State.IsTakeHit && State.IsNearTarget && !unfinisRoar)
        {
            // Both coroutines set their guard flag before their first yield, so the next frame
            // cannot start a second copy.
            if (CheckTimeRoar() && !unfinisRoar && finisAttack && gameObject.activeInHierarchy)
            {
                StartCoroutine(SkillRoar());
            }
            else if (finisAttack) StartCoroutine(RunAttack());
            
            
            base.Update();

        }
    }
    
    private void SetAnimationTime()
    {
        _attackTime = GameHelper.GetAnimationLeng(_ani, _attackAni);
        roarTime = GameHelper.GetAnimationLeng(_ani, roarAni);
    }

    public override IEnumerator RunEnemyActions()
    {
        // Resets the _Black tint and holds the enemy idle, with attacks delayed, through the wait
        // and base RunEnemyActions; movement comes back only after that returns.
        _render.material.SetColor("_Black",Color.black);
        _move.enabled = false;
        State.IsDelayAttack = true;
        _ani.AnimationName = _idleAni;
        yield return GameConfig.WaitForSeconds1;
        
        yield return base.RunEnemyActions();
        _move.enabled = true;
    }

    public IEnumerator RunAttack()
    {
        finisAttack = false;
        // The warning indicator plays to completion before the attack starts; side 0 is used when
        // facing left and 1 otherwise.
        yield return StartCoroutine(indicator.IEShow(_move.IsFacingLeft ? 0 : 1, 0.5f, 0));
        SoundController.PlaySoundEffect(SoundController.Instance.Enemy7Attack.Clip, 1f);
        _move.enabled = false;
        State.IsDelayAttack = true;
        _ani.loop = false;
        _ani.AnimationName = _attackAni;
        // The attack animation is waited out by its measured length, then idle loops for the
        // GameConfig.WaitForSeconds2 cool-down before the flags are released.
        yield return new WaitForSeconds(_attackTime);
        _ani.loop = true;
        _ani.AnimationName = _idleAni;
        
        yield return GameConfig.WaitForSeconds2;
        
        State.IsDelayAttack = false;
        // Clearing IsNearTarget means a new attack needs the target to be detected as near again.
        State.IsNearTarget = false;
        _move.enabled = true;        
        finisAttack = true;
    }

    public override void EnemyDie(Enemy.DieType dieType = Enemy.DieType.OutofBlood)
    {
        base.EnemyDie(dieType);
        _move.enabled = false;
    }

    public override void EnableMove()
    {
        _move.enabled = true;
    }

    public override void TriggerEnter(int triggerIndex, Transform collider2)
    {
        // The player is knocked down away from the enemy: if the enemy stands to the player's
        // right, the knockdown goes left. Both flags are set before base.TriggerEnter runs.
        if (transform.position.x > PlayerController.Instance.transform.position.x)
        {
            PlayerController.KnockdownToLeft = true;
        }
        else PlayerController.KnockdownToLeft = false;

        PlayerController.Knowndown = true;
        
        base.TriggerEnter(triggerIndex, collider2);
    }
    public override void EnemyHitDamAnimation()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyTakeHit);
        // DOKill stops any flash still running on the material so flashes do not stack; the tint
        // then goes black, tweens to white in 0.1 s and yoyos back, a 0.2 s flash in all.
        Ani.Render.material.DOKill();
        Ani.Render.material.SetColor("_Black",Color.black);
        Ani.Render.material.DOColor(Color.white,"_Black", 0.1f).SetLoops(2, LoopType.Yoyo);
        // Each hit restarts the roar cooldown.
        timeTakeHit = Time.time;
    }
    
    /// <summary>
    /// An empty override, so the base knockdown handling does not run for this enemy.
    /// </summary>
    public override void EnemyKnockdown(float point)
    {
    }

    private bool CheckTimeRoar()
    {
        // The elapsed time is truncated before the comparison: 7.9 s after the last hit, (int)7.9
        // is 7, below the default 8, so no roar; at 8.0 s it returns true.
        if((int)(Time.time - timeTakeHit) < timeWaitRoar)
            return false;
        return true;
    }
    IEnumerator SkillRoar()
    {
        unfinisRoar = true;
        // The cooldown restarts when the roar begins, so the next roar is counted from its start,
        // not its end.
        _move.CanMove = false;
        _move.enabled = false;
        timeTakeHit = Time.time;
        State.IsDelayAttack = true;
        _ani.loop = false;
        _ani.AnimationName = roarAni;
        yield return StartCoroutine(indicator.IEShow(_move.IsFacingLeft ? 0 : 1, 0.5f, 0));
        // The indicator runs first, then a third of the roar animation passes before the knockback
        // check; with a 3 s roar that is 1 s after the indicator ends.
        yield return new WaitForSeconds(roarTime/3);
        // Only a player within 1.5 times distanceSatna horizontally and not already knocked down
        // is pushed, with direction 1 when right of the enemy and -1 otherwise; the extra full
        // roar-length wait applies only after a push.
        if (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) < distanceSatna*1.5f && !player.State.IsKnowndown)
        {
             int flip = player.transform.position.x > Trans.position.x ? 1 : -1;
          
             player.KnockBack(400, flip, true);

            yield return new WaitForSeconds(roarTime);
           
         
        }
        State.IsDelayAttack = false;
        _move.enabled = true;
        _move.CanMove = true;
        unfinisRoar = false;

    }


    /// <summary>
    /// Shows the given object and tweens it 20 units left or right of the enemy over 0.3 s, then
    /// hides it. The parameter named indicator hides the Indicator field inside this method.
    /// </summary>
    IEnumerator ActiveEffectRoar(GameObject indicator ,bool indicatorLeft)
    {
        var trans = indicator.GetComponent<Transform>();
        var effect = indicator.GetComponent<SpriteRenderer>();
        indicator.gameObject.SetActive(true);
        if (indicatorLeft)
        {
            trans.DOMoveX(gameObject.transform.position.x - 20f, 0.3f);
        }
        else
        {
            trans.DOMoveX(gameObject.transform.position.x + 20f, 0.3f);
        }
       
        yield return new WaitForSeconds(0.3f);
        indicator.gameObject.SetActive(false);
        trans.DORestart();
    }

    IEnumerator ActiveNoticeRoar()
    {
        var color = noticeRoar.GetComponent<SpriteRenderer>();
        noticeRoar.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // Holds the notice fully visible for 0.5 s, fades it out over 0.5 s and hides it, then
        // fades it back to opaque while hidden so the next showing starts visible.
        color.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        noticeRoar.gameObject.SetActive(false);
        color.DOFade(1, 0.5f);

    }



}
