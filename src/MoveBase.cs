using UnityEngine;

/// <summary>
/// Ground motor of the walking enemies and mini-bosses. Each frame it looks for ground under its
/// body box and for walls on the facing side, which sets CanMoveLeft and CanMoveRight; the derived
/// motors then walk at MoveSpeed. Facing flips the object's x scale.
/// </summary>
public class MoveBase : RaycastBase
{
    [Header("Speed")]
    [SerializeField] private float speed = 2f;
    /// <summary>
    /// Extra speed as a share of the base speed, applied by SetMoveSpeed: 1 doubles it.
    /// </summary>
    public float SpeedRate;
    public float MoveSpeed { get; set; }

    /// <summary>
    /// Size and centre of the body in the object's local space: the box the rays are cast around.
    /// </summary>
    [Header("Body")]
    [SerializeField] private Vector2 bodySize = Vector2.one;
    [SerializeField] private Vector2 bodyOffset = new Vector2(0f, 0.5f);

    [Header("Raycast")]
    public LayerMask GroundMask;
    /// <summary>
    /// How far past the side of the body the side rays reach.
    /// </summary>
    public float RayOffsetX = 0.1f;
    [SerializeField] private float groundCheckDistance = 0.1f;

    public bool CanMoveLeft { get; set; }
    public bool CanMoveRight { get; set; }
    public bool IsGround { get; protected set; }

    /// <summary>
    /// The body box in world space, worked out on every read, so it follows the object even while
    /// the motor is disabled.
    /// </summary>
    public Rect RayBoundsRectangle
    {
        get
        {
            var center = Transform.TransformPoint(bodyOffset);
            var scale = Transform.lossyScale;
            var width = bodySize.x * Mathf.Abs(scale.x);
            var height = bodySize.y * Mathf.Abs(scale.y);
            return new Rect(center.x - width / 2f, center.y - height / 2f, width, height);
        }
    }

    protected Transform Transform;
    protected Vector2 StartPointCast;
    protected Vector2 EndPointCast;
    /// <summary>
    /// Hits of the last fan of rays; the derived motors reuse it for their own rays.
    /// </summary>
    protected RaycastHit2D[] BelowHitsStorage;

    private const int RaysCount = 2;
    /// <summary>
    /// Rays start this far above the bottom of the body, so the side rays do not meet the
    /// floor the body stands on.
    /// </summary>
    private const float SkinWidth = 0.02f;
    private Vector2 _rayOrigin;

    public virtual void Awake()
    {
        Transform = transform;
        BelowHitsStorage = new RaycastHit2D[RaysCount];
    }

    public virtual void Start()
    {
        SetMoveSpeed();
    }

    public virtual void Update()
    {
        CastRaysBelow();
        CastRaysToTheSides();
    }

    public void SetMoveSpeed()
    {
        MoveSpeed = speed + speed * SpeedRate;
    }

    public void SetFacingLeft()
    {
        IsFacingLeft = true;
        var scale = Transform.localScale;
        scale.x = -Mathf.Abs(scale.x);
        Transform.localScale = scale;
    }

    public void SetFacingRight()
    {
        IsFacingLeft = false;
        var scale = Transform.localScale;
        scale.x = Mathf.Abs(scale.x);
        Transform.localScale = scale;
    }

    /// <summary>
    /// Casts from the bottom to the top of the bounds on the facing side, or on both sides, and
    /// blocks that way when a ray meets ground within RayOffsetX of the body.
    /// </summary>
    public virtual void CastRaysToTheSides(bool bothDir = false)
    {
        var bounds = RayBoundsRectangle;
        StartPointCast.x = bounds.center.x;
        StartPointCast.y = bounds.yMin + SkinWidth;
        EndPointCast.x = bounds.center.x;
        EndPointCast.y = bounds.yMax;
        var rayLength = bounds.width / 2f + RayOffsetX;

        if (bothDir || IsFacingLeft)
        {
            CanMoveLeft = !CastSide(Vector2.left, rayLength);
        }
        if (bothDir || !IsFacingLeft)
        {
            CanMoveRight = !CastSide(Vector2.right, rayLength);
        }
    }

    private bool CastSide(Vector2 direction, float rayLength)
    {
        for (var i = 0; i < RaysCount; i++)
        {
            _rayOrigin = Vector2.Lerp(StartPointCast, EndPointCast, i / (float)(RaysCount - 1));
            BelowHitsStorage[i] = RayCast(_rayOrigin, direction, rayLength, GroundMask, Color.red);
            if (BelowHitsStorage[i].collider != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Short rays down from both bottom corners; the body is grounded when either meets ground.
    /// </summary>
    private void CastRaysBelow()
    {
        var bounds = RayBoundsRectangle;
        var isGround = false;
        for (var i = 0; i < RaysCount; i++)
        {
            _rayOrigin.x = Mathf.Lerp(bounds.xMin, bounds.xMax, i / (float)(RaysCount - 1));
            _rayOrigin.y = bounds.yMin + SkinWidth;
            BelowHitsStorage[i] = RayCast(_rayOrigin, Vector2.down, SkinWidth + groundCheckDistance, GroundMask, Color.yellow);
            if (BelowHitsStorage[i].collider != null)
            {
                isGround = true;
            }
        }
        IsGround = isGround;
    }
}
