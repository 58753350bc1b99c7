using DG.Tweening;
using UnityEngine;

/// <summary>
/// The "fight" banner shown when a map's waves start: it pops in, holds, fades out and hides
/// itself again.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class FightNotify : MonoBehaviour
{
    public void RunAnimation()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        var rect = GetComponent<RectTransform>();
        gameObject.SetActive(true);

        // Killing the running tweens first lets a new wave restart the banner without an old
        // callback hiding it.
        canvasGroup.DOKill();
        rect.DOKill();
        rect.localScale = Vector3.one * 2;
        rect.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.3f).OnComplete(() =>
        {
            // Holds for one second, then fades out over 0.3 s and deactivates.
            canvasGroup.DOFade(0, 0.3f).SetDelay(1f).OnComplete(() => { gameObject.SetActive(false); });
        });
    }
}
