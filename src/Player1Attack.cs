/*
 * Adds the first character's own behaviour to the attack hooks inherited from PlayerAttackBase.
 * Most overrides call the base hook and then add a sound, an effect spawn or a coroutine.
 * DoDXEffectAttack ends the dash and fires a moving damage trigger in the facing direction. Ulti
 * starts two timers at once: one resets the player after the full ulti duration, and the other
 * rains falling projectiles for two seconds around the camera before it hides the black
 * background.
 */
using System.Collections;
using UnityEngine;

public class Player1Attack : PlayerAttackBase
{
    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Attack3);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Attack3);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Attack3);
    }

    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
    }

    public override void DoHXAttackStart()
    {
        // The effect is placed before the base hook runs. Storing it in DXLoopEffect replaces any
        // reference already held there.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.StartSkillEffect);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }

    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        SetAnimation(0, "X-X-H-X_End", false, false, 0);
        // The handle is kept in AttackCoroutine so other code can stop it, as SpawnUlti3 in
        // Player3Attack does.
        AttackCoroutine = StartCoroutine(CourAttack1(PlayerAnimationName.XXHXEndDuration));
        SoundController.PlaySoundEffect(SoundController.Instance.Attack1);
    }

    public override void DoHXAttack()
    {
        base.DoHXAttack();
        Player.Player1HoldXAttack();
    }


    public override void XXDAttack()
    {
        base.XXDAttack();
        StartCoroutine(Player.DashWithDam());
    }

    public override void DoDXEffectAttack()
    {
        base.DoDXEffectAttack();
        // Ghosting and the dashing flag are cleared first, so the dash is over when the trigger
        // fires.
        Player.Attack.AniGhost.ghostingEnabled = false;
        Player.State.IsDashing = false;
        
        var trans = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.DashTrigger);

        // Damage is the player's damage scaled by ComboDX.DamageBonus, so PlayerDam 100 with a
        // bonus of 1.5 gives 150. The second value is the first entry of ComboDX.Value.
        trans.GetComponent<PlayerAttackTriggerFollowEffect>()
            .Init(Player.PlayerDam * GameData.ComboData.ComboDX.DamageBonus,GameData.ComboData.ComboDX.Value[0],false);
        
        // Both branches start the trigger at the player. Facing left mirrors it with scale x -1
        // and sends it at -Speed; otherwise it uses scale 1 and +Speed.
        if (Player.IsFacingLeft)
        {
            trans.position = Player.Transform.position;
            trans.localScale = new Vector3(-1, 1, 1);
            var move = trans.GetComponent<EffectMove>();
            move.Velocity = new Vector2(-move.Speed, 0);
        }
        else
        {
            trans.position = Player.Transform.position;
            trans.localScale = new Vector3(1, 1, 1);
            var move = trans.GetComponent<EffectMove>();
            move.Velocity = new Vector2(move.Speed, 0);
        }
    }

    public override void Ulti()
    {
        base.Ulti();
        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter1);
        // The two timers run in parallel. With UltiDuration 2, the rain starts at 1.4 s and the
        // reset comes at 2 s.
        StartCoroutine(SpawnUlti1(PlayerAnimationName.UltiDuration));
        StartCoroutine(SpawnUlti12(PlayerAnimationName.UltiDuration * 0.7f));
        ActiveBlackBg();
    }


    public IEnumerator SpawnUlti1(float duration)
    {
        yield return new WaitForSeconds(duration);
        ResetAfterUlti();
    }

    public IEnumerator SpawnUlti12(float duration)
    {
        yield return new WaitForSeconds(duration);
        var effect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player1Ulti);
        effect.transform.position = transform.position;

        float startTime = Time.time;
        // Each pass spawns one projectile and then waits 0.02 to 0.06 s, so two seconds give
        // roughly 33 to 100 projectiles.
        while (Time.time - startTime < 2)
        {
            var bul = PlayerBulletManager.Instance.Spawner.Spawn(PlayerBulletManager.Instance.Player1SkillStartPrefab);
            
            // X is a random offset within 5 units of the camera, and y is 6 units above it. Z is
            // forced to 0 to keep the projectile on the 2D plane.
            Vector3 pos = Camera.main.transform.position + new Vector3(Random.Range(-5f, 5f),6);
            
            pos.z = 0;
            bul.GetComponent<Player1Ulti>().Init(pos);
            yield return new WaitForSeconds(Random.Range(0.02f, 0.06f));
        }
        // The background stays dark until the rain loop finishes, which can be after the reset in
        // SpawnUlti1.
        HideBackBg();
    }
}
