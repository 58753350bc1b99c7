/*
 * Attack moves for another playable character built on PlayerAttackBase; most of them add a slash
 * sound or a loop effect after the base behaviour. The hold-attack ending is a bounce sequence.
 * RunEndXXHX watches each frame for a landing under heavy gravity and starts Player5XXHXEndAttack,
 * which plays a slam and bounces the player up again; the two share count and isWait. The dash
 * attack and ultimate replace the base behaviour with their own timed coroutines that set and
 * later clear the attack flags.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Player5Attack : PlayerAttackBase
{
    public GameObject Player5Ulti;
    /// <summary>
    /// Landing slams done in the current bounce sequence; written by both end coroutines.
    /// </summary>
    private int count;


    /// <summary>
    /// True while a slam is playing, so RunEndXXHX starts only one slam per landing.
    /// </summary>
    public bool isWait;

    public override void DoAttackXXHXLoop()
    {
        base.DoAttackXXHXLoop();
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player5HoldXLoop);
        DXLoopEffect.position = transform.position;
    }

    public override void DoXXHXEnd()
    {
        base.DoXXHXEnd();
        // Launches the player up at 30 units per second to begin the bounce. Any previous
        // AttackCoroutine is stopped so only one end sequence runs.
        Player.Rigid.velocity = new Vector2(0, 30);
        Player.State.CanMoveOnAttack = true;
        if (AttackCoroutine != null)
            StopCoroutine(AttackCoroutine);
        AttackCoroutine = StartCoroutine(RunEndXXHX());
    }

    public IEnumerator RunEndXXHX()
    { 
        Player.IsLockDashAndJump = true;
        Player.Attack.CheckRemoveEffectLoopPlayer2();
        Player.UseAttackGravity = false;
        count = 0;
        isWait = false;
        while (count < 4)
        {
            // Reapplied every frame so the player falls fast between bounces.
            Player.Rigid.gravityScale = 10f;

            // A landing counts once the player is grounded and no longer rising. Landings at count
            // 0, 1 and 2 each start a slam; once count is 3 the coroutine restores default gravity
            // and ends.
            if (Player.Rigid.velocity.y <= 0 && Player.IsGround && !isWait)
            {
                isWait = true;
                if (count < 3)
                {
                    StartCoroutine(Player5XXHXEndAttack());
                }
                else
                {
                    Player.Rigid.gravityScale = Player.DefaultGravity;
                    yield break;
                }
                
            }

            yield return null;
        }
        
        Player.IsLockDashAndJump = false;
        Player.Rigid.gravityScale = Player.DefaultGravity;
        Player.ResetCombo();

    }
 
    public IEnumerator Player5XXHXEndAttack()
    {
        Player.State.CanMoveOnAttack = false;
        SingletonBind<CameraController>.Instance.ShakeCameraSmall();
        SetAnimation(0, PlayerAnimationName.XXHXEnd, false, true, PlayerAnimationName.XXHXEndDuration);
        yield return new WaitForSeconds(PlayerAnimationName.XXHXEndDuration);
        Player.State.CanMoveOnAttack = true;
        // After the first two slams the player bounces up again at 30 units per second. The third
        // slam (count 2) ends the move and releases every lock and flag the sequence set.
        if (count < 2)
        {
            Player.Rigid.velocity = new Vector2(0, 30);
            SetAnimation(0, PlayerAnimationName.XXHXLoop, true);
        }
        else
        {
            Player.IsLockDashAndJump = false;
            Player.State.CanMoveOnAttack = false;
            Player.Rigid.gravityScale = Player.DefaultGravity;
            Player.IsUlti = false;
            Player.State.IsAttacking = false;
            Player.State.CanSwitchAttack = true;
            Player.UseAttackGravity = true;
            Player.ResetCombo();
        }

        // Advanced only after the slam finishes; until then isWait keeps RunEndXXHX from starting
        // another.
        count++;
        isWait = false;
    }

    public override void JumpAttack1()
    {
        base.JumpAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character5Slash);
    }

    public override void JumpAttack2()
    {
        base.JumpAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character5Slash);
    }

    public override void JumpAttack3()
    {
        base.JumpAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character5Slash);
    }

    public override void GroundAttack1()
    {
        base.GroundAttack1();
        SoundController.PlaySoundEffect(SoundController.Instance.Character5Slash);
    }

    public override void GroundAttack2()
    {
        base.GroundAttack2();
        SoundController.PlaySoundEffect(SoundController.Instance.Character5Slash);
    }

    public override void GroundAttack3()
    {
        base.GroundAttack3();
        SoundController.PlaySoundEffect(SoundController.Instance.Character5Slash);
    }
    public override void DoHXAttackStart()
    {
        DXLoopEffect = EffectManager.Instance.Spawner.Spawn(EffectManager.Instance.Player5HoldXLoop);
        DXLoopEffect.position = transform.position;
        base.DoHXAttackStart();
    }
 
    public override void DoDXAttack()
    {
        // Replaces the base dash attack: stops any earlier loop and marks the player as attacking
        // until DXAttackLoop ends.
        if (_dashAttackMove != null)
            StopCoroutine(_dashAttackMove);
        Player.State.CanSwitchAttack = false;
        Player.State.IsAttacking = true;
        _dashAttackMove = StartCoroutine(DXAttackLoop());
    }

    IEnumerator DXAttackLoop()
    {
        SetAnimation(0, PlayerAnimationName.DX, true);
        // The looping animation is held for three times its length, e.g. 0.5 s gives 1.5 s, before
        // the flags are released.
        yield return new WaitForSeconds(PlayerAnimationName.DXDuration*3);
        Player.State.IsAttacking = false;
        Player.State.CanSwitchAttack = true;
    }

    public override void DoHXAttack()
    {
        SetAnimation(0, PlayerAnimationName.XHEnd, true);
        // Starts CourAttack2 with a delay 0.15 s shorter than the XHEnd animation's duration.
        AttackCoroutine = StartCoroutine(CourAttack2(PlayerAnimationName.XHEndDuration -0.15f));
    }
    public override void XXDAttack()
    {
        base.XXDAttack();
        StartCoroutine(Player.DashWithDam2());
      
    }
   
    public override void Ulti()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.UltimateCharacter5);
        // Does not call the base Ulti; SpawnUlti sets the flags, shows the background and resets
        // the attack itself.
        StartCoroutine(SpawnUlti(PlayerAnimationName.UltiDuration));

    }

    public IEnumerator SpawnUlti(float duration)
    {
        Player.State.IsAttacking = true;
        Player.State.CanSwitchAttack = false;
        ActiveBlackBg();
        if (AttackCoroutine != null)
            StopCoroutine(AttackCoroutine);
        // Runs on its own, so the damage effect appears 2.64 s in while SpawnUlti waits out the
        // full duration.
        StartCoroutine(SpawnUltiEffect());
        SetAnimation(0, PlayerAnimationName.Ulti, false); 
        
        yield return new WaitForSeconds(duration);
        Player.Attack.HideBackBg();
        ResetAttack();
    }
    
    public IEnumerator SpawnUltiEffect()
    {
        yield return new WaitForSeconds(2.64f);
         var Effect = EffectManager.Instance.Spawner.Spawn(Player5Ulti);
         // Centred where the player stands when the effect spawns, not where the ultimate began,
         // and given the current player's ultimate damage.
         Effect.transform.position = transform.position;
         var EffectCheck = Effect.GetComponent<PlayerCicleCastCheck>();
         EffectCheck.Init(SingletonBind<GameData>.Instance.CurrentPlayer.DamUlti, 4.5f);
    }
}
