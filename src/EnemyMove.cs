/*
 * Walks a ground enemy toward its target. Update runs base.Update, then CheckHold, then AutoMove,
 * and only while the controller is alive and not taking a hit. The side raycasts stop the enemy
 * when the target is directly ahead, and CheckHold stops it at a ledge. AutoMove turns it, moves
 * it, switches between run and idle, and sets the controller's IsNearTarget. TargetTag is "P" when
 * the target is the player's transform and "T" otherwise, matching the tags bullets check.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(EnemyAnimation))]
public class EnemyMove : MoveBase
{
    [HideInInspector] public EnemyController Controller;

    public bool CanMove = true;

    // Raycast and Layer
    [Header("Layer check", order = 1)]
    public LayerMask PlayerMask;

    private Vector2 _raycastPointToCheckHold;
    private RaycastHit2D _holdHitStorage;
    private bool _seePlayer;
    private EnemyAnimation _animation;
    private float _checkDownDistance = 0.1f; // tweakable

    public bool LockFacing;
    public string TargetTag;

    public override void Awake()
    {
        base.Awake();
        Controller = GetComponent<EnemyController>();
    }

    /// <summary>
    /// Controller is already set here, since Unity runs Awake before OnEnable on the same object.
    /// </summary>
    void OnEnable()
    {
        LockFacing = false;
        if (Controller.TargetTrans == GameController.PlayerTrans)
        {
            TargetTag = "P";
        }
        else
        {
            TargetTag = "T";
        }
    }

    public override void Start()
    {
        base.Start();
        _animation = GetComponent<EnemyAnimation>();
    }

    // update is called once per frame
    public override void Update()
    {
        if(!Controller.IsLive || Controller.State.IsTakeHit) return;
        
        base.Update();
        // CheckHold runs after base.Update and before AutoMove, so a ledge can clear the move
        // flags that AutoMove reads in the same frame.
        CheckHold();
        AutoMove();
    }

    private Vector2 rayOriginPoint;
    public override void CastRaysToTheSides(bool bothDir = false)
    {
        if (Controller.TargetTrans == GameController.PlayerTrans)
        {
            TargetTag = "P";
        }
        else
        {
            TargetTag = "T";
        }

        // horizontal rays
        this.StartPointCast.x = this.RayBoundsRectangle.center.x;
        this.StartPointCast.y = this.RayBoundsRectangle.yMin;

        this.EndPointCast.x = this.RayBoundsRectangle.center.x;
        this.EndPointCast.y = this.RayBoundsRectangle.yMax;
		
        // Only the flag for the facing side is reset to true here.
        if (IsFacingLeft)
        {
            CanMoveLeft = true;
            // Rays reach RayOffsetX past the bounds' edge; for example, width 1 and offset 0.5
            // give a 1.0 ray from the centre line.
            var raysOffsetLengthX = this.RayBoundsRectangle.width / 2f + RayOffsetX;
			
            for (var i = 0; i < 2; i++)
            {
                // With two rays, i/(2-1) gives t of 0 and 1, so one ray starts at the bottom of
                // the bounds and one at the top.
                rayOriginPoint = Vector2.Lerp(this.StartPointCast, this.EndPointCast, i / (float)(2 - 1));
                BelowHitsStorage[i] = RaycastBase.RayCast(rayOriginPoint, Vector2.left, raysOffsetLengthX,
                    PlayerMask, Color.blue);
                if(BelowHitsStorage[i].collider != null && BelowHitsStorage[i].collider.tag.Equals(TargetTag))
                {
                    CanMoveLeft = false;
                    // Returning skips the base cast once the target blocks the way.
                    return;
                }
            }
        }
        else
        {
            CanMoveRight = true;
            var raysOffsetLengthX = this.RayBoundsRectangle.width / 2f + RayOffsetX;

            for (var i = 0; i < 2; i++)
            {
                rayOriginPoint = Vector2.Lerp(this.StartPointCast, this.EndPointCast, i / (float)(2 - 1));
                BelowHitsStorage[i] = RaycastBase.RayCast(rayOriginPoint, Vector2.right, raysOffsetLengthX,
                    PlayerMask, Color.blue);
                if(BelowHitsStorage[i].collider != null && BelowHitsStorage[i].collider.tag.Equals(TargetTag))
                {
                    CanMoveRight = false;
                    return;
                }
            }
        }
        
        base.CastRaysToTheSides();
    }

    public virtual void UpdateFacing()
    {
        if (Controller == null) Controller = GetComponent<EnemyController>();
        
        // Turns only when the target is more than one bounds width away on x, and never while
        // LockFacing is set. For example, with width 1, a target 0.8 to the right leaves facing
        // alone, while 1.2 turns it right.
        if (Controller.TargetTrans.position.x - transform.position.x > RayBoundsRectangle.width)
        {
            if (!LockFacing && IsFacingLeft)
            {
                SetFacingRight();
            }
        }
        else if (transform.position.x - Controller.TargetTrans.position.x > RayBoundsRectangle.width && !LockFacing && !IsFacingLeft)
        {
            SetFacingLeft();
        }
    }

    public void AutoMove()
    {
            UpdateFacing();
            if (!CanMove) return;
            if (IsFacingLeft)
            {
                if (CanMoveLeft)
                {
                    // Translate moves in local space by default; SetRunState is called every frame
                    // and does nothing while the animation is locked.
                    transform.Translate(Vector3.left * MoveSpeed * Time.deltaTime);
                    _animation.SetRunState();
                }else if (!Controller.State.IsAttaking)
                {
                    _animation.SetIdleState();
                }
            }
            else
            {
                if (CanMoveRight)
                {
                    transform.Translate(Vector3.right * MoveSpeed * Time.deltaTime);
                    _animation.SetRunState();
                }
                else if (!Controller.State.IsAttaking)
                {
                    _animation.SetIdleState();
                }
            }

        // Near means within RayOffsetX + 1 on x, for example 1.5 for an offset of 0.5.
        if (Mathf.Abs(Transform.position.x - Controller.TargetTrans.position.x) <= RayOffsetX+1)
        {
            Controller.State.IsNearTarget = true;
        }
        else
        {
            Controller.State.IsNearTarget = false;
        }
    }

    private void CheckHold()
    {
        _raycastPointToCheckHold.y = RayBoundsRectangle.yMin;
        if (IsFacingLeft)
        {
            _raycastPointToCheckHold.x = RayBoundsRectangle.xMin;
            _holdHitStorage = Physics2D.Raycast(_raycastPointToCheckHold, Vector2.down, _checkDownDistance, GroundMask); // by default, cast to only platform
            // Only clears a flag that is set: no ground under the leading bottom corner blocks
            // moving that way.
            if(CanMoveLeft?_holdHitStorage.collider == null:false)
            {
                CanMoveLeft = false;
            }
        }
        else
        {
            _raycastPointToCheckHold.x = RayBoundsRectangle.xMax;
            _holdHitStorage = Physics2D.Raycast(_raycastPointToCheckHold, Vector2.down, _checkDownDistance, GroundMask); // by default, cast to only platform
            if(CanMoveRight?_holdHitStorage.collider == null:false)
            {
                CanMoveRight = false;
            }
        }
    }
}
