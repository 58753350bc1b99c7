/*
 * Flies a mini boss back and forth along x. On enable, and again whenever it gets within 0.1 of
 * its goal, it picks a random goal x on the far side of the target, between the target and the map
 * limit beyond it. Update moves toward that goal only while CanMove is set, stopping 0.5 short of
 * the gates. LookTarget separately rotates the body toward a point, mirroring the angle and render
 * tilt when the facing flips.
 */
using UnityEngine;

public class MiniBossFly : FlyBase
{
    public bool CanMove = true;

    [SerializeField]
    private Transform render;
    [SerializeField]
    private float renderAngleOffset;
    public float rotateSpeed = 10;

    /// <summary>
    /// Only the x component is ever set or read.
    /// </summary>
    private Vector3 TargetPos;
    private Enemy Controller;
    private Vector3 direction;
    private float angle;
    public override void Awake()
    {
        base.Awake();
        Controller = GetComponent<Enemy>();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // If there is still no target after asking the Enemy to refresh it, TargetPos keeps
        // whatever x it held before.
        if (TargetTrans == null) Controller.UpdateTarget();
        if (TargetTrans == null) return;
        // Example: boss at x 0, target at 3 and LimitRight at 8 give a goal somewhere in [3, 8],
        // past the target.
        if (TargetTrans.position.x > transform.position.x) TargetPos.x = Random.Range(TargetTrans.position.x, MapManager.Instance.LimitRight.position.x);
        else TargetPos.x = Random.Range(MapManager.Instance.LimitLeft.position.x, TargetTrans.position.x);

    }

    void Update()
    {
        if (CanMove)
        {
            AutoFly();
        }
    }
    public void LookTarget(bool smooth = true)
    {
        LookTarget(TargetTrans.position, smooth);
    }

    public void UpdateFacing()
    {
        UpdateFacing(TargetTrans.position);
    }
    /// <summary>
    /// The 0.1 dead zone keeps the facing from flipping back and forth while the target is nearly
    /// straight above or below.
    /// </summary>
    public void UpdateFacing(Vector3 pos)
    {
        if (pos.x - transform.position.x > 0.1f)
        {
            if (IsFacingLeft)
                SetFacingRight();
        }
        else if (transform.position.x - pos.x > 0.1f && !IsFacingLeft)
        {
            
            SetFacingLeft();
        }
    }
    public override void SetFacingRight()
    {
        base.SetFacingRight();
        // The render tilt is mirrored between the two facings: +renderAngleOffset to the right,
        // -renderAngleOffset to the left.
        render.localRotation = Quaternion.Euler(0, 0, renderAngleOffset);
    }
    public override void SetFacingLeft()
    {
        base.SetFacingLeft();
        render.localRotation = Quaternion.Euler(0, 0, -renderAngleOffset);
    }
    private void AutoFly()
    {
        // Move
        float moveDir = this.TargetPos.x - transform.position.x;
        bool lookRight = moveDir > 0;
        float distance = Mathf.Abs(moveDir);
        if (lookRight)
        {
            MoveToRight();
        }
        else MoveToLeft();
        if (distance < 0.1f)
        {
            if (TargetTrans.position.x > transform.position.x) TargetPos.x = Random.Range(TargetTrans.position.x, MapManager.Instance.LimitRight.position.x);
            else TargetPos.x = Random.Range(MapManager.Instance.LimitLeft.position.x, TargetTrans.position.x);
        }
        // Resets any rotation, so while CanMove is true an aim set by LookTarget earlier in the
        // frame does not last.
        transform.rotation = Quaternion.identity;
    }
    public void MoveToLeft()
    {
        if (!IsFacingLeft) SetFacingLeft();
        // The facing still flips even when the gate blocks movement.
        if (transform.position.x > MapManager.Instance.Gate1.transform.position.x + 0.5f)
            transform.position += Vector3.left * MoveSpeed * Time.deltaTime;
    }

    public virtual void MoveToRight()
    {
        // Unlike MoveToLeft, this sets the facing and render tilt on every call.
        SetFacingRight();
        if (transform.position.x < MapManager.Instance.Gate2.transform.position.x - 0.5f)
            transform.position += Vector3.right * MoveSpeed * Time.deltaTime;
    }
    public void LookTarget(Vector3 pos, bool smooth = true)
    {
        var prev = IsFacingLeft;
        UpdateFacing(pos);
        // When the facing flipped during this call, smoothing is dropped so the angle snaps rather
        // than lerping from the mirrored angle.
        smooth &= prev == IsFacingLeft;
        direction = pos - transform.position;
        // Facing left measures the angle against the left axis: a target at offset (-1, 1) gives
        // -45°, and (1, 1) facing right gives 45°. With smoothing, each frame closes
        // deltaTime*rotateSpeed of the gap, about 0.16 at 60 fps and a speed of 10.
        angle = IsFacingLeft ?
            (smooth ? Mathf.Lerp(angle, -Mathf.Atan2(direction.y, -direction.x) * Mathf.Rad2Deg,
            Time.deltaTime * rotateSpeed) : -Mathf.Atan2(direction.y, -direction.x) * Mathf.Rad2Deg) :
            (smooth ? Mathf.Lerp(angle, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg,
            Time.deltaTime * rotateSpeed) : Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

}
