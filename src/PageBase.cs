/*
 * Base class for pages. It adds an optional CanvasGroup fade and, when UseBack is set, registers a
 * BackButtonEvent that calls OnBackButtonClick, which hides the page by default. Awake must run
 * before Show or Hide, because both rely on the components it adds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class PageBase : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    [SerializeField] private bool _useFade;
    [SerializeField]
    public bool _isUseNormalBackground = true; // sg ko dung nen de true 
    
    public bool UseBack = true;



    public virtual void Awake()
    {
        if (_useFade)
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            if (_canvasGroup == null)
            {
                // A CanvasGroup is added only when none exists, so _canvasGroup is non-null
                // whenever _useFade was set at Awake.
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

        if (UseBack)
        {
            var backEvent = gameObject.AddComponent<BackButtonEvent>();
            backEvent.BackEvent = new UnityEvent();
            backEvent.BackEvent.AddListener(OnBackButtonClick);
        }
    }

    public virtual void OnBackButtonClick()
    {
        Hide();
    }

    public virtual void Show(Action callback = null)
    {
        Debug.Log("bg的显示与隐藏:--------------------------------------------"+_isUseNormalBackground + " ------------------"+ this.transform.name);
        // Each shown page sets the shared menu background to its own _isUseNormalBackground value.
        PageManager.Instance.BackgroundMenu.SetActive(_isUseNormalBackground);

        gameObject.SetActive(true);
        if (_useFade)
        {
            // The fade starts at half alpha rather than zero. SetUpdate(true) makes it ignore
            // Time.timeScale, so it still plays while the game is paused.
            _canvasGroup.alpha = 0.5f;
            _canvasGroup.DOFade(1, 0.3f).SetEase(Ease.Linear).SetUpdate(true);
        }

        if (UseBack)
        {
            BackButtonController.AddBack(GetComponent<BackButtonEvent>());
        }
    }

    public virtual void Hide()
    {
        if (_useFade)
        {
            // With fading, deactivation waits for the 0.3 s fade to end. The back event is removed
            // right away in either case.
            _canvasGroup.DOFade(0, 0.3f).SetEase(Ease.Linear).SetUpdate(true)
                .OnComplete(() => { gameObject.SetActive(false); });
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (UseBack)
        {
            BackButtonController.RemoveBack(GetComponent<BackButtonEvent>());
        }
    }
}
