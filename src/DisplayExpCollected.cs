/*
 * Shows a "+N" experience label for half a second each time the collect-exp event fires, and on
 * game start hides the label and shows the combo panel; listeners are added in Start and removed
 * in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DisplayExpCollected : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtExpCollected;

    [SerializeField] private RecommendCombo panel;

    private void Start()
    {
        EventDispatcher.AddListener(EventKey.OnCollectExp, ShowText);
        EventDispatcher.AddListener(EventKey.OnStartGame, ResetState);
      
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnCollectExp, ShowText);
        EventDispatcher.RemoveListener(EventKey.OnStartGame, ResetState);
    }
    private void ResetState()
    {
        txtExpCollected.gameObject.SetActive(false);
     
        panel.gameObject.SetActive(true);
    }
    void ShowText(object value)
    {
        // StopShow runs up to its first yield at once, so StopAllCoroutines cancels any pending
        // EndShow before the new one starts, and each pickup restarts the half-second timer.
        StartCoroutine(StopShow());
        int Cost = Convert.ToInt32(value);
        txtExpCollected.gameObject.SetActive(true);
        txtExpCollected.text = "+"+Cost+" 经验";
        StartCoroutine(EndShow(txtExpCollected.gameObject));
    }

    IEnumerator EndShow(GameObject txtExpClone)
    {
        yield return new WaitForSeconds(.5f);
        txtExpClone.SetActive(false);
    }

    IEnumerator StopShow()
    {
        StopAllCoroutines();
        txtExpCollected.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
    }
}
