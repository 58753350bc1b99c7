/*
 * Panel for the premium upgrade. Its buy button and a panel-wide button both open a store page,
 * and it shrinks and hides its close button when shown inside an active PackGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;

public class PremiumPack : MonoBehaviour
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Button buyPanel;
    /// <summary>
    /// Listeners are removed before adding, so repeated Init calls leave one handler per button;
    /// buyPanel is wired only when buyButton is assigned.
    /// </summary>
    public void Init(UnityEngine.Events.UnityAction closeCallback)
    {
        if (this.closeButton != null)
        {
            this.closeButton.onClick.RemoveAllListeners();
            this.closeButton.onClick.AddListener(closeCallback);
        }
        if (buyButton)
        {
            buyButton.onClick.RemoveAllListeners();
            buyPanel.onClick.RemoveAllListeners();

            buyButton.onClick.AddListener(OnClickBuyButton);
            buyPanel.onClick.AddListener(OnClickBuyButton);
        }
    }

    void OnDisable()
    {
        // Stops SetScale if it is still waiting, so it cannot re-enable the Image later.
        StopAllCoroutines();
    }

    /// <summary>
    /// Inside an active PackGroup the close button is hidden and the panel is shown at 80% scale;
    /// otherwise it is full size with its close button.
    /// </summary>
    void OnEnable()
    {
        if (PackGroup.Instance != null && PackGroup.Instance.gameObject.activeInHierarchy)
        {
            if (closeButton != null) closeButton.gameObject.SetActive(false);
            transform.localScale = Vector3.one * 0.8f;
        }
        else
        {
            if (closeButton != null) closeButton.gameObject.SetActive(true);
            transform.localScale = Vector3.one;
        }


    }

    /// <summary>
    /// Hides the background Image for 0.3 seconds at 80% scale, then shows it again.
    /// </summary>
    IEnumerator SetScale()
    {
        var img = gameObject.GetComponent<Image>();
        img.enabled = false;
        transform.localScale = Vector3.one * 0.8f;
        yield return Yielder.Get(0.3f);
        transform.localScale = (Vector3.one * 0.8f);
        img.enabled = true;
    }
   
    private void OnClickBuyButton()
    {
        
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        Application.OpenURL("market://details?id=com.solbeno.overdrivepremium");
    }

}
