/*
 * Walks a ground mini boss each frame while its BossController is alive. A ledge probe first stops
 * movement toward a drop, then one of three modes moves it: following the target, fleeing from it,
 * or wandering to random x goals. The run animation plays while it moves and the idle animation
 * when it is blocked.
 */
using UnityEngine;

[RequireComponent(typeof(BossController))]
public class MiniBossMove : MoveBase
{
    public enum MoveType
    {
        FollowTarget = 100,
        HideTarget = 200,
        Random = 300,
    }
    public MoveType moveType;
    public bool CanMove = true;
    EnemyAnimation enemyAnimation;
    private Enemy controller;
    
    private Vector2 _raycastPointToCheckHold;
    private RaycastHit2D _holdHitStorage;
    /// <summary>
    /// Length of the downward ground probe, measured from the bottom edge of RayBoundsRectangle.
    /// </summary>
    private float _checkDownDistance = 0.1f;

    private Vector2 rayOriginPoint;
    private Vector3 randomTargetPos;
    public override void Awake()
    {
        base.Awake();
        controller = GetComponent<BossController>();
        enemyAnimation = GetComponent<EnemyAnimation>();
    }
    public override void Update()
    {
        // A dead boss skips the base update, the ledge probe and all movement.
        if (!controller.IsLive) return;
        base.Update();
        // Runs before AutoMove so that a ledge found this frame already blocks this frame's step.
        CheckHold();
        AutoMove();
    }

    public virtual void UpdateFacing()
    {
        UpdateFacing(controller.TargetTrans.position);
    }
    public virtual void UpdateFacing(Vector3 pos)
    {
        // The dead zone is one ray-bounds width, so a target within that distance either side
        // leaves the facing unchanged.
        if (pos.x - transform.position.x > RayBoundsRectangle.width)
        {
            if (IsFacingLeft)
                SetFacingRight();
        }
        else if (transform.position.x - pos.x > RayBoundsRectangle.width)
        {
            if (!IsFacingLeft)
                SetFacingLeft();
        }
    }

    private void OnEnable()
    {
        CastRaysToTheSides(true);
        randomTargetPos = transform.position;
        // The goal is kept 0.5 inside each map limit: limits of -10 and 10 give a random x in
        // [-9.5, 9.5].
        randomTargetPos.x = Random.Range(MapManager.Instance.LimitLeft.position.x + 0.5f, MapManager.Instance.LimitRight.position.x - 0.5f);
    }

    public void AutoMove()
    {
        if (!CanMove) return;
        switch (moveType)
        {
            // Faces the target, then runs toward it if that side is open, otherwise idles.
            case MoveType.FollowTarget:
                UpdateFacing();
                if (IsFacingLeft)
                {
                    if (CanMoveLeft)
                    {
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.left * MoveSpeed * Time.deltaTime);
                    }
                    else enemyAnimation.SetIdleState();
                }
                else
                {
                    if (CanMoveRight)
                    {
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.right * MoveSpeed * Time.deltaTime);
                    }
                    else enemyAnimation.SetIdleState();
                }
                break;
            case MoveType.HideTarget:
                // Moves away from the target and falls back to the other side when blocked. A
                // delta of exactly 0 takes the else branch, which tries right first.
                var xDeltaHideTarget = controller.TargetTrans.position.x - transform.position.x;
                if (xDeltaHideTarget > 0)
                {
                    if (CanMoveLeft)
                    {
                        SetFacingLeft();
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.left * MoveSpeed * Time.deltaTime);
                    }
                    else
                    if (CanMoveRight)
                    {
                        SetFacingRight();
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.right * MoveSpeed * Time.deltaTime);
                    }
                    else enemyAnimation.SetIdleState();
                }
                else
                {
                    if (CanMoveRight)
                    {
                        SetFacingRight();
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.right * MoveSpeed * Time.deltaTime);
                    }
                    else if (CanMoveLeft)
                    {
                        SetFacingLeft();
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.left * MoveSpeed * Time.deltaTime);
                    }
                    else enemyAnimation.SetIdleState();
                }
                break;
            case MoveType.Random:
                UpdateFacing(randomTargetPos);
                if (IsFacingLeft)
                {
                    if (CanMoveLeft)
                    {
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.left * MoveSpeed * Time.deltaTime);
                    }
                    else enemyAnimation.SetIdleState();
                }
                else
                {
                    if (CanMoveRight)
                    {
                        enemyAnimation.SetRunState();
                        transform.Translate(Vector3.right * MoveSpeed * Time.deltaTime);
                    }
                    else enemyAnimation.SetIdleState();
                }
                // && binds tighter than ||, so a new goal is drawn on arrival within 0.1, or when
                // blocked in the facing direction.
                if (Mathf.Abs(transform.position.x - randomTargetPos.x) < 0.1f || IsFacingLeft && !CanMoveLeft || !IsFacingLeft && !CanMoveRight)
                {
                    randomTargetPos = transform.position;
                    randomTargetPos.x = Random.Range(MapManager.Instance.LimitLeft.position.x + 0.5f, MapManager.Instance.LimitRight.position.x - 0.5f);
                }
                break;
        }
    }

    /// <summary>
    /// A single ray goes down from the front bottom corner. It can only turn an allowed move off
    /// and never sets a flag back to true.
    /// </summary>
    private void CheckHold()
    {
        _raycastPointToCheckHold.y = RayBoundsRectangle.yMin;
        if (IsFacingLeft)
        {
            _raycastPointToCheckHold.x = RayBoundsRectangle.xMin;
            _holdHitStorage = Physics2D.Raycast(_raycastPointToCheckHold, Vector2.down, _checkDownDistance, GroundMask);
            // A missed raycast returns a hit whose collider is null, which marks the edge as a
            // drop.
            if (CanMoveLeft) CanMoveLeft = _holdHitStorage.collider != null;
        }
        else
        {
            _raycastPointToCheckHold.x = RayBoundsRectangle.xMax;
            _holdHitStorage = Physics2D.Raycast(_raycastPointToCheckHold, Vector2.down, _checkDownDistance, GroundMask);
            if (CanMoveRight) CanMoveRight = _holdHitStorage.collider != null;
        }
    }
}
