/*
 * Attack moves for a third playable character on PlayerAttackBase, shaped like Player4Attack. The
 * basic slashes add this character's sound, the hold attacks spawn this class's loop effects, and
 * the dash attack restarts the dash movement. Unlike Player4Attack, DoHXAttack adds nothing to the
 * base, and DoDXEffectAttack only clears ghosting and the dashing flag without firing a bullet.
 * The ultimate plays one animation with a darkened background and a timed burst of sound, then
 * returns to the normal attack flow through CourAttack1 after UltiDuration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player6Attack : PlayerAttackBase
{
    public GameObject EffectStartUltiPrefab;
    public GameObject EffectUltiTakehitPrefab;
    public LayerMask EnemyLayer;

    public GameObject HXEffectPrefab;

    public GameObject XXHEffectPrefab;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character6Slash);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character6Slash);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character6Slash);
    }

    public override void GroundAttack1()
    {
        base.GroundAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character6Slash);
    }

    public override void GroundAttack2()
    {
        base.GroundAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character6Slash);
    }

    public override void GroundAttack3()
    {
        base.GroundAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character6Slash);
    }

    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
        // Kept in DXLoopEffect at the character's position, spawned from this class's own prefab
        // rather than EffectManager's.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(XXHEffectPrefab);
        DXLoopEffect.position = transform.position;
    }

    public override void DoHXAttackStart()
    {
        // Set before the base call so DXLoopEffect is the new effect when the base method runs.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(HXEffectPrefab);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }

    public override void DoDXAttack()
    {
        base.DoDXAttack();
        // Stops a still-running dash movement first so two never overlap.
        if (_dashAttackMove != null)
            StopCoroutine(_dashAttackMove);
        _dashAttackMove = StartCoroutine(Player.DashAttackMove(0.0f, 15f));
    }

    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        SetAnimation(0, PlayerAnimationName.XXHXEnd, true);
        // Loops the end animation and passes five times its duration to CourAttackPlayer4EndXXHX,
        // the same ending Player4Attack uses.
        AttackCoroutine = StartCoroutine(CourAttackPlayer4EndXXHX(PlayerAnimationName.XXHXEndDuration * 5));
    }

    public override void DoHXAttack()
    {
        base.DoHXAttack();
    }

    public void CreateDXAttackBullet(Vector3 scale, float velocityY, int sign)
    {
        // Same fan bullet as Player4Attack: damage is PlayerDam times the XH combo bonus, it
        // spawns half a unit above the player, and sign gives the horizontal direction.
        var spawnEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player4XXDBullet);
        spawnEffect.GetComponent<PlayerAttackTriggerFollowEffect>()
            .Init(Player.PlayerDam * GameData.ComboData.ComboXH.DamageBonus, GameData.ComboData.ComboDX.Value[0]);
        spawnEffect.position = Player.Transform.position + Vector3.up * 0.5f;
        spawnEffect.localScale = scale;
        var Effect = spawnEffect.GetComponent<EffectMove>();
        Effect.Velocity = new Vector2(sign * Effect.Speed, velocityY);
    }

    public override void XXDAttack()
    {
        base.XXDAttack();
        // Allows a dash attack during the XXD animation; switching attacks opens again only after
        // XXDDuration.
        Player.State.IsAttacking = false;
        Player.State.CanDashAttack = true;
        SetAnimation(0, PlayerAnimationName.XXD, false);
        StartCoroutine(EndXXDAttack());
    }

    public IEnumerator EndXXDAttack()
    {
        DoDXEffectAttack();
        yield return new WaitForSeconds(PlayerAnimationName.XXDDuration);
        Player.State.IsAttacking = false;
        Player.State.CanSwitchAttack = true;
    }

    public override void DoDXEffectAttack()
    {
        base.DoDXEffectAttack();
        // Only clears ghosting and dashing; no bullet is fired here.
        Player.Attack.AniGhost.ghostingEnabled = false;
        Player.State.IsDashing = false;
    }

    public override void Ulti()
    {
        // Plays the ultimate animation once, sounds the opening cue, spawns the start effect one
        // unit above the player and leaves the timing to RunUlti.
        Ani.loop = false;
        SetAnimation(0, PlayerAnimationName.Ulti, false);
        AttackCoroutine = StartCoroutine(CourAttack1(PlayerAnimationName.UltiDuration));
        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter7_1);
        if (AttackCoroutine != null)
            StopCoroutine(AttackCoroutine);
        EffectManager.Instance.Spawner.Spawn(EffectStartUltiPrefab).position = transform.position + Vector3.up;
        StartCoroutine(RunUlti());
    }

    private IEnumerator PlaySoudUlti()
    {
        yield return new WaitForSeconds(0.8f);
        // Six sounds 0.1 s apart starting 0.8 s in, so the last plays at about 1.3 s.
        for (int i = 0; i < 6; i++)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter6);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public IEnumerator RunUlti()
    {
        ActiveBlackBg();
        StartCoroutine(PlaySoudUlti());
        yield return new WaitForSeconds(PlayerAnimationName.UltiDuration);
        HideBackBg();
        // Hides the background and returns to the normal attack flow after UltiDuration.
        AttackCoroutine = StartCoroutine(CourAttack1(0));
    }

    public List<Transform> GetListEnemy()
    {
        // Returns the transforms on EnemyLayer hit by a 20 by 20 box cast at the main camera's
        // position; empty when none are in range.
        return Physics2D.BoxCastAll(Camera.main.transform.position, new Vector2(20, 20), 0f,
            Vector3.forward,
            100, EnemyLayer).Select(s => s.transform).ToList();
    }
}
