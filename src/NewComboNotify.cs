/*
 * Shows a combo notice: one child of "List" is made visible, the panel pops in and fades in, waits
 * two seconds, then slides up and fades out before invoking the caller's callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewComboNotify : MonoBehaviour
{
    private Vector3 _defaultPosition;
    [SerializeField]
    private Sprite[] ultimateIcons;
    private void Awake()
    {
        // Captured once in Awake, before any animation moves the panel, so every run can start
        // from this position.
        _defaultPosition = GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// Thể hiện view Combo 
    /// </summary>
    public void ViewNewCombo(int index, int heroID, Action callback = null)
    {
        RunAnimation(callback);
        Transform _lists = transform.Find("List");
        // Only the child at index stays active. When index is the last child, its combo image gets
        // ultimateIcons[heroID]; with 4 children, index 3 gets the hero icon, while index 1 is
        // just shown.
        for (int i = 0; i < _lists.childCount; i++)
        {
            var item = _lists.GetChild(i);
            if (i == index && i == _lists.childCount - 1)
            {
                var uimage = item.GetComponent<ViewComboItem>()._objCombo.GetComponentInChildren<Image>();
                uimage.sprite = ultimateIcons[heroID];
            }
            item.gameObject.SetActive(i == index);
        }
    }
    
    /// <summary>
    /// thực hiện chạy animation hiển thị
    /// </summary>
    private void RunAnimation(Action callback = null)
    {
        var newComboCanvasGroup = GetComponent<CanvasGroup>();
        var newComboRect = GetComponent<RectTransform>();
        newComboCanvasGroup.gameObject.SetActive(true); //active object
        
        // Killing running tweens first lets a new notice restart cleanly instead of fighting a
        // half-finished fade or move.
        newComboCanvasGroup.DOKill(); //kill sequence
        newComboRect.DOKill();
        newComboRect.localScale = new Vector3(1, 0); //reset scale
        newComboRect.DOScale(1, 0.3f); //scale
        newComboCanvasGroup.alpha = 0; //reset alpha
        newComboCanvasGroup
            .DOFade(1, 0.5f)//fade
            .OnComplete(() =>
            {
                newComboRect.DOAnchorPosY(30, 0.3f, false).SetRelative().SetDelay(2); // set anchor move
                newComboCanvasGroup.DOFade(0, 0.3f)
                    .OnComplete(() =>
                    {
                        newComboCanvasGroup.gameObject.SetActive(false);
                        callback?.Invoke();
                    }) .SetDelay(2);
            });
        // Runs immediately, before any tween plays, so the relative 30-unit move always starts
        // from the Awake position.
        newComboRect.anchoredPosition = _defaultPosition;
    }
}
