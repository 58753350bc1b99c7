using UnityEngine;

/// <summary>
/// Motor of the flying enemies and mini-bosses: follows the target of the Enemy on the same object
/// and flips the object's x scale to face left or right.
/// </summary>
public class FlyBase : MonoBehaviour
{
    public float MoveSpeed = 2f;

    public bool IsFacingLeft { get; protected set; }

    /// <summary>
    /// Always the owner's current target, so a target changed by the Enemy is seen at once.
    /// </summary>
    public Transform TargetTrans
    {
        get { return _owner.TargetTrans; }
    }

    private Enemy _owner;

    public virtual void Awake()
    {
        _owner = GetComponent<Enemy>();
    }

    public virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    public virtual void SetFacingLeft()
    {
        IsFacingLeft = true;
        var scale = transform.localScale;
        scale.x = -Mathf.Abs(scale.x);
        transform.localScale = scale;
    }

    public virtual void SetFacingRight()
    {
        IsFacingLeft = false;
        var scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x);
        transform.localScale = scale;
    }
}
