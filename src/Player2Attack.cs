/*
 * Adds the second character's behaviour to the PlayerAttackBase hooks. Jump and ground attacks add
 * a slash sound after the base hook. The skill hooks spawn loop effects into DXLoopEffect, and the
 * dash attack restarts a single dash-move coroutine. Ulti darkens the background, then plays a
 * sound and shakes the camera together after 0.7 s. At the full ulti duration it resets the player
 * and hides the background.
 */
using System.Collections;
using UnityEngine;

public class Player2Attack : PlayerAttackBase
{
    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character2Slash);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character2Slash);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character2Slash);
    }

    public override void GroundAttack1()
    {
        base.GroundAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character2Slash);
    }

    public override void GroundAttack2()
    {
        base.GroundAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character2Slash);
    }

    public override void GroundAttack3()
    {
        base.GroundAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character2Slash);
    }


    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
        // The loop effect is spawned after the base hook and replaces any transform already held
        // in DXLoopEffect.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player3SkillLoop);
        DXLoopEffect.position = transform.position;
    }

    public override void DoHXAttackStart()
    {
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.StartSkillEffect);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }

    public override void DoDXAttack()
    {
        base.DoDXAttack();
        // The previous dash coroutine is stopped so repeated DoDXAttack calls never run two
        // DashAttackMove coroutines at once.
        if (_dashAttackMove != null)
        {
            StopCoroutine(_dashAttackMove);
        }
        _dashAttackMove = StartCoroutine(Player.DashAttackMove());
    }

    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        SetAnimation(0, "X-X-H-X_End", false, false, 0);
        AttackCoroutine = StartCoroutine(CourAttack1(PlayerAnimationName.XXHXEndDuration));
        
    }

    public override void DoHXAttack()
    {
        base.DoHXAttack();
        Player.Player2HoldXAttack();
    }

    public override void XXDAttack()
    {
        base.XXDAttack();
        StartCoroutine(Player.DashWithDam());
    }

    public override void Ulti()
    {
        // The 0.7 s sound delay matches the delay in SharkCam, so the sound and the shake start
        // together. Both start before base.Ulti runs.
        StartCoroutine(PlaySoundUlti(0.7f, SoundController.Instance.UltimateCharacter2));
        ActiveBlackBg();
        base.Ulti();
        StartCoroutine(SpawnUlti2(PlayerAnimationName.UltiDuration));
        StartCoroutine(SharkCam());
    }

    public IEnumerator SharkCam()
    {
        yield return new WaitForSeconds(0.7f);
        SingletonBind<CameraController>.Instance.ShakeCameraBig();
    }

    public IEnumerator SpawnUlti2(float duration)
    {
        yield return new WaitForSeconds(duration);
        // The reset and the hiding of the background happen on the same frame here.
        ResetAfterUlti();
        HideBackBg();
    }
}
