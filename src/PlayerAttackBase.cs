using System.Collections;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

/// <summary>
/// One hero's attacks, on the hero's skeleton object under the player. The base steps set the
/// attack state, the animation and the melee hit; each hero's override adds its sound, effect or
/// movement. An attack ends through one of the CourAttack coroutines, kept in AttackCoroutine so a
/// newer attack can stop it.
/// </summary>
public class PlayerAttackBase : MonoBehaviour
{
    [HideInInspector] public PlayerController Player;
    [HideInInspector] public SkeletonAnimation Ani;
    [HideInInspector] public SkeletonGhost AniGhost;
    [HideInInspector] public Coroutine AttackCoroutine;

    /// <summary>
    /// The looping effect of a charged attack, taken back by CheckRemoveEffectLoopPlayer2.
    /// </summary>
    protected Transform DXLoopEffect;
    protected Coroutine _dashAttackMove;

    private Coroutine _takeHit;

    private void Awake()
    {
        Player = GetComponentInParent<PlayerController>();
        Ani = GetComponent<SkeletonAnimation>();
        AniGhost = GetComponent<SkeletonGhost>();
    }

    public virtual void Start()
    {
        SetAnimation(0, PlayerAnimationName.Idle, true);
    }

    /// <summary>
    /// A hero switched in starts with no attack running and no after-images.
    /// </summary>
    public virtual void OnEnable()
    {
        AttackCoroutine = null;
        _dashAttackMove = null;
        _takeHit = null;
        DXLoopEffect = null;
        AniGhost.ghostingEnabled = false;
    }

    /// <summary>
    /// With fitDuration set, the animation is played at the speed that makes it last duration
    /// seconds; otherwise at its own speed.
    /// </summary>
    public void SetAnimation(int trackIndex, string animationName, bool loop, bool fitDuration = false, float duration = 0f)
    {
        Ani.loop = loop;
        var entry = Ani.AnimationState.SetAnimation(trackIndex, animationName, loop);
        entry.TimeScale = fitDuration && duration > 0f ? entry.Animation.Duration / duration : 1f;
    }

    #region Combo
    public virtual void GroundAttack1()
    {
        NormalAttack(PlayerAnimationName.GroundAttack1, AttackType.GroundAttack1, false);
    }

    public virtual void GroundAttack2()
    {
        NormalAttack(PlayerAnimationName.GroundAttack2, AttackType.GroundAttack2, false);
    }

    public virtual void GroundAttack3()
    {
        NormalAttack(PlayerAnimationName.GroundAttack3, AttackType.GroundAttack3, true);
    }

    public virtual void JumpAttack1()
    {
        NormalAttack(PlayerAnimationName.JumpAttack1, AttackType.AirAttack1, false);
    }

    public virtual void JumpAttack2()
    {
        NormalAttack(PlayerAnimationName.JumpAttack2, AttackType.AirAttack2, false);
    }

    public virtual void JumpAttack3()
    {
        NormalAttack(PlayerAnimationName.JumpAttack3, AttackType.AirAttack3, true);
    }

    /// <summary>
    /// The first two hits keep the combo going; the third ends it with the X-X-X bonus.
    /// </summary>
    private void NormalAttack(string animationName, AttackType type, bool finisher)
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        Player.State.IsJumpAttack = !Player.IsGround;
        SetAnimation(0, animationName, false);
        Player.Attacks.Add(type);
        SingletonMono<RecommendCombo>.Instance.ResearchCombo(type);

