/*
 * A health bar with a trailing bar. UpdateProgress shows the object and snaps the front bar's x
 * scale to the new value, with no clamping. Update eases the delayed bar toward it and hides the
 * whole bar 2 seconds after the last update.
 */
using UnityEngine;

public class EnemyHpBar : MonoBehaviour
{

    [SerializeField] private Transform _progressTrans;
    [SerializeField] private Transform _progressTransDelay;
    private Vector3 _scale;
    private Vector3 _scaleDelay;

    private bool _isRunning = false;
    private float _startTime;
    private void Awake()
    {
        this._scale = _progressTrans.localScale;
        this._scaleDelay = _progressTransDelay.localScale;
    }

    public void UpdateProgress(float value)
    {
        // Activating first runs Awake on the first show, so the cached scales exist before they
        // are written.
        gameObject.SetActive(true);
        _startTime = Time.time;
        _scale.x = value;
        _progressTrans.localScale = this._scale;
        _isRunning = true;
    }

    private void Update()
    {
        if (_isRunning)
        {
            // Closes about 8·dt of the gap each frame; for example, from 1 to 0.5 at 60 fps it
            // settles in roughly 28 frames, then snaps.
            _scaleDelay.x = Mathf.Lerp(_scaleDelay.x, _scale.x, Time.deltaTime * 8);
            _progressTransDelay.localScale = _scaleDelay;
            if (Mathf.Abs(_scale.x - _scaleDelay.x) < 0.01f)
            {
                _isRunning = false;
                _progressTransDelay.localScale = _scale;
            }
        }

        if (Time.time - _startTime > 2)
        {
            gameObject.SetActive(false);
        }
    }
}
