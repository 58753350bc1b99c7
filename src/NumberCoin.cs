/*
 * Each time the object is enabled, its RectTransform drops from y 200 back to the y recorded in
 * Awake over 0.3 s.
 */
using DG.Tweening;
using UnityEngine;

public class NumberCoin : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rect;
    private Vector2 _defaultAnchor;
    private void Awake()
    {
        _defaultAnchor = _rect.anchoredPosition;
    }

    private void OnEnable()
    {
        _rect.DOKill(); //Kill sequence
        // Only y is reset; x keeps its current value.
        _rect.anchoredPosition = new Vector2(_rect.anchoredPosition.x,200);
        _rect.DOAnchorPosY(_defaultAnchor.y, 0.3f);
    }
}
