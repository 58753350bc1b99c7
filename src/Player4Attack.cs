/*
 * Drives the attack moves of one playable character on top of PlayerAttackBase. Each override runs
 * the base behaviour, then adds this character's slash sound, spawned effects, projectiles or dash
 * movement. Projectiles come from EffectManager's spawner, and their damage is Player.PlayerDam
 * times a combo bonus from GameData. The ultimate is a coroutine: it darkens the background,
 * repeatedly gathers enemies in a box around the camera and hits each one while tweening the
 * player onto it. It then returns the player to its start and hands control back through
 * CourAttack1. AttackCoroutine and _dashAttackMove hold running coroutines so a new move can stop
 * the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Player4Attack : PlayerAttackBase
{
    public GameObject EffectStartUltiPrefab;
    public GameObject EffectUltiTakehitPrefab;
    public LayerMask EnemyLayer;
    /// <summary>
    /// Shown only while the ultimate runs; its first child holds the TrailRenderer that RunUlti
    /// clears.
    /// </summary>
    public Transform Trail;

    public GameObject HXEffectPrefab;

    public GameObject XXHEffectPrefab;

    public override void OnEnable()
    {
        base.OnEnable();
        // Starts hidden on enable; only RunUlti turns it on and off.
        Trail.gameObject.SetActive(false);
    }

    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character4Slash);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character4Slash);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character4Slash);
    }

    public override void GroundAttack1()
    {
        base.GroundAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character4Slash);
    }

    public override void GroundAttack2()
    {
        base.GroundAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character4Slash);
    }

    public override void GroundAttack3()
    {
        base.GroundAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character4Slash);
    }
    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
        // Stored in the inherited DXLoopEffect field and placed at the character's position.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(XXHEffectPrefab);
        DXLoopEffect.position = transform.position;
    }
    public override void DoHXAttackStart()
    {
        // Spawned before the base call, so DXLoopEffect already refers to this new effect when the
        // base method runs.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(HXEffectPrefab);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }
    public override void DoDXAttack()
    {
        base.DoDXAttack();
        // Stops a dash movement still running from an earlier dash attack so two movement
        // coroutines never push the player at once.
        if (_dashAttackMove != null)
            StopCoroutine(_dashAttackMove);
        _dashAttackMove = StartCoroutine(Player.DashAttackMove(0.1f, 15f));
    }
    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        SetAnimation(0, PlayerAnimationName.XXHXEnd, true);
        // Loops the end animation and passes five times its duration to CourAttackPlayer4EndXXHX;
        // keeping it in AttackCoroutine lets Ulti stop it.
        AttackCoroutine = StartCoroutine(CourAttackPlayer4EndXXHX(PlayerAnimationName.XXHXEndDuration*5));

    }
    public override void DoHXAttack()
    {
        base.DoHXAttack();
        // Fires a fan of three bullets: a large one straight ahead and two half-size ones drifting
        // up and down at 5 units per second. When the player faces left, a negative x scale
        // mirrors them and sign -1 sends them left.
        if (Player.IsFacingLeft)
        {
            CreateDXAttackBullet(new Vector3(-0.8f, 0.8f, 0.8f), 0, -1);
            CreateDXAttackBullet(new Vector3(-0.4f, 0.4f, 0.4f), 5, -1);
            CreateDXAttackBullet(new Vector3(-0.4f, 0.4f, 0.4f), -5, -1);
        }
        else
        {
            CreateDXAttackBullet(new Vector3(0.8f, 0.8f, 0.8f), 0, 1);
            CreateDXAttackBullet(new Vector3(0.4f, 0.4f, 0.4f), 5, 1);
            CreateDXAttackBullet(new Vector3(0.4f, 0.4f, 0.4f), -5, 1);
        }
    }

    public void CreateDXAttackBullet(Vector3 scale,float velocityY, int sign)
    {
        // Damage is PlayerDam times the XH combo bonus, so PlayerDam 20 with bonus 1.5 gives 30;
        // the second Init value comes from the DX combo data.
        var spawnEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player4XXDBullet);
        spawnEffect.GetComponent<PlayerAttackTriggerFollowEffect>()
            .Init(Player.PlayerDam * GameData.ComboData.ComboXH.DamageBonus, GameData.ComboData.ComboDX.Value[0]);
        // Starts half a unit above the player. Horizontal speed is the prefab's own
        // EffectMove.Speed with sign giving direction, while velocityY is used as given.
        spawnEffect.position = Player.Transform.position + Vector3.up * 0.5f;
        spawnEffect.localScale = scale;
        var Effect = spawnEffect.GetComponent<EffectMove>();
        Effect.Velocity = new Vector2(sign* Effect.Speed, velocityY);
    }
    public override void XXDAttack()
    {
        base.XXDAttack();
        // Clears IsAttacking and allows a dash attack while the XXD animation plays.
        Player.State.IsAttacking = false;
        Player.State.CanDashAttack = true;
        SetAnimation(0, PlayerAnimationName.XXD, false);
        StartCoroutine(EndXXDAttack());
    }

    public IEnumerator EndXXDAttack()
    {
        // Fires the bullet at once, then after XXDDuration lets the player switch attacks again.
        DoDXEffectAttack();
        yield return new WaitForSeconds(PlayerAnimationName.XXDDuration);
        Player.State.IsAttacking = false;
        Player.State.CanSwitchAttack = true;
    }
    
    public override void DoDXEffectAttack()
    {
        base.DoDXEffectAttack();
        // Turns off ghosting and the dashing flag, then fires one full-size bullet straight ahead
        // with DX combo damage, mirrored when facing left.
        Player.Attack.AniGhost.ghostingEnabled = false;
        Player.State.IsDashing = false;
        var spawnEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player4XXDBullet);
        spawnEffect.GetComponent<PlayerAttackTriggerFollowEffect>()
            .Init(Player.PlayerDam * GameData.ComboData.ComboDX.DamageBonus, GameData.ComboData.ComboDX.Value[0]);
        if (Player.IsFacingLeft)
        {
            spawnEffect.position = Player.Transform.position + Vector3.up * 0.5f;
            spawnEffect.localScale = new Vector3(-1, 1, 1);
            var Effect = spawnEffect.GetComponent<EffectMove>();
            Effect.Velocity = new Vector2(-Effect.Speed, 0);
        }
        else
        {
            spawnEffect.position = Player.Transform.position + Vector3.up * 0.5f;
            spawnEffect.localScale = new Vector3(1, 1, 1);
            var Effect = spawnEffect.GetComponent<EffectMove>();
            Effect.Velocity = new Vector2(Effect.Speed, 0);
        }
    }
    public override void Ulti()
    {
        base.Ulti();
        // Stops any running combo coroutine so it does not keep running alongside the ultimate.
        if (AttackCoroutine != null)
            StopCoroutine(AttackCoroutine);
        EffectManager.Instance.Spawner.Spawn(EffectStartUltiPrefab).position = transform.position+Vector3.up;
        StartCoroutine(RunUlti());
    }

    public IEnumerator RunUlti()
    {
        ActiveBlackBg();
        // Saved so the player can be put back here after being tweened from enemy to enemy.
        var defaultPosition = Player.transform.position;
        Trail.gameObject.SetActive(true);
        Trail.position = transform.position;
        // Cleared after moving the trail so it does not draw a streak from its old position.
        Trail.GetChild(0).GetComponent<TrailRenderer>().Clear();
        yield return new WaitForSeconds(PlayerAnimationName.UltiDuration);
        SetAnimation(0, PlayerAnimationName.Ulti, true);
        // Ten rounds, each hitting every enemy in range once. With three enemies a round takes 3 ×
        // 0.03 + 0.05 = 0.14 s, so all ten take about 1.4 s.
        for (int i = 0; i < 10; i++)
        {
            SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter4);
            var target = GetListEnemy();
            if (target.Count > 0)
            {
                foreach (var VARIABLE in target)
                {
                    EffectManager.Instance.Spawner.Spawn(EffectUltiTakehitPrefab).position = VARIABLE.position;
                    // Tag E is a regular Enemy, knocked down unless its EnemyIndex is 9; tag B is
                    // a BossController, damaged without knockdown. Any other tag gets only the hit
                    // effect and the player move.
                    if (VARIABLE.CompareTag("E"))
                    {
                        var Enemy = VARIABLE.GetComponent<Enemy>();
                        if ( Enemy!= null)
                        {
                            Enemy.HitDam(SingletonBind<GameData>.Instance.CurrentPlayer.DamUlti);
                            PageManager.Instance.HitControl.UpdateText();
                            if(Enemy.EnemyIndex!=9)
                                Enemy.EnemyKnockdown(1);
                        }
                    }
                    else
                    if (VARIABLE.CompareTag("B"))
                    {
                        var Enemy = VARIABLE.GetComponent<BossController>();
                        if ( Enemy!= null)
                        {
                            Enemy.HitDam(SingletonBind<GameData>.Instance.CurrentPlayer.DamUlti, false);
                            PageManager.Instance.HitControl.UpdateText();
                        }
                    }
                    // The 0.03 s wait matches the tween length, so the player reaches one enemy
                    // before moving to the next.
                    Player.transform.DOMove(VARIABLE.position, 0.03f);
                    SingletonBind<CameraController>.Instance.ShakeCameraBig();
                    yield return new WaitForSeconds(0.03f);
                }
            }
            yield return new WaitForSeconds(0.05f);
        }

        // Snaps back to the saved position wherever the tweens left the player.
        Player.transform.position = defaultPosition;
        Trail.gameObject.SetActive(false);
        HideBackBg();
        SetAnimation(0, PlayerAnimationName.UltiEnd, false);
        yield return new WaitForSeconds(PlayerAnimationName.UltiEndDuration);
        // Returns to the normal attack flow once the end animation has had its full duration.
        AttackCoroutine = StartCoroutine(CourAttack1(0));
    }

    public List<Transform> GetListEnemy()
    {
        // Casts an unrotated 20 by 20 box at the main camera's position against EnemyLayer and
        // returns the hit transforms; the list is empty when nothing is in range.
        return Physics2D.BoxCastAll(Camera.main.transform.position, new Vector2(20, 20), 0f,
            Vector3.forward,
            100, EnemyLayer).Select(s => s.transform).ToList();
    }
}
