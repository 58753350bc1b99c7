using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero row of the shop. WeaponsGroup fills it and sets its lock state; the buy button pays the
/// price it shows and unlocks the hero.
/// </summary>
public class ShopWeaponItem : ShopItemBase
{
    /// <summary>
    /// The row of the hero on free trial; TryFinishPage buys it when the trial ends.
    /// </summary>
    public static ShopWeaponItem CurrTry;

    /// <summary>
    /// Set by a purchase of the hero next in line for a trial, so GameData picks another one.
    /// </summary>
    [HideInInspector] public bool isBuyNextTry;

    private bool _isComingSoon = true;

    public void HideCommingSoon()
    {
        Destroy(transform.Find("ComSoon").gameObject);
        _isComingSoon = false;
    }

    public void ShowCommingSoon()
    {
        Destroy(transform.Find("BtnBuy").gameObject);
    }

    public void SetUnlockState()
    {
        transform.Find("BtnBuy").GetComponent<Button>().interactable = false;
    }

    public void SetLockState()
    {
        transform.Find("BtnBuy").GetComponent<Button>().interactable = true;
        if (Index == PrefData.TryingPlayerID)
        {
            CurrTry = this;
        }
    }

    /// <summary>
    /// Charges the price the row shows (see WeaponsGroup): the sale price in gems; else on Android
    /// the soul price; else the gem price, halved for smart pass users. A hero without a gem price
    /// is sold for money, which is billing's part, so nothing happens here.
    /// </summary>
    public void ButtonBuyGemClick()
    {
        // Rows ignore clicks until HideCommingSoon clears the flag.
        if (_isComingSoon)
            return;

        var data = SingletonFree<GameResources>.Instance.ShopData.Weapons[Index];
        if (data.GemPrice_Premium == 0)
            return;

        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        if (!data.IsSaleOff && GameDefine.isAndroid)
        {
            if (!GameData.CheckSoulToBuy(data.soulPrice, PageManager.Instance.ShopPage))
                return;
            PrefData.UpdateSoul(-data.soulPrice);
        }
        else
        {
            int price = data.GemPrice_Premium;
            if (data.IsSaleOff)
            {
                price -= data.GemPrice_Premium * data.SaleOffValue / 100;
            }
            else if (GameData.IsSmartPassUser)
            {
                price /= GameData.MultiDecrease;
            }

            if (!GameData.CheckGemToBuy(price, PageManager.Instance.ShopPage))
                return;
            PrefData.UpdateGem(-price);
        }

        isBuyNextTry = Index == PrefData.NextTryPlayerID;
        SetUnlockState();
        SingletonBind<GameData>.Instance.UnlockPlayer(Index);
    }
}
