/*
 * Moves a saw along waypoints only while the player is within 14 units horizontally. Waypoints
 * come from an attached DOTweenPath in Awake or from ActivePath. Update flips _isActive, showing
 * the first child and starting an endless speed-based tween on SawObj, or killing it and hiding
 * the child when the player leaves range.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class SawControl : MonoBehaviour
{
    public Vector3[] Paths;
    public Transform SawObj;
    public bool IsClosePath;
    
    public float MoveSpeed = 1f;
    
    private Transform _trans;
    private bool _isActive;

    private Transform _player;
    
    private void Awake()
    {
        _trans = transform;
        var c1 = GetComponent<DOTweenPath>();
        if (c1 != null)
        {
            Paths = c1.wps.ToArray();
        }
        
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void Start()
    {
        _player = PlayerController.Instance.transform;
    }

    private void OnEnable()
    {
        // Resetting makes the next in-range Update restart the tween that OnDisable killed.
        _isActive = false;
    }

    public void ActivePath(Vector3[] path)
    {
        SawObj.position = transform.position;
        Paths = path;

        // Killing first stops two tweens driving SawObj at once.
        if (_isActive)
        {
            SawObj.transform.DOKill();
            ActiveObj();
        }
    }
    
    private void Update()
    {
        if (Mathf.Abs(_trans.position.x - _player.position.x) < 14)
        {
            if (!_isActive)
            {
                ActiveObj();
                return;
            }
        }
        else if (_isActive)
        {
            _isActive = false;
            SawObj.DOKill();
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void ActiveObj()
    {
        _isActive = true;
        transform.GetChild(0).gameObject.SetActive(true);
        
        // A zero or negative speed leaves the saw shown but still.
        if (MoveSpeed <= 0) return;

        if (Paths == null || Paths.Length == 0) return;
        
        SawObj.transform.position = Paths[0];
        
        if (IsClosePath)
        {
            // Closing the path sends the saw from the last waypoint back to the first; the branch
            // below runs back and forth instead.
            SawObj.DOPath(Paths, MoveSpeed, pathMode: PathMode.TopDown2D)
                .SetSpeedBased(true)
                .SetLoops(-1).SetOptions(true, AxisConstraint.None).SetEase(Ease.Linear);
            return;
        }
        
        SawObj.DOPath(Paths, MoveSpeed, pathMode: PathMode.TopDown2D)
            .SetSpeedBased(true)
            .SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
    }

    private void OnDisable()
    {
        SawObj.DOKill();
    }
}
