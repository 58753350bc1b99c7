using I2.Loc;
using UnityEngine.UI;

/// <summary>
/// A tower row of the shop: name, icon and soul price; buying asks for confirmation, pays the
/// souls and unlocks the tower.
/// </summary>
public class ShopTowerItem : ShopItemBase
{
    public Text TxtName;
    public Image ImgIcon;
    public Text TxtPrice;
    public Button BtnBuy;
    public TowerShopData Data;

    private void Awake()
    {
        BtnBuy.onClick.AddListener(ButtonBuyClick);
    }

    public void InitData(TowerShopData data)
    {
        Data = data;
        Index = SingletonFree<GameResources>.Instance.ShopData.Towers.IndexOf(data);
        TxtName.text = LocalizationManager.GetTranslation(data.Name);
        ImgIcon.sprite = data.Icon;
        TxtPrice.text = data.Price.ToString();
        UpdateState();
    }

    /// <summary>
    /// Owned towers cannot be bought again; as on the defense page, towers from index 2 are coming
    /// soon and not sold.
    /// </summary>
    public void UpdateState()
    {
        BtnBuy.interactable = Index < 2 && !SingletonBind<GameData>.Instance.IsUnlockedTower(Index);
    }

    public void ButtonBuyClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        if (GameData.CheckSoulToBuy(Data.Price, PageManager.Instance.ShopPage))
        {
            PageManager.Instance.BuyConfirm.OpenPopup(() =>
            {
                PrefData.UpdateSoul(-Data.Price);
                SingletonBind<GameData>.Instance.UnlockTower(Index);
                UpdateState();
            });
        }
    }
}
