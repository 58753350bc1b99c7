/*
 * Each time the object is enabled, snaps its scale to zero and tweens it back to the scale
 * captured in Awake after a delay, with SetUpdate(true) so it ignores Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;

public class ZoomInOnEnable : MonoBehaviour
{
    private Vector3 _defaultScale;

    [SerializeField]
    private Ease _ease = Ease.OutBack;
    [SerializeField]
    private float _duration = 0.5f;
    [SerializeField]
    private float _delay = 0.1f;

    private void Awake()
    {
        _defaultScale = transform.localScale;
    }

    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform
            .DOScale(_defaultScale, _duration)
            .SetEase(Ease.OutBack)
            .SetDelay(_delay)
            .SetUpdate(true);
    }
}
