/*
 * Puts text on this object's UI Text and destroys the whole GameObject one second later. A second
 * Show call replaces the text but not the timer, so the first call's countdown still ends the
 * popup.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIHUDPopup : MonoBehaviour
{
    private Text textContent;

    private void Awake()
    {
        textContent = GetComponent<Text>();
    }

    private IEnumerator ShowContinue(string content)
    {
        textContent.text = content;
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    public void Show(string content)
    {
        StartCoroutine(ShowContinue(content));
    }
}
