/*
 * One purchasable row in the shop. InitData fills the icon, name, description, price and owned
 * count. A click spends soul or gem, adds one item, records an achievement, dispatches a purchase
 * event and lowers the shared purchase allowance. It then asks the group to refresh all rows. A
 * buy button is interactable only while GameSave.Instance.BuyItemCount is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShopItem : MonoBehaviour
{
    public Sprite GemSprite;
    public Sprite SoulSprite;
    public Image IconPrice;
    public Image ImgIcon;
    public Text TxtName;
    public Text TxtDescription;
    public Text TxtPrice;
    public Text TxtValue;
    public Text TxtTime;
    [SerializeField] private ItemGroup group;
    public ItemShopData Data;

    /// <summary>
    /// Load data of items in shop from data info
    /// </summary>
    public void InitData(ItemShopData data)
    {
        // Only the price icon depends on BuyType. The shown and charged amount is always
        // SoulPrice.
        IconPrice.sprite = data.BuyType == BuyType.Gem ? GemSprite : SoulSprite;
        ImgIcon.sprite = data.Icon;
        TxtName.text = data.Name;
        TxtDescription.text = data.Desciption;
        TxtPrice.text = data.SoulPrice.ToString();
        this.Data = data;
        name = this.Data.Type.ToString();
        TxtTime.text = "数量: " + GameData.GetNumberItem(data.Type);
    }

    private void OnEnable()
    {
        UpdataBuyBtnState();
    }

    /// <summary>
    /// Click on this item to purchase with gem or soul
    /// </summary>
    public void ButtonClick()
    {
        if (Data.BuyType == BuyType.Soul)
        {
            // The check receives the shop page, and currency is deducted only when the check
            // passes.
            if (GameData.CheckSoulToBuy(Data.SoulPrice, PageManager.Instance.ShopPage))
            {
                PrefData.UpdateSoul(-Data.SoulPrice, true);
                GameData.AddNumberItem(Data.Type, 1);
                TxtTime.text = "数量: " + GameData.GetNumberItem(Data.Type);
                SaveAchievement();
                EventDispatcher.Dispatch(EventKey.BuyItemsInShop);
                // BuyItemCount is an allowance shared by every row. For example, at 1 a purchase
                // drops it to 0, and the refresh below then disables every buy button.
                GameSave.Instance.BuyItemCount--;
            }
        }
        else
        {
            if (Data.BuyType == BuyType.Gem)
            {
                // A gem purchase spends SoulPrice in gems and otherwise matches the soul branch.
                if (GameData.CheckGemToBuy(Data.SoulPrice, PageManager.Instance.ShopPage))
                {
                    PrefData.UpdateGem(-Data.SoulPrice, true);
                    GameData.AddNumberItem(Data.Type, 1);
                    TxtTime.text = "数量: " + GameData.GetNumberItem(Data.Type);
                    SaveAchievement();
                    EventDispatcher.Dispatch(EventKey.BuyItemsInShop);
                    GameSave.Instance.BuyItemCount--;
                }
            }
        }
        // The group refresh runs whether or not a purchase happened, so every row reflects the
        // current allowance.
        group.UpDataBtnState();
    }

    /// <summary>
    /// Record purchases
    /// </summary>
    private void SaveAchievement()
    {
        // Each purchase counts once toward SatisfiedCustomer and is then saved.
        GameData.SaveAchievement.SatisfiedCustomer++;
        GameData.SaveSetAchievement();
    }


    public Button m_btn;

    public void UpdataBuyBtnState()
    {
        if (GameSave.Instance.BuyItemCount > 0)
        {
            m_btn.interactable = true;
        }
        else
        {
            m_btn.interactable = false;
        }
    }
}
