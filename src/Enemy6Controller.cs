/*
 * Controls an enemy that appears next to the grounded player, attacks and then vanishes.
 * ActionAttack picks a side at random, snaps to the ground beside the target and then plays either
 * the freeze skill or a jump-in, attack, jump-out sequence, with clip lengths measured in Start
 * used as the waits. IsAttaking, IsDelayAttack and IsTakeHit gate Update, so a new sequence starts
 * only when none is running. Damage only lands while _canHitDam is true; a hit interrupts the
 * attack, plays the take-hit animation and pushes the enemy away from the player. Spine events
 * forwarded by the animation trigger open the short-lived attack and freeze hitboxes.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using Spine.Unity;
using UnityEngine;

public class Enemy6Controller : EnemyController
{
    [SerializeField] private GameObject _attackTrigger;
    [SerializeField] private SkeletonAnimation _ani;
    [SerializeField, SpineAnimation, Header("Animations name")]
    private string _attackAni;
    [SerializeField, SpineAnimation]
    private string _idleAni;
    [SerializeField, SpineAnimation]
    private string _jumpIn;
    [SerializeField, SpineAnimation]
    private string _jumpOut;
    [SerializeField, SpineAnimation]
    private string _knockdown;
    [SerializeField, SpineAnimation]
    private string _standup;
    [SerializeField, SpineAnimation]
    private string _takeHit;

    private float _attackTime;
    private float _jumpInTime;
    private float _jumpOutTime;
    private float _knockdownTime;
    private float _standUpTime;
    private float _takeHitTime;
    private Coroutine _attackCoroutine;
    private Coroutine _takeCoroutine;

    private MeshRenderer _render;
    /// <summary>
    /// Facing is set by flipping the skeleton's x scale between 0.7 and -0.7.
    /// </summary>
    private Vector3 _defaultScale = new Vector3(.7f, .7f,.7f);
    private Vector3 _invertScale = new Vector3(-.7f, .7f, .7f);
    private bool _canHitDam;
    private Collider2D _collider2D;


    private IEnumerator attackFreeze;
    public bool IsFacingLeft;

    [SerializeField, SpineAnimation]
    string AttackSkillFreeze;
    float AttackSkillFreezTime;

    /// <summary>
    /// Percent chance, out of 100, that a sequence uses the freeze skill instead of the normal
    /// attack.
    /// </summary>
    public int RatioSkill = 10;

    [SerializeField] BoxCollider2D triggerFreeze;
    [SerializeField] GameObject indicatorSkill;
    bool isFreezeSkill = false;
    public override void Awake()
    {
        base.Awake();
        _render = _ani.GetComponent<MeshRenderer>();
        _collider2D = GetComponent<Collider2D>();
    }

    public override void Start()
    {
        base.Start();
        CalAnimationsTime();
    }

    /// <summary>
    /// Clip lengths are read once in Start and reused as coroutine wait times.
    /// </summary>
    private void CalAnimationsTime()
    {
        _attackTime = GameHelper.GetAnimationLeng(_ani, _attackAni);
        _jumpInTime = GameHelper.GetAnimationLeng(_ani, _jumpIn);
        _jumpOutTime = GameHelper.GetAnimationLeng(_ani, _jumpOut);
        _knockdownTime = GameHelper.GetAnimationLeng(_ani, _knockdown);
        _standUpTime = GameHelper.GetAnimationLeng(_ani, _standup);
        _takeHitTime = GameHelper.GetAnimationLeng(_ani, _takeHit);
        AttackSkillFreezTime = GameHelper.GetAnimationLeng(_ani, AttackSkillFreeze);
    }

    public void EnableTriggerAttack()
    {
        StartCoroutine(RunTriggerAttack());
    }

    /// <summary>
    /// The attack hitbox opens 0.3 s after the Spine attack event.
    /// </summary>
    IEnumerator RunTriggerAttack()
    {
        yield return new WaitForSeconds(0.3f);
        _attackTrigger.SetActive(true);
    }

    /// <summary>
    /// The entrance plays jump-in and then loops idle; IsDelayAttack stays true so Update does not
    /// start an attack until ResetAll clears it or the delay ends.
    /// </summary>
    public override IEnumerator RunEnemyActions()
    {
        _canHitDam = true;
        State.IsDelayAttack = true;

        // Stand up.
        _ani.AnimationName = _jumpIn;
        yield return new WaitForSeconds(_jumpInTime);
        _ani.loop = true;
        _ani.AnimationName = _idleAni;
        yield return GameConfig.WaitForSeconds2;
        yield return base.RunEnemyActions();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        _render.material.SetColor("_Black", Color.black);
        ResetAll();
    }
    void ResetAll()
    {
        // Clears the attack flags and hides the skill indicator on each enable so a reused object
        // starts ready to attack.
        isFreezeSkill = false;
        State.IsDelayAttack = false;
        State.IsAttaking = false;
        indicatorSkill.gameObject.SetActive(false);
    }
    public override void Update()
    {
        if (IsLive)
        {
            // A new attack sequence is started only when the player is grounded and no attack, hit
            // or delay is in progress.
            if (!State.IsAttaking && !State.IsTakeHit && !State.IsDelayAttack && player.IsGround)
            {
                _attackCoroutine = StartCoroutine(ActionAttack());
            }
            // While hidden, the collider is switched off so the invisible enemy cannot be touched.
            if (!_render.enabled)
            {
                _collider2D.enabled = false;
            }
        }

        base.Update();
    }

    private Vector2 GetGroundPosition(Vector2 position)
    {
        // Casts 5 units down on the player's ground mask and returns the hit point, or the input
        // position unchanged if no ground is found.
        RaycastHit2D hit = Physics2D.Raycast(position, Vector2.down, 5, (int)PlayerController.Instance.GroundMask);
        if (hit.collider != null)
        {
            position = hit.point;
        }

        return position;
    }

    /// <summary>
    /// Attacks this instance.
    /// </summary>
    private IEnumerator ActionAttack()
    {
        // A static body holds the enemy in place at its teleport spot for the attack; jump-out
        // switches it back to dynamic.
        Rigid.bodyType = RigidbodyType2D.Static;
        Rigid.velocity = Vector2.zero;
        _collider2D.enabled = true;
        _canHitDam = true;
        State.IsAttaking = true;
        _render.enabled = true;
        _render.material.SetColor("_Black", Color.black);

        // Random.Range with int bounds returns 0 to 99, so values below 50 choose the left side
        // and values below RatioSkill choose the freeze skill; with RatioSkill at 10, that chance
        // is 10 percent.
        int randomPosition = UnityEngine.Random.Range(0, 100);

        int randomSkill = UnityEngine.Random.Range(0, 100);
        attackFreeze = AttackFreezeSkill();

        if (randomPosition < 50)
        {
            // Example: target at (4, 2); the cast starts at (3, 2), finds ground at (3, 0) and
            // lifts it to (3, 1.5), and the line below adds 1 more, placing the enemy at (3, 2.5).
            Vector2 pos = GetGroundPosition(TargetTrans.position + Vector3.left) + Vector2.up * 1.5f;            

            // Keeps the spawn one unit inside the player's left limit.
            if (pos.x <= PlayerController.LimitLeftPos)
            {
                pos.x = PlayerController.LimitLeftPos + 1f;
            }

            transform.position = pos + Vector2.up;

            // On the left of the player it faces right, toward the player; the right-side branch
            // faces left.
            SetFacingRight();
            if(randomSkill < RatioSkill)
            {
                yield return StartCoroutine(attackFreeze);
                yield break;
            }    
        }
        else if (randomPosition >= 50)
        {
            Vector2 pos = GetGroundPosition(TargetTrans.position + Vector3.right) + Vector2.up * 1.5f;

            if (pos.x >= PlayerController.LimitRightPos)
            {
                pos.x = PlayerController.LimitRightPos - 1f;
            }

            transform.position = pos + Vector2.up;

            SetFacingLeft();
            if (randomSkill < RatioSkill)
            {
                yield return StartCoroutine(attackFreeze);
                yield break;
            }    
        }
        // Normal attack path; skipped while a freeze skill from an earlier call is still running.
        if(!isFreezeSkill)
        {
            _ani.loop = false;
            _ani.AnimationName = _jumpIn;
            yield return new WaitForSeconds(_jumpInTime);
            StopCoroutine(attackFreeze);
            _ani.AnimationName = _attackAni;
            yield return new WaitForSeconds(_attackTime);
            // The collider and damage window close before jump-out, so the retreat cannot be hit.
            _collider2D.enabled = false;
            _ani.loop = false;
            _ani.AnimationName = _jumpOut;
            _canHitDam = false;
            Rigid.bodyType = RigidbodyType2D.Dynamic;
            yield return new WaitForSeconds(_jumpOutTime);
            _render.enabled = false;

            // After hiding, the enemy stays in attack delay for one GameConfig.WaitForSeconds2
            // before both flags clear and Update can start the next sequence.
            State.IsDelayAttack = true;
            yield return GameConfig.WaitForSeconds2;
            State.IsAttaking = false;

            State.IsDelayAttack = false;
        }    
    }

    public override void EnemyHitTowerBulletAnimation()
    {
        _render.DOKill();
        _render.material.SetColor("_Black", Color.black);
        _render.material.DOColor(Color.white, "_Black", .1f).SetLoops(2, LoopType.Yoyo);
    }

    public override void HitDam(float dam, bool backDam, bool isUltimate = false)
    {
        // Hits are ignored outside the damage window, for example while hidden or during the
        // freeze skill.
        if (!_canHitDam) return;

        State.IsAttaking = false;
        State.IsTakeHit = true;

        base.HitDam(dam, backDam, isUltimate);
        if (_attackCoroutine != null) StopCoroutine(_attackCoroutine);
        if (_takeCoroutine != null) StopCoroutine(_takeCoroutine);

        // StartCoroutine cannot run on an inactive object, so the recovery timer is started only
        // while active.
        if (gameObject.activeInHierarchy)
        {
            _takeCoroutine = StartCoroutine(CallReAttackAffterTakeHit());
        }
        // The take-hit animation is set directly on track 0, overriding whatever the attack
        // sequence was playing.
        _ani.state.SetAnimation(0, _takeHit, false);

        _render.material.DOKill();
        _render.material.SetColor("_Black",Color.black);
        _render.material.DOColor(Color.white, "_Black", .1f).SetLoops(2, LoopType.Yoyo);
        // The force pushes away from the player: +200 on x when the enemy is to the player's
        // right, -200 otherwise.
        if (transform.position.x > GameController.PlayerTrans.position.x)
        {
            Rigid.AddForce(new Vector2(200, 0));
        }
        else
        {
            Rigid.AddForce(new Vector2(-200, 0));
        }
    }

    /// <summary>
    /// IsTakeHit stays set through the full take-hit and jump-out clips, which blocks Update from
    /// starting a new attack until then.
    /// </summary>
    IEnumerator CallReAttackAffterTakeHit()
    {
        yield return new WaitForSeconds(_takeHitTime);
        _ani.AnimationName = _jumpOut;
        yield return new WaitForSeconds(_jumpOutTime);
        State.IsTakeHit = false;
    }

    public override void EnemyHitDamAnimation()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.EnemyTakeHit);
    }

    public override void EnemyKnockdown(float point)
    {
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    [HideInInspector]
    public void SetFacingLeft()
    {
        _ani.transform.localScale = _invertScale;
        IsFacingLeft = true;
    }

    public void SetFacingRight()
    {
        _ani.transform.localScale = _defaultScale;
        IsFacingLeft = false;
    }

    /// <summary>
    /// Damage is disabled for the whole skill, and isFreezeSkill stops the normal attack path in
    /// ActionAttack until the skill ends.
    /// </summary>
    IEnumerator AttackFreezeSkill()
    {
        _canHitDam = false;
        isFreezeSkill = true;
        _ani.loop = false;
        _ani.AnimationName = _jumpIn;
        yield return new WaitForSeconds(_jumpInTime);
        // The indicator effect starts as the freeze animation begins; the freeze hitbox itself
        // opens only when the Spine event arrives.
        StartCoroutine(ActiveEffectSkill());
        _ani.AnimationName = AttackSkillFreeze;
        yield return new WaitForSeconds(AttackSkillFreezTime);
        _ani.loop = false;
        _ani.AnimationName = _jumpOut;
        _canHitDam = false;
        Rigid.bodyType = RigidbodyType2D.Dynamic;
        _collider2D.enabled = false;
        yield return new WaitForSeconds(_jumpOutTime);
        _render.enabled = false;

        yield return GameConfig.WaitForSeconds2;
        State.IsAttaking = false;
        isFreezeSkill = false;
    }

    public void EnableTriggerFreeze()
    {
        StartCoroutine(RunTriggerFreeze());
    }

    IEnumerator RunTriggerFreeze()
    {
        // The hitbox is moved to the ETriggerAttack layer, then shown for 0.3 s only.
        triggerFreeze.gameObject.layer = LayerMask.NameToLayer("ETriggerAttack");
        triggerFreeze.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        triggerFreeze.gameObject.SetActive(false);
    }

    IEnumerator ActiveEffectSkill()
    {
        SpriteRenderer color = indicatorSkill.GetComponent<SpriteRenderer>();
        yield return new WaitForSeconds(0.3f);
        indicatorSkill.gameObject.SetActive(true);
        // The indicator appears 0.3 s after the skill starts and fades to transparent over 0.3 s
        // before it is hidden.
        color.DOFade(0,0.3f);
        yield return new WaitForSeconds(0.3f);
        indicatorSkill.gameObject.SetActive(false);
        // Alpha is tweened back to 1 while hidden, so the next show starts opaque.
        color.DOFade(1, 0.3f);
    }
}
