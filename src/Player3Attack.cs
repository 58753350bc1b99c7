/*
 * Adds the third character's behaviour to the PlayerAttackBase hooks. It gives slash sounds to
 * jump and ground attacks, and its own loop effects to the skill hooks. DoHXAttack does not call
 * the base hook and drives its own animation and timer. Ulti runs SpawnUlti3, which darkens the
 * background, allows rotation, stops any running attack timer and starts Player3UltiEnd. After the
 * ulti duration it switches to a looping animation.
 */
using System.Collections;
using UnityEngine;

public class Player3Attack : PlayerAttackBase
{
    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character3Slash);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character3Slash);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character3Slash);
    }

    public override void GroundAttack1()
    {
        base.GroundAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character3Slash);
    }

    public override void GroundAttack2()
    {
        base.GroundAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character3Slash);
    }

    public override void GroundAttack3()
    {
        base.GroundAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character3Slash);
    }

    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player3SkillLoop);
        DXLoopEffect.position = transform.position;
    }

    public override void DoHXAttackStart()
    {
        // This uses Player3HoldXLoop where the other characters spawn StartSkillEffect.
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player3HoldXLoop);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }

    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        SetAnimation(0, "X-X-H-X_End", false, false, 0);
        AttackCoroutine = StartCoroutine(CourAttack1(PlayerAnimationName.XXHXEndDuration));
    }

    public override void DoHXAttack()
    {
        // The base hook is not called here, so the animation and the CourAttack2 timer are set
        // directly. The timer is twice XHEndDuration, so 0.5 gives 1.0 s.
        SetAnimation(0, "X-H_End", true, false, 0);
        AttackCoroutine = StartCoroutine(CourAttack2(PlayerAnimationName.XHEndDuration * 2));
        Player.Player3HoldXAttack();
    }

    public override void XXDAttack()
    {
        base.XXDAttack();
        StartCoroutine(Player.DashWithDam());
    }

    public override void Ulti()
    {
        base.Ulti();
        StartCoroutine(SpawnUlti3(PlayerAnimationName.UltiDuration));
    }

    public IEnumerator SpawnUlti3(float duration)
    {
        ActiveBlackBg();
        Player.CanRotateOnAttack = true ;
        // This stops a pending timer started by DoXXHXEnd or DoHXAttack so it does not keep
        // running during the ulti.
        if (AttackCoroutine != null)
        {
            StopCoroutine(AttackCoroutine);
        }        
        // Player3UltiEnd starts at once and runs in parallel with the wait below.
        StartCoroutine(Player.Player3UltiEnd());
        
        yield return new WaitForSeconds(duration);
        // After the wait, Ani switches to Ulti_Loop_1 and keeps looping it.
        Ani.loop = true;
        Ani.AnimationName = "Ulti_Loop_1";
    }
}
