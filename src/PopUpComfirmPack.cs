/*
 * Confirm popup for non-IAP pack purchases. It reads the pack selection held on PackGroup and, if
 * confirmed, charges the price in that entry's currency. When payment goes through, it uses up one
 * daily gift purchase and grants the pack. It then swaps the pack list for the choose-pack panel
 * and stores the price under OpenedPackGroup.
 */
using UnityEngine;

public class PopUpComfirmPack : MonoBehaviour
{
    PackData.ValueInfor valueData;
    PackGroup instance;
    bool success; 
    void Awake()
    {
        instance = PackGroup.Instance;
        // Seeds OpenedPackGroup with 0 so later reads find a value.
        if(PlayerPrefs.HasKey("OpenedPackGroup")==false)
        {
            PlayerPrefs.SetInt("OpenedPackGroup", 0); 
        }
    }
      
    public void OnConfirm(bool buy)
    {
        // The popup closes on either answer; a false answer does nothing else.
        gameObject.SetActive(false); 
        if(buy)
        {
            // success is reset here because UpdateCoin only sets it when the payment goes through.
            success = false;
            valueData = PackGroup.Instance.PackData.GetValueData(instance.GroupPackConfirm, instance.PackConfirm, instance.indexConfirm);
            // The price is negated so UpdateCoin spends it: a price of 50 passes -50.
            UpdateCoin(valueData.Currency, -valueData.Value); 
            if (success)
            {
                DataBanHao.Instance.TodayBuyGiftCount--;
                SingletonBind<GameData>.Instance.GrantPack(instance.GroupPackConfirm, instance.PackConfirm);
                Debug.Log("购买礼包成功");
                instance.choosePack.gameObject.SetActive(true);
                for (int i = 0; i < instance.ContentPack.Count; i++)
                {
                    instance.ContentPack[i].gameObject.SetActive(false);
                }
            }
            else
            {
                return; 
            }
            PlayerPrefs.SetInt("OpenedPackGroup", valueData.Value); 
        }
        
    }

    void UpdateCoin(Currency type, int value)
    {

        // The not-enough panel is hidden first and its parent moved last among its siblings, so it
        // draws on top if it is shown.
        var notEnoughUI = (PageManager.Instance.NotEnoughCoin).gameObject;
        notEnoughUI.SetActive( false);
        notEnoughUI.transform.parent.SetAsLastSibling();

        switch (type)
        {
            case Currency.Soul:
                // The balance is compared against the positive cost: with a cost of 50 and 30
                // souls, 50 > 30 shows the panel and success stays false.
                if(-value > PrefData.NumSoul)
                {
                    notEnoughUI.SetActive(true);
                }
                else
                {
                    PrefData.UpdateSoul(value, true);
                    success = true;
                }
                break;
            case Currency.Gem:
                if (-value > PrefData.NumGem)
                {
                    notEnoughUI.SetActive(true);
                }
                else
                {
                    PrefData.UpdateGem(value, true);
                    success = true;
                }

                break;
            case Currency.Memory:
                // Memory is spent without a balance check, so this case always succeeds;
                // currencies without a case leave success false.
                PrefData.UpdateMemory(0, value, true);
                success = true;
                break;
            
        }
    }

}