        var duration = PlayerAnimationName.GetDuration(animationName);
        if (finisher)
        {
            Player.AttackFront(GameData.ComboData.ComboXXX.DamageBonus);
            SingletonBind<CameraController>.Instance.SetSlomotion(type);
            AttackCoroutine = StartCoroutine(CourAttack1(duration));
        }
        else
        {
            Player.AttackFront(1f);
            AttackCoroutine = StartCoroutine(CourAttack2(duration));
        }
    }
    #endregion

    #region Hold, X-H
    /// <summary>
    /// The attack button is held from the first hit: the charge loop starts.
    /// </summary>
    public void StartHXAttack()
    {
        Player.IsSkillAttack = true;
        DoHXAttackStart();
    }

    public virtual void DoHXAttackStart()
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        SetAnimation(0, PlayerAnimationName.XHLoop, true);
    }

    /// <summary>
    /// The fully charged button is let go: the hold-release attack strikes.
    /// </summary>
    public void HXEnd()
    {
        Player.IsSkillAttack = false;
        CheckRemoveEffectLoopPlayer2();
        Player.Attacks.Add(AttackType.HoldRelease);
        Player.AttackFront(GameData.ComboData.ComboXH.DamageBonus);
        SingletonBind<CameraController>.Instance.SetSlomotion(AttackType.HoldRelease);
        DoHXAttack();
    }

    public virtual void DoHXAttack()
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        SetAnimation(0, PlayerAnimationName.XHEnd, false);
        AttackCoroutine = StartCoroutine(CourAttack1(PlayerAnimationName.XHEndDuration));
    }
    #endregion

    #region X-X-H-X
    /// <summary>
    /// The attack button is held after two hits: the X-X-H charge loop starts. Its last X comes
    /// with the next press after a full charge.
    /// </summary>
    public void StartXXHX()
    {
        Player.IsSkillXXHXAttack = true;
        Player.isAttacktypeAAHRplayer3 = SingletonBind<GameData>.Instance.CurrentPlayer.ID == 3;
        DoAttackXXHXLoop();
    }

    public virtual void DoAttackXXHXLoop()
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        SetAnimation(0, PlayerAnimationName.XXHXLoop, true);
    }

    public virtual void DoXXHXEnd()
    {
        CheckRemoveEffectLoopPlayer2();
        Player.IsSkillXXHXAttack = false;
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        Player.Attacks.Clear();
        Player.CountAttack = 0;
        Player.AttackFront(GameData.ComboData.ComboXXH.DamageBonus);
        SingletonBind<CameraController>.Instance.SetSlomotion(AttackType.XXHXAttack);
    }
    #endregion

    #region Dash attacks
    /// <summary>
    /// Dash after two hits: the X-X-D strike.
    /// </summary>
    public virtual void XXDAttack()
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        SetAnimation(0, PlayerAnimationName.XXD, false);
        Player.AttackFront(GameData.ComboData.ComboXXD.DamageBonus);
        SingletonBind<CameraController>.Instance.SetSlomotion(AttackType.XXDAttack);
    }

    /// <summary>
    /// Attack during or just after a dash: the D-X strike, still dashing until its damage frame.
    /// </summary>
    public virtual void DoDXAttack()
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        Player.State.IsDashing = true;
        AniGhost.ghostingEnabled = true;
        SetAnimation(0, PlayerAnimationName.DX, false);
        AttackCoroutine = StartCoroutine(CourAttack1(PlayerAnimationName.DXDuration));
    }

    /// <summary>
    /// The damage frame of D-X: the dash part is over.
    /// </summary>
    public virtual void DoDXEffectAttack()
    {
        AniGhost.ghostingEnabled = false;
        Player.State.IsDashing = false;
    }
    #endregion

    #region Ultimate
    public virtual void Ulti()
    {
        StopAttackCoroutine();
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        SetAnimation(0, PlayerAnimationName.Ulti, false);
    }

    public void ActiveBlackBg()
    {
        MapManager.Instance.Black.SetActive(true);
    }

    public void HideBackBg()
    {
        MapManager.Instance.Black.SetActive(false);
    }

    public void ResetAfterUlti()
    {
        ResetAttack();
    }

    public IEnumerator PlaySoundUlti(float delay, SoundController.Sound sound)
    {
        yield return new WaitForSeconds(delay);
        SoundController.PlaySoundEffect(sound);
    }
    #endregion

    #region End of an attack
    /// <summary>
    /// Ends the attack after duration seconds and closes the combo.
    /// </summary>
    public IEnumerator CourAttack1(float duration)
    {
        yield return new WaitForSeconds(duration);
        ResetAttack();
    }

    /// <summary>
    /// Ends the attack after duration seconds but keeps the combo, so a quick press goes on with
    /// the next hit.
    /// </summary>
    public IEnumerator CourAttack2(float duration)
    {
        yield return new WaitForSeconds(duration);
        Player.State.IsAttacking = false;
        Player.State.CanSwitchAttack = true;
        Player.State.IsJumpAttack = false;
        SetAnimation(0, PlayerAnimationName.Idle, true);
    }

    /// <summary>
    /// The fourth and sixth heroes' X-X-H-X end spins on: they may move while it lasts.
    /// </summary>
    public IEnumerator CourAttackPlayer4EndXXHX(float duration)
    {
        Player.State.CanMoveOnAttack = true;
        yield return new WaitForSeconds(duration);
        ResetAttack();
    }

    /// <summary>
    /// Back to idle with the combo closed and the ultimate over.
    /// </summary>
    public void ResetAttack()
    {
        Player.State.IsAttacking = false;
        Player.State.CanSwitchAttack = true;
        Player.State.IsJumpAttack = false;
        Player.State.CanMoveOnAttack = false;
        Player.State.IsDashing = false;
        AniGhost.ghostingEnabled = false;
        Player.IsUlti = false;
        Player.isPlayer5UseUlti = false;
        Player.isAttacktypeAAHRplayer3 = false;
        Player.ResetCombo();
        if (Player.IsLive)
        {
            SetAnimation(0, PlayerAnimationName.Idle, true);
        }
    }

    /// <summary>
    /// Gives the charge loop effect back to the effect pool.
    /// </summary>
    public void CheckRemoveEffectLoopPlayer2()
    {
        if (DXLoopEffect == null)
        {
            return;
        }

        if (EffectManager.Instance.Spawner.IsSpawned(DXLoopEffect))
        {
            EffectManager.Instance.Spawner.Despawn(DXLoopEffect);
        }
        DXLoopEffect = null;
    }

    public void StopAttackCoroutine()
    {
        if (AttackCoroutine != null)
        {
            StopCoroutine(AttackCoroutine);
            AttackCoroutine = null;
        }
    }
    #endregion

    #region Take hit
    /// <summary>
    /// A hit cuts the attack and charge in progress and stuns the hero for the TakeHit animation.
    /// </summary>
    public void SetTakeHitState()
    {
        Player.StopAttack();
        Player.StopSkill();
        Player.StopXXHXSkill();
        if (_takeHit != null)
        {
            StopCoroutine(_takeHit);
        }
        _takeHit = StartCoroutine(TakeHit());
    }

    private IEnumerator TakeHit()
    {
        Player.State.IsTakeHit = true;
        SetAnimation(0, PlayerAnimationName.TakeHit, false);
        yield return new WaitForSeconds(PlayerAnimationName.TakeHitDuration);
        Player.State.IsTakeHit = false;
        _takeHit = null;
        if (Player.IsLive)
        {
            SetAnimation(0, PlayerAnimationName.Idle, true);
        }
    }
    #endregion
}
