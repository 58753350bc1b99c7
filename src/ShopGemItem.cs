/*
 * Buys a gem pack chosen by Index. It reads the pack's gem value and price, and asks
 * AntiIndulgence_SDK whether the cost is allowed. If so, it adds the gems and raises the charge
 * count; otherwise it shows the limit warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopGemItem : ShopItemBase
{
    void Start()
    {
        
    }

    public void ButtonBuyClick2()
    {
        int gemReceive = (int)GameResources.Instance.ShopData.Gems[Index].Value;
        int moneyCost = (int)GameResources.Instance.ShopData.Gems[Index].Price;
        LimitTyep checkLimitType = AntiIndulgence_SDK.Instance.OnCostMoney(moneyCost);
        // Relies on enum order: any limit type up to Middle lets the purchase go through.
        if (checkLimitType <= LimitTyep.Middle)
        {
            GameSave.Instance.NowChargeCount += moneyCost;
            PrefData.UpdateGem(gemReceive, true);
            Debug.LogFormat("Buy Successfully! Pack {0} - Gems {1}", Index, gemReceive);
        }
        else
        {
            LimitChargeWarning.Instance.Init(GameSave.Instance.AntiIndulgenceType, checkLimitType, moneyCost);
        }
    }
}
