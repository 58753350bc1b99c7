/*
 * Cycles tips on a CanvasGroup: each tip waits delay, fades in over fadeDuration, stays for
 * lifeTime, fades out, and then the next tip starts. With the defaults, 1 + 1 + 15 + 1 gives 18 s
 * per tip.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TipAndTricks : MonoBehaviour
{
    [SerializeField] private float delay = 1;
    [SerializeField] private float fadeDuration = 1;
    [SerializeField] private float lifeTime = 15;

    public TipAndTrickData data;
    [SerializeField] private TextMeshProUGUI content;
    [SerializeField] private CanvasGroup fader;

    /// <summary>
    /// Holds whichever stage is running, so a single Kill on disable or on Show Next stops the
    /// whole chain.
    /// </summary>
    private Tween tween;
    void OnEnable()
    {
        ShowNextTipAndTrick();
    }

    private void OnDisable()
    {
        tween.Kill();
    }

    [ContextMenu("Show Next")]
    public void ShowNextTipAndTrick()
    {
        tween.Kill();
        fader.alpha = 0;
        content.text = data.GetRandomContent();
        tween = DOTweenModuleUI.DOFade(fader, 1, fadeDuration)
            .OnComplete(() =>
            {
                tween = DOVirtual.DelayedCall(lifeTime, () =>
                {
                    tween = DOTweenModuleUI.DOFade(fader, 0, fadeDuration).OnComplete(ShowNextTipAndTrick)
                        .SetUpdate(true);
                })
                    .SetUpdate(true);
            })
            .SetDelay(delay)
            .SetUpdate(true);
    }
}
