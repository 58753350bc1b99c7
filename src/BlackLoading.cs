using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Full-screen black cover that hides a page change: Loading fades it in, runs the callback while
/// the screen is black, then fades it out and deactivates it. The fades run in unscaled time, so
/// they also work while the game is paused.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BlackLoading : MonoBehaviour
{
    public static BlackLoading Instance;

    [SerializeField] private float _fadeTime = 0.25f;

    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Called by PageManager in its Awake, before any page can ask for a loading; the cover starts
    /// hidden and clear.
    /// </summary>
    public void Init()
    {
        Instance = this;
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls made while a loading runs are not dropped: each fades from the current alpha and runs
    /// its own callback.
    /// </summary>
    public void Loading(Action callback)
    {
        gameObject.SetActive(true);
        // Last sibling, so the cover is drawn above every page and popup.
        transform.SetAsLastSibling();
        _canvasGroup.DOFade(1, _fadeTime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
        {
            callback.Invoke();
            _canvasGroup.DOFade(0, _fadeTime).SetEase(Ease.Linear).SetUpdate(true)
                .OnComplete(() => { gameObject.SetActive(false); });
        });
    }
}
