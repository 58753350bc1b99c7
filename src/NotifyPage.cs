/*
 * Shows a short text notice that pops in over 0.3 s, stays for three seconds, then shrinks away
 * and deactivates itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotifyPage : MonoBehaviour
{
    public Text TxtContent;
    public RectTransform RectView;

    public static NotifyPage Instance;

    public void ShowNotify(string content)
    {
        TxtContent.text = content;
        gameObject.SetActive(true);

        RectView.localScale = Vector3.zero;
        RectView.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        // A second tween on the same scale, delayed 3 s, shrinks the view to zero and deactivates
        // the object when done.
        RectView.DOScale(0, 0.3f).SetDelay(3).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
