/*
 * Extends the shared player attack behaviour for one character: the six normal attack overrides
 * defer to the base and add a slash sound, while the combo overrides spawn effect prefabs and
 * moving damage triggers whose damage scales Player.PlayerDam by combo bonuses. A Spine event
 * named by XxhDamName fires a projectile toward the facing side. Ulti swaps to "Skin2", sets the
 * static IsUlti flag and shakes the camera; ten seconds later, or on disable, ResetUlti restores
 * "Skin1", clears the flag and returns to Idle. RunUlti dashes the player across every enemy in a
 * box around the camera ten times, then puts it back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine;
using UnityEngine;

public class Player7Attack : PlayerAttackBase
{
    [SerializeField] GameObject                _crytalPrefab;
    [SerializeField] GameObject                _crytalAppearEffect;
    public           GameObject                EffectStartUltiPrefab;
    public           GameObject                EffectUltiTakehitPrefab;
    public           LayerMask                 EnemyLayer;
    public           Transform                 Trail;
    public           GameObject                HXEffectPrefab;
    public           GameObject                XXHEffectPrefab;
    /// <summary>
    /// Compared with each incoming Spine event's name, so it must match the event name authored in
    /// the animation data.
    /// </summary>
    private          string                    XxhDamName = "X-X-H-X_Dame";
    public           GameObject                XxhBullet;
    /// <summary>
    /// Static, so every instance shares it; Ulti sets it and ResetUlti clears it.
    /// </summary>
    public static    bool                      IsUlti = false;

    public override void Start()
    {
        base.Start();
        // Subscribing here lets StateOnEvent spawn a projectile on the XxhDamName key frame of any
        // animation on this skeleton.
        Ani.state.Event += StateOnEvent;
    }

    private void StateOnEvent(TrackEntry trackEntry, Spine.Event @event)
    {
        if (@event.Data.Name == XxhDamName)
        {
            // A negative x scale mirrors the sprite and sign -1 sends it left; velocityY 0 keeps
            // it level.
            if (Player.IsFacingLeft)
            {
                CreateXxhBullet(new Vector3(-0.8f, 0.8f, 0.8f), 0, -1);
            }
            else
            {
                CreateXxhBullet(new Vector3(0.8f, 0.8f, 0.8f), 0, 1);
            }
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Hidden on each enable, so a reused object starts without the trail that RunUlti shows.
        Trail.gameObject.SetActive(false);
    }

    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character7Slash);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character7Slash);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character7Slash);
    }

    public override void GroundAttack1()
    {
        base.GroundAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character7Slash);
    }

    public override void GroundAttack2()
    {
        base.GroundAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character7Slash);
    }

    public override void GroundAttack3()
    {
        base.GroundAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character7Slash);
    }


    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
        // Stored in DXLoopEffect, a base field, so the base class can reach the effect later.
        DXLoopEffect          = EffectManager.Instance.Spawner.Spawn(XXHEffectPrefab);
        DXLoopEffect.position = transform.position;
    }

    public override void DoHXAttackStart()
    {
        // Spawned before the base call, so DXLoopEffect is already set while base.DoHXAttackStart
        // runs.
        DXLoopEffect          = EffectManager.Instance.Spawner.Spawn(HXEffectPrefab);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }

    public override void DoDXAttack()
    {
        base.DoDXAttack();
        // Stopping the previous dash first keeps two DashAttackMove coroutines from moving the
        // player at once.
        if (_dashAttackMove != null) StopCoroutine(_dashAttackMove);
        _dashAttackMove = StartCoroutine(Player.DashAttackMove());
    }

    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        SetAnimation(0, "X-X-H-X_End", true);
        // Kept in AttackCoroutine so Ulti can stop this ending before it resets state.
        AttackCoroutine = StartCoroutine(EndXxhx(PlayerAnimationName.XXHXEndDuration));
    }

    public IEnumerator EndXxhx(float duration)
    {
        // Waits until something else sets CanSwitchAttack or duration passes, e.g. started at
        // Time.time 10 with duration 0.5, it ends by 10.5.
        Player.State.IsAttacking     = true;
        Player.State.CanSwitchAttack = false;
        var currTime = Time.time;
        yield return new WaitUntil(() => Player.State.CanSwitchAttack || Time.time - currTime >= duration);
        Player.State.CanSwitchAttack = true;
        // Clears the player's own IsUlti, which is separate from this class's static flag.
        Player.Rigid.gravityScale    = Player.DefaultGravity;
        Player.IsUlti                = false;
        SetAnimation(0, "Idle", true);
    }

    public override void DoHXAttack()
    {
        base.DoHXAttack();
    }

    public void CreateXxhBullet(Vector3 scale, float velocityY, int sign)
    {
        Transform go = EffectManager.Instance.Spawner.Spawn(XxhBullet);
        go.GetComponent<PlayerAttackTriggerFollowEffect>()
          .Init(Player.PlayerDam * GameData.ComboData.ComboXH.DamageBonus, GameData.ComboData.ComboDX.Value[0]);
        // Spawned half a unit above the player; x velocity is sign times the prefab's Speed, e.g.
        // Speed 10 and sign -1 give (-10, velocityY).
        go.position   = Player.Transform.position + Vector3.up * 0.5f;
        go.localScale = scale;
        var goMove = go.GetComponent<EffectMove>();
        goMove.Velocity = new Vector2(sign * goMove.Speed, velocityY);
    }

    public override void XXDAttack()
    {
        base.XXDAttack();
        // Dash attack is allowed at once, but CanSwitchAttack only returns after EndXXDAttack
        // waits XXDDuration.
        Player.State.IsAttacking     = false;
        Player.State.CanDashAttack   = true;
        SetAnimation(0, "X-X-D", false);
        StartCoroutine(EndXXDAttack());
    }

    public IEnumerator EndXXDAttack()
    {
        yield return new WaitForSeconds(PlayerAnimationName.XXDDuration);
        Player.State.IsAttacking     = false;
        Player.State.CanSwitchAttack = true;
    }

    public override void DoDXEffectAttack()
    {
        base.DoDXEffectAttack();
        // Ghosting and the dashing flag end when the hit lands, then one pooled bullet is fired
        // along the facing side.
        Player.Attack.AniGhost.ghostingEnabled = false;
        Player.State.IsDashing                 = false;
        Transform go = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player4XXDBullet);
        go.GetComponent<PlayerAttackTriggerFollowEffect>()
          .Init(Player.PlayerDam * GameData.ComboData.ComboDX.DamageBonus, GameData.ComboData.ComboDX.Value[0]);
        if (Player.IsFacingLeft)
        {
            go.position = Player.Transform.position + Vector3.up * 0.5f;
            go.localScale = new Vector3(-1, 1, 1);
            EffectMove goMove = go.GetComponent<EffectMove>();
            goMove.Velocity = new Vector2(-goMove.Speed, 0);
        }
        else
        {
            go.position   = Player.Transform.position + Vector3.up * 0.5f;
            go.localScale = new Vector3(1, 1, 1);
            var goMove = go.GetComponent<EffectMove>();
            goMove.Velocity = new Vector3(goMove.Speed, 0, 0);
        }
    }

    public override void Ulti()
    {
        // The flag and skin are set before base.Ulti, and any running attack coroutine such as
        // EndXxhx is stopped so its ending does not run.
        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter7);
        IsUlti = true;
        SetSkin("Skin2");
        SingletonBind<CameraController>.Instance.ShakeCameraBig();
        base.Ulti();
        if (AttackCoroutine != null) StopCoroutine(AttackCoroutine);
        EffectManager.Instance.Spawner.Spawn(EffectStartUltiPrefab).position = transform.position + Vector3.up;
        HideBackBg();
        AttackCoroutine = StartCoroutine(CourAttack1(1.2f));
        // Not stored in AttackCoroutine, so stopping attacks does not cancel the ten second
        // revert.
        StartCoroutine(ResetUlti(10));
    }

    private void SetSkin(string skinName)
    {
        Ani.skeleton.SetSkin(skinName);
        // Resetting slots and reapplying the state makes the new skin's attachments show at once.
        Ani.Skeleton.SetSlotsToSetupPose();
        Ani.AnimationState.Apply(Ani.Skeleton);
    }

    IEnumerator ResetUlti(float secondReset)
    {
        yield return new WaitForSeconds(secondReset);
        ResetUlti();
    }

    /// <summary>
    /// Spawns five crystals 0.3 seconds apart, each growing from zero to full scale in 0.2 seconds
    /// with an appear effect, then starts the follow-up attack.
    /// </summary>
    IEnumerator CreateCrytal()
    {
        Vector3          newV      = Vector3.zero;
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0; i < 5; i++)
        {
            var go = PlayerBulletManager.Instance.Spawner.Spawn(_crytalPrefab);
            newV.x = Random.Range(Camera.main.transform.position.x - 5, Camera.main.transform.position.x + 5);
            newV.y = Random.Range(Player.transform.position.y, Player.transform.position.y + 2);
            newV   = GetPosition(ref positions);
            go.position = newV;
            go.localScale = Vector3.zero;
            go.DOScale(Vector3.one, 0.2f);
            EffectManager.Instance.Spawner.Spawn(_crytalAppearEffect).position = newV;
            yield return new WaitForSeconds(0.3f);
        }

        HideBackBg();
        AttackCoroutine = StartCoroutine(CourAttack1(0));
    }

    /// <summary>
    /// Draws points within 5 units of the camera's x and up to 2 units above the player, redrawing
    /// while any stored point is closer than 1 unit; the accepted point is appended so later calls
    /// avoid it.
    /// </summary>
    Vector3 GetPosition(ref List<Vector3> l)
    {
        Vector3 newV       = Vector3.zero;
        Vector3 cV         = Camera.main.transform.position;
        Vector3 playerV    = Player.transform.position;
        newV.x = Random.Range(cV.x - 5, cV.x + 5);
        newV.y = Random.Range(playerV.y, playerV.y + 2);
        while (CheckPosition(ref l, newV))
        {
            newV.x = Random.Range(cV.x - 5, cV.x + 5);
            newV.y = Random.Range(playerV.y, playerV.y + 2);
        }
        l.Add(newV);
        return newV;
    }

    private bool CheckPosition(ref List<Vector3> l, Vector3 cV)
    {
        foreach (var v3 in l)
        {
            // Only x and y count, since both Vector3 values convert to Vector2.
            if (Vector2.Distance(v3, cV) < 1) return true;
        }
        return false;
    }

    IEnumerator RunUlti()
    {
        ActiveBlackBg();
        // Saved so the player returns here after dashing between enemies.
        var defaultPosition = Player.transform.position;
        Trail.gameObject.SetActive(true);
        Trail.position = transform.position;
        // Clearing drops points left from an earlier use, so no line is drawn from an old
        // position.
        Trail.GetChild(0).GetComponent<TrailRenderer>().Clear();
        yield return new WaitForSeconds(PlayerAnimationName.UltiDuration);
        SetAnimation(0, "Ulti_Test", true);
        // Each of ten sweeps re-queries targets; three enemies cost about 10 × (3 × 0.03 + 0.05) =
        // 1.4 seconds.
        for (int i = 0; i < 10; i++)
        {
            List<Transform> listEnemy = GetListEnemy();
            if (listEnemy.Count > 0)
            {
                foreach (var enemyPos in listEnemy)
                {
                    EffectManager.Instance.Spawner.Spawn(EffectUltiTakehitPrefab).position = enemyPos.position;
                    // Tag "E" is knocked down unless EnemyIndex is 9; tag "B" takes HitDam with
                    // false as its second argument.
                    if (enemyPos.CompareTag("E"))
                    {
                        var e = enemyPos.GetComponent<Enemy>();
                        if (e != null)
                        {
                            e.HitDam(SingletonBind<GameData>.Instance.CurrentPlayer.DamUlti);
                            if (e.EnemyIndex != 9) e.EnemyKnockdown(1);
                        }
                    }
                    else if (enemyPos.CompareTag("B"))
                    {
                        var e = enemyPos.GetComponent<BossController>();
                        if (e != null)
                        {
                            e.HitDam(SingletonBind<GameData>.Instance.CurrentPlayer.DamUlti, false);
                        }
                    }
                    // The 0.03 second tween matches the wait below, so the player reaches each
                    // target before the next.
                    Player.transform.DOMove(enemyPos.position, 0.03f);
                    SingletonBind<CameraController>.Instance.ShakeCameraBig();
                    yield return new WaitForSeconds(0.03f);
                }
            }
            yield return new WaitForSeconds(0.05f);
        }
        Player.transform.position = defaultPosition;
        Trail.gameObject.SetActive(false);
        HideBackBg();
        SetAnimation(0, "Ulti_End", false);
        yield return new WaitForSeconds(PlayerAnimationName.UltiEndDuration);
        AttackCoroutine = StartCoroutine(CourAttack1(0));
    }

    public List<Transform> GetListEnemy()
    {
       // Collects transforms of colliders on EnemyLayer from a 20 by 20 box cast at the camera; an
       // empty list means that sweep only waits.
       var a =  Physics2D.BoxCastAll(Camera.main.transform.position, new Vector2(20, 20), 0, Vector3.forward, 100, EnemyLayer).Select(s=>s.transform).ToList();
       return a;
    }

    private void ResetUlti()
    {
        SetSkin("Skin1");
        IsUlti = false;
        SetAnimation(0, "Idle", true);
    }

    /// <summary>
    /// Deactivation stops coroutines, so this revert keeps the skin and static flag from staying in
    /// ultimate state.
    /// </summary>
    private void OnDisable()
    {
        ResetUlti();
    }
}
