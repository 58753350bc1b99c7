/*
 * Controls a melee enemy. Update keeps movement off until AttackRate seconds have passed since the
 * last attack, then lets Move chase. It starts AttackCorou once the horizontal gap to the player
 * is within RangAttack. AttackCorou shows a directional indicator, plays a skill chosen by
 * remaining health, idles once more and stamps LastTimeAttack to restart the cooldown. Spine
 * animation events shake the camera, and touching a collider tagged "P" knocks the player down
 * away from the enemy.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

public class Enemy14Controller : EnemyController
{
    public SkeletonAnimation Anim;
    [SerializeField] private Indicator indicator;

    public float AttackRate = 2f;

    public float RangAttack = 0.3f;

    [SerializeField] [SpineAnimation] private string _attack1 = "Skill1";
    [SerializeField] [SpineAnimation] private string _attack2 = "Skill2";
    [SerializeField] [SpineAnimation] private string _idle = "Idle";
    [SerializeField] [SpineAnimation] private string _moving = "Run";
    [SerializeField] [SpineAnimation] private string _run = "Run";
    [SerializeField] [SpineAnimation] private string _takeHit = "TakeHit";

    private float _attack1Duration = 0.967f;

    private float _attack2Duration = 0.967f;

    private Vector3 _defaultScale;
    private Vector3 _invertScale;

    public LayerMask GroundMask;
    public float LastTimeAttack = 0f;

    private Vector3 _startPosition;

    public float AttackMoveSpeed = 3f;
    public float MoveSpeed = 1f;
    private Vector3 _velocity = Vector3.zero;

    public override void Awake()
    {
        base.Awake();
        _defaultScale = Anim.transform.localScale;
        _invertScale = _defaultScale;
        _invertScale.x = -_invertScale.x;
    }

    /// <summary>
    /// Subscribes to every Spine event on the skeleton. Also replaces the 0.967 s defaults with the
    /// real skill lengths, so AttackCorou waits exactly as long as each animation.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Anim.state.Event += StateOnEvent;
        _attack1Duration = GameHelper.GetAnimationLeng(Anim, _attack1);
        _attack2Duration = GameHelper.GetAnimationLeng(Anim, _attack2);
    }


    /// <summary>
    /// Any Spine event on any animation shakes the camera; the event data itself is never read.
    /// </summary>
    private void StateOnEvent(TrackEntry trackEntry, Event @event)
    {
        SingletonBind<CameraController>.Instance.ShakeCameraBig();
    }

    /// <summary>
    /// Movement stays off after enabling until Update sees that the attack cooldown has passed.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        ResetFacing();
        Move.enabled = false;
    }

    /// <summary>
    /// Starts the cooldown when actions begin, so the first attack comes no sooner than AttackRate
    /// seconds later.
    /// </summary>
    public override IEnumerator RunEnemyActions()
    {
        LastTimeAttack = Time.time;
        Move.UpdateFacing();
        Anim.loop = true;
        Anim.AnimationName = _idle;
        return base.RunEnemyActions();
    }

    public override void Update()
    {
        base.Update();
        if (State.IsAttaking)
        {
            return;
        }

        // Once the cooldown passes, Move is switched on even when out of range, so the enemy
        // closes in. With AttackRate 2 and LastTimeAttack 10, it starts moving at 12 and attacks
        // as soon as the horizontal gap is 0.3 or less.
        if (!State.IsAttaking && Time.time - LastTimeAttack >= AttackRate)
        {
            Move.enabled = true;
            if (Mathf.Abs(Trans.position.x - GameController.PlayerTrans.position.x) <= RangAttack)
            {
                State.IsAttaking = true;
                Attack();
            }
           
        }
    }

    public void ResetFacing()
    {
        Anim.transform.localScale = _defaultScale;
        Move.IsFacingLeft = false;
    }

    public void SetFacingLeft()
    {
        Anim.transform.localScale = _invertScale;
        Move.IsFacingLeft = true;
    }

    public void SetFacingRight()
    {
        Anim.transform.localScale = _defaultScale;
        Move.IsFacingLeft = false;
    }

    public void Attack()
    {
        StartCoroutine(AttackCorou());
    }

    /// <summary>
    /// Stops moving to wind up. The indicator gets index 0 when facing left and 1 otherwise, and
    /// its 0.5 s display is awaited before the skill plays.
    /// </summary>
    private IEnumerator AttackCorou()
    {
        Move.UpdateFacing();
        Move.enabled = false;
        State.IsAttaking = true;

        Anim.loop = true;
        Anim.AnimationName = _idle;

        yield return StartCoroutine(indicator.IEShow(Move.IsFacingLeft ? 0 : 1, 0.5f, 0));
        Anim.loop = false;
        // Above half health only Skill1 is used. At or below half, Random.Range(0, 2) returns 0 or
        // 1, giving Skill1 and Skill2 even odds.
        if (CurrentHp / MaxHP > 0.5f)
        {
            Anim.AnimationName = _attack1;
            yield return new WaitForSeconds(_attack1Duration);
        }
        else
        {
            if (Random.Range(0, 2) == 1)
            {
                Anim.AnimationName = _attack1;
                yield return new WaitForSeconds(_attack1Duration);
            }
            else
            {
                Anim.AnimationName = _attack2;
                yield return new WaitForSeconds(_attack2Duration);
            }
        }

        Anim.loop = true;
        Anim.AnimationName = _idle;
        // IsAttaking is cleared and the cooldown restarted only after this idle wait, so Update
        // cannot start another attack during it.
        yield return GameConfig.WaitForSeconds1;
        State.IsAttaking = false;
        LastTimeAttack = Time.time;
    }

    private IEnumerator EndAttackCorou()
    {
        yield return GameConfig.WaitForSeconds2;
        Anim.loop = true;
        Anim.AnimationName = _idle;
        Trans.DOMove(_startPosition, 0.5f, false).OnComplete(() =>
        {
            Anim.loop = true;
            Anim.AnimationName = _moving;
            LastTimeAttack = Time.time;
            State.IsAttaking = false;
        }).SetDelay(1f);
    }

    public override void EnemyHitDamAnimation()
    {
        PlayBlinkAnim();
    }

    /// <summary>
    /// The empty body makes knockdowns from the base class have no effect on this enemy.
    /// </summary>
    public override void EnemyKnockdown(float point)
    {
    }

    /// <summary>
    /// On contact with a "P"-tagged collider, the player falls left when the enemy is to the
    /// player's right, and right otherwise, then the knockdown flag is set. The base trigger
    /// handling runs for every collider.
    /// </summary>
    public override void TriggerEnter(int triggerIndex, Transform collider2)
    {
        if (collider2.tag.Equals("P"))
        {
            if (transform.position.x > PlayerController.Instance.transform.position.x)
            {
                PlayerController.KnockdownToLeft = true;
            }
            else
            {
                PlayerController.KnockdownToLeft = false;
            }

            PlayerController.Knowndown = true;
        }

        base.TriggerEnter(triggerIndex, collider2);
    }
}
