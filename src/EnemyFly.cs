/*
 * Flies an enemy back and forth across its target between two x bounds, alternating moving legs
 * with rests. OnEnable takes the bounds from the defence spawns or from the map gates, depending
 * on play mode. Update pauses while the controller attacks or takes a hit. Otherwise a timer
 * chooses between the moving branch, which flies to random points, and the resting branch, which
 * faces the target and may fire OnMoveComplete. ResetMove starts a new 3 second leg.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class EnemyFly : FlyBase
{
    public float RangAttack = 2;
    public float ViewDistance = 10; 
    public float MinDistance = 1;
    public float MaxDistance = 4;

    public Action OnMoveComplete; // trigger event to attack enemy when target near
    public bool IsMoving = false;
    public bool CanRandomTargetPos = false;
    public Vector3 TargetPos;

    public EnemyController Controller;
    private Vector3 oldTargetPos;
    
    // Raycast and Layer
    [Header("Layer check", order = 1)]
    public LayerMask PlayerMask;
    private Vector2 _raycastPointToCheckHold;
    private RaycastHit2D _holdHitStorage;
    private bool _seePlayer;
    private Vector3 _newPosition;

    private bool _isMoving = false;

    private float _checkDownDistance = 0.1f; // tweakable
    
    private float _countTimeMoving; 
    private Transform _trans;

    private float leftGate;
    private float rightGate;
    private PlayMode playMode;

    public override void Awake()
    {
        base.Awake();
        _trans = transform;
    }

    public override void Start()
    {
        base.Start();

        Controller = GetComponent<EnemyController>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        playMode = GameController.PlayMode;
        // A timer still at its default 0 goes negative here, so the first Update takes the resting
        // branch.
        _countTimeMoving -= Time.deltaTime;
        if (playMode == PlayMode.Defence)
        {
            leftGate = DefenseModeController.Instance.LeftSpawn.transform.position.x;
            rightGate = DefenseModeController.Instance.RightSpawn.transform.position.x;
            // This is the int overload of Random.Range, so the starting x is a whole number from
            // -5 to 4.
            TargetPos = new Vector3(UnityEngine.Random.Range(-5,5), _trans.position.y, 0);
        }
        else
        {
            // Gates are inset by 0.5 here and by another 0.5 when a point is picked, so Gate1 at
            // -10 allows picks no lower than -9.
            leftGate = MapManager.Instance.Gate1.transform.position.x+0.5f;
            rightGate = MapManager.Instance.Gate2.transform.position.x-0.5f;
            TargetPos = TargetTrans.position;
        }
    }

    // update is called once per frame
    public void Update()
    {

        if(Controller.State.IsAttaking || Controller.State.IsTakeHit) return;
        
        // Near means within 9 units on x of Controller.TargetTrans, while the points below are
        // drawn around TargetTrans.
        Controller.State.IsNearTarget = Math.Abs(transform.position.x - Controller.TargetTrans.position.x) <= 9;
        
        if (_countTimeMoving >= 0)
        {
            if (CanRandomTargetPos)
            {
                CanRandomTargetPos = false;
                oldTargetPos = _trans.position;
                
                if (playMode == PlayMode.Defence)
                {
                    // The side follows the previous point: an enemy right of it picks between
                    // leftGate and the target. For example, x 3, previous point 1, leftGate -8 and
                    // target 0 give a new x in -8..0.
                    float rangePosition = _trans.position.x > TargetPos.x ? leftGate : rightGate;
                    float randomPosX = (_trans.position.x > TargetPos.x
                                        ? UnityEngine.Random.Range(rangePosition, TargetTrans.position.x)
                                        : UnityEngine.Random.Range(TargetTrans.position.x, rangePosition));
                    TargetPos = new Vector3(randomPosX, _trans.position.y, 0);
                }
                else
                {
                    // Each leg crosses the target. A previous point right of the target gives a
                    // range from the left bound to the target; otherwise the range runs from the
                    // target to the right bound.
                    float minGate = TargetPos.x > TargetTrans.position.x? leftGate +0.5f: TargetTrans.position.x;
                    float maxGate = TargetPos.x > TargetTrans.position.x? TargetTrans.position.x : rightGate-0.5f;
                    TargetPos = new Vector3( UnityEngine.Random.Range(minGate,maxGate), _trans.position.y, 0);
                    
                }
                
                if (TargetPos.x < oldTargetPos.x)
                {
                    SetFacingLeft();
                }
                else
                {
                    SetFacingRight();
                }
            }
            _trans.position = Vector2.MoveTowards(_trans.position, TargetPos, Time.deltaTime * 3);
            
            if (Mathf.Abs(_trans.position.x - TargetPos.x) <= 0.01f)
            {
                // Within 0.01 on x counts as arrived, so the next frame picks a new point.
                CanRandomTargetPos = true;
            }
            _countTimeMoving -= Time.deltaTime;
        }
        else // dung yen
        {
            // Reset to 0, the timer sends the next frame into the moving branch for one frame;
            // only ResetMove gives a full 3 second leg.
            _countTimeMoving = 0;
            _trans.DOKill();
            CanRandomTargetPos = true;
            if (TargetPos.x < oldTargetPos.x)
            {
                SetFacingLeft();
            }
            else
            {
                SetFacingRight();
            }
            if (Controller.EType == EnemyType.Enemy4)
            {
                if (playMode == PlayMode.Defence && OnMoveComplete != null)
                {
                    if (TargetTrans.position.x > _trans.position.x)
                    {
                        SetFacingRight();
                    }
                    else
                    {
                        SetFacingLeft();
                    }
                    OnMoveComplete();
                }

                // Outside defence mode, an Enemy4 fires only when the target is on a diagonal,
                // then returns so the move is not reset; every other Enemy4 path ends in
                // ResetMove.
                if(playMode != PlayMode.Defence && CaculatorAngle()){
                    if (TargetTrans.position.x > _trans.position.x)
                    {
                        SetFacingRight();
                    }
                    else
                    {
                        SetFacingLeft();
                    }
                    OnMoveComplete();
                    return;
                }

                ResetMove();
            }
            else
            {
                if (OnMoveComplete != null && Controller.State.IsNearTarget)
                {
                    OnMoveComplete();
                }
            }
            
            
        }
    }

    /// <summary>
    /// Gives the unsigned angle from the right axis, from 0 to 180, and is true in the 30–60 or
    /// 120–150 bands. For example, offset (1,1) gives 45 and (-1,1) gives 135, but (1,0) gives 0.
    /// </summary>
    private bool CaculatorAngle()
    {
        Vector3 targetPos = TargetTrans.position - transform.position;
        Vector2 bulletForwardDir = Vector2.right;

        float angleInDeg = Vector2.Angle(bulletForwardDir, targetPos);

        return (angleInDeg >= 30 && angleInDeg <= 60) || (angleInDeg >= 120 && angleInDeg <= 150);
    }
    
    public void ResetMove()
    {
        _trans.DOKill();
        CanRandomTargetPos = true;
        _countTimeMoving = 3f;
        Controller.Ani.SetRunState();
    }
}
