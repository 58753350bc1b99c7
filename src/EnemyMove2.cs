/*
 * Delays turning around. While the target is behind, it holds both move flags off and counts up.
 * After 1 second it applies the width-based turn in DoUpdateFacing.
 */
using UnityEngine;

public class EnemyMove2 : EnemyMove
{
    [Header("Delay Flip")]
    [SerializeField] private int _canFlip = 0;
    [SerializeField] private float _countTimeToFlip = 0;

    public override void UpdateFacing()
    {
        _canFlip = CheckUpdateFacing();
        if(_canFlip != 0)
        {
            CanMoveLeft = false;
            CanMoveRight = false;
            _countTimeToFlip+= Time.deltaTime;
            if (_countTimeToFlip >= 1f)
            {
                DoUpdateFacing();
            }
        }
    }
    public int CheckUpdateFacing()
    {
        // 1 means the target is to the right while facing left, and -1 the reverse. A result of 0
        // also resets the flip timer, which happens only once facing already matches.
        if (Controller.TargetTrans.position.x > transform.position.x && IsFacingLeft)
        {
            return 1;
        }
        else if (transform.position.x > Controller.TargetTrans.position.x && !IsFacingLeft)
        {
            return -1;
        }
        _countTimeToFlip = 0;
        return 0;
    }

    public void DoUpdateFacing()
    {
        if (Controller.TargetTrans.position.x - transform.position.x > RayBoundsRectangle.width)
        {
            if(IsFacingLeft)
            SetFacingRight();
        }
        else if (transform.position.x - Controller.TargetTrans.position.x > RayBoundsRectangle.width && !IsFacingLeft)
        {
            SetFacingLeft();
        }
    }
}
