/*
 * Plays named animations on an enemy's Spine SkeletonAnimation. A lock turns name changes into
 * no-ops until it is released. Every state method goes through SetAnimation, where the lock is
 * checked, except SetDoubleAttack1State, which plays a list in sequence through the SetAnimations
 * coroutine. LockAnimation schedules UnlockAnimation with Invoke, and unlocking drops straight
 * back into the move loop through SetRunState.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class EnemyAnimation : MonoBehaviour
{
    [SerializeField] private bool lockAnim;
    public bool IsFly;
    public bool IsRun;
    public SkeletonAnimation Ani;
    public MeshRenderer Render;
    
    public bool CanKnockDown = true;
    public bool CanTakeHit = true;
    public bool LockAnim
    {
        get => lockAnim;
        private set => lockAnim = value;
    }
    
    public void LockAnimation(float duration)
    {
        LockAnim = true;
        Invoke(nameof(UnlockAnimation), duration);
    }
    
    /// <summary>
    /// Locks for the summed lengths of the named animations and returns that total; for example,
    /// lengths 0.5 and 0.8 give a 1.3 second lock. An empty list gives 0, which schedules the
    /// unlock with no delay.
    /// </summary>
    public float LockAnimation(params string[] animNames)
    {
        LockAnim = true;
        var duration = 0f;
        for (int i = 0; i < animNames.Length; i++)
            duration += GameHelper.GetAnimationLeng(Ani, animNames[i]);
        Invoke(nameof(UnlockAnimation), duration);
        return duration;
    }
    
    public void UnlockAnimation()
    {
        // The flag is cleared first because SetRunState goes through SetAnimation, which returns
        // early while still locked.
        LockAnim = false;
        SetRunState();
    }

    private void OnEnable()
    {
        if (Render == null) Render = GetComponentInChildren<MeshRenderer>();
        
        // Reading Render.material gives this renderer its own material copy, so the colour is not
        // written into a shared asset.
        if (Render != null && Render.material != null)
        {
            this.Render.material.SetColor("_Black", Color.black);
        }
        else
        {
            Debug.LogError("Enemy MeshRenderer is NULL!");
        }
    }

    public void SetIdleState()
    {
        if (this.Ani == null)
            this.Ani = this.GetComponentInChildren<SkeletonAnimation>();
        
        if (this.Ani == null)
        {
            Debug.LogWarning("[EnemyAnimation] Null Ani");
            return;
        }

        if (this.Ani.AnimationName == null)
        {
            Debug.LogWarning("[EnemyAnimation] Null AnimationName");
            return;
        }
        
        this.SetAnimation("Idle",true);
    }
    
    public void SetRunState()
    {
        // Priority is Run, then MoveFly, then Moving, and all three loop.
        if (IsRun)
        {
            this.SetAnimation("Run",true);
            return;
        }

        if (IsFly)
        {
            this.SetAnimation("MoveFly",true);
            return;
        }
        
        this.SetAnimation("Moving",true);
    }

    public void SetMovingState()
    {
        this.SetAnimation("Moving",true);
    }

    public void SetAttackState()
    {
        this.SetAnimation("Attack",false);
    }
    public void SetAttack1State()
    {
        this.SetAnimation("Attack_01",false);
    }
    public void SetDieState()
    {
        // Each name is looked up first so a missing animation is skipped; when both exist,
        // Knockdown is set last and is the one that plays.
        if(Ani.Skeleton.Data.FindAnimation("Die") != null)
            this.SetAnimation("Die",false);
        if(Ani.Skeleton.Data.FindAnimation("Knockdown") != null)
            this.SetAnimation("Knockdown",false);
    }
    public void SetKnockdownState()
    {
        this.SetAnimation("Knockdown",false);
    }
    
    public void SetTakeHitState()
    {
        this.SetAnimation("TakeHit",false);
    }
    
    public void SetBlockState()
    {
        this.SetAnimation("Block",false);
    }
    public void SetDoubleAttack1State()
    {
        this.SetAnimations("Attack_01","Attack_01");
    }
    
    public void SetJumpState()
    {
        this.SetAnimation("JumpUp",false);
    }

    public void SetJumpState1()
    {
        this.SetAnimation("Jump",false);
    }
    public void SetAttackSide()
    {
        this.SetAnimation("AttackSide",false);
    }
    
    public void SetJumpBack()
    {
        this.SetAnimation("JumpBack",false);
    }
    
    public void SetJumpAttack()
    {
        this.SetAnimation("JumpAttack",false);
    }

    public void SetAnimation(string animName, bool loop, int trackIndex = 0)
    {
        if(LockAnim) return;
        
        // loop is assigned first because assigning AnimationName starts the animation with the
        // current loop value.
        this.Ani.loop = loop;
        this.Ani.AnimationName = animName;
    }

    public void SetAnimations(params string[] animNames)
    {
        // Unity cannot start a coroutine on an inactive object, so the sequence is dropped while
        // the enemy is hidden.
        if(!this.gameObject.activeInHierarchy) return;
        StartCoroutine(setAnimations(animNames));
    }
    
    public System.Collections.IEnumerator setAnimations(string[] animNames)
    {
        // The lock is checked only once, here. Later names bypass SetAnimation, keep whatever loop
        // value is already set, and are not stopped by a lock taken mid-sequence.
        if(LockAnim) yield break;
        for (int i = 0; i < animNames.Length; i++)
        {
            this.Ani.AnimationName = animNames[i];
            yield return Yielder.Get(GameHelper.GetAnimationLeng(Ani, animNames[i]));
        }
    }
}
