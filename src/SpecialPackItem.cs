/*
 * Generic base for purchasable pack cards whose data derives from BasePackData. Init stores the
 * data, wires the close and buy buttons and fills in local prices. Buying goes through UnityIap;
 * on success, non-consumable packs are recorded as owned and the button switches to an Owned
 * state. Subclasses override OnPurchaseSuccess to grant their rewards and then call the base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

using Sydelio.Common;

public class SpecialPackItem<T> : MonoBehaviour where T : BasePackData
{
    [SerializeField]
    private Image mainBg;
    [SerializeField]
    private Text priceOriginText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text savePercentText;
    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Button closeButton;

    public T Data { get; private set; }

    /// <summary>
    /// Null data logs an error and leaves Data unset. The buy handler is attached only for
    /// consumables or for packs not yet owned.
    /// </summary>
    public void Init(T data, UnityAction closeCallback)
    {
        if (data == null)
        {
            Debug.LogError("[PackItem] Init fall! null data");
            return;
        }
        Data = data;

        if (closeButton)
        {
            closeButton.onClick.AddListener(closeCallback);
        }

        if (data.productType == ProductType.Consumable ||
            !PrefData.IsOwnedPack(data.key))
        {
            buyButton.onClick.AddListener(OnClickBuyButton);
        }
        else
        {
            buyButton.onClick.RemoveAllListeners();
        }

        UpdateUIInfo();
        UpdateBuyButtonState();
    }

    private void OnEnable()
    {
        // When the card is shown inside an active PackGroup, the close button is hidden and the
        // card drawn at 80% scale.
        if (PackGroup.Instance != null && PackGroup.Instance.gameObject.activeInHierarchy)
        {
            closeButton.gameObject.SetActive(false);
            transform.localScale = Vector3.one * 0.8f;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    private void UpdateUIInfo()
    {
        var metaOrigin = MonoService<UnityIap>.Instance.GetLocalPrice(Data.keyOrigin, (decimal)Data.priceOrigin, "$", "USD");
        var meta = MonoService<UnityIap>.Instance.GetLocalPrice(Data.key, (decimal)Data.price, "$", "USD");
        priceOriginText.text = metaOrigin.localizedPriceString;
        priceText.text = meta.localizedPriceString;
        // Guards against a zero origin price, which shows 0 %. A price of 4.5 against an origin of
        // 6 gives 1 - 0.75 = 0.25, shown as 25 %.
        float percent = metaOrigin.localizedPrice > 0 ? (float)(1 - (meta.localizedPrice / metaOrigin.localizedPrice)) : 0;
        savePercentText.text = $"{percent*100:0} %";
    }

    private void UpdateBuyButtonState()
    {
       
        // Consumables never reach the Owned state, however often they are bought.
        if (Data.productType == ProductType.NonConsumable &&
            PrefData.IsOwnedPack(Data.key))
        {
            buyButton.interactable = false;
            buyButton.onClick.RemoveAllListeners();
            var txt = buyButton.GetComponentInChildren<Text>();
            if (txt)
            {
                txt.text = "Owned";
            }
        }
    }

    private void OnClickBuyButton()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        MonoService<UnityIap>.Instance.Buy(Data.key, OnPurchaseSuccess, OnPurchaseFailure);
    }

    /// <summary>
    /// Non-consumable ownership is stored and the button refreshed before the list of available
    /// pack buttons is updated.
    /// </summary>
    protected virtual void OnPurchaseSuccess()
    {
        if (Data.productType == ProductType.NonConsumable)
        {
            PrefData.SetOwnedPack(Data.key);
            UpdateBuyButtonState();
        }
   
        PageManager.Instance.ZonePage.SpecialPackManager.UpdateAvaiablePacksButton();
        NotifyPage.Instance.ShowNotify("Successfully");
    }

    protected virtual void OnPurchaseFailure()
    {
       
    }
}
