/*
 * Fades the alpha of the attached Image with coroutines, keeping its colour: FadeIn activates the
 * object and goes from 0 to 1, FadeOut waits, goes from 1 to 0 and then deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class IEFadeImage : MonoBehaviour
{
    Image img;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// Fade in
    /// </summary>
    public Coroutine FadeIn(float duration, Action callback = null)
    {
        // Awake has not run if the object was never active, so the Image may still need fetching.
        if (img == null)
            img = GetComponent<Image>();
        if (!img.gameObject.activeSelf)
            img.gameObject.SetActive(true);
        return StartCoroutine(IEFadeTo(img, 0, 1, duration, callback: callback));
    }

    /// <summary>
    /// Fade Out
    /// </summary>
    public Coroutine FadeOut(float delayTime, float duration, Action callback = null)
    {
        return StartCoroutine(IEFadeTo(img, 1, 0, duration, delayTime, () =>
        {
            img.gameObject.SetActive(false);
            callback?.Invoke();
        }));
    }

    /// <summary>
    /// Fade Coroutine
    /// </summary>
    public System.Collections.IEnumerator IEFadeTo(Image img, float froA, float toA, float duration, float delayTime = 0f, Action callback = null)
    {
        // With no image the coroutine ends at once and the callback is never called.
        if (img == null)
        {
            yield break;
        }
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        var elapse = 0f;
        var froColor = img.color;
        var toColor = img.color;
        froColor.a = froA;
        toColor.a = toA;
        // Alpha follows elapsed/duration, so 0.25 s into a 0.5 s fade-in gives 0.5; a zero
        // duration skips the loop and the target is set directly.
        while (elapse < duration)
        {
            elapse += Time.deltaTime;
            img.color = Color.Lerp(froColor, toColor, elapse / duration);
            yield return null;
        }
        img.color = toColor;
        callback?.Invoke();
    }
}
