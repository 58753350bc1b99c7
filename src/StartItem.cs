/*
 * Drives one hero card in the start page carousel: it shows lock, price and selection visuals and
 * equips its hero when tapped. StartPage creates the cards, assigns Index and calls UpdateState.
 * UpdateState records State (0 equipped, 1 unlocked, anything else locked) and swaps the visuals,
 * and OnClick reads State to decide what a tap does. Equipping goes through
 * PageManager.Instance.StartPage.WeaponsUi, so one card resets another card's state, and the
 * chosen id is written to PrefData, StartPage.CurWeaponquipped and GameData together. UpdateUI
 * runs on every enable and after each click to reapply the lock look from borrow and unlock data.
 */
using System;
using DG.Tweening;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static GameController;

public class StartItem : MonoBehaviour
{
    public GameObject ChooseObj;
    public Image Icon;
    public Sprite BuySprite;
    public Text TxtContent;
    public Image ImgBg;
    /// <summary>
    /// Last value passed to UpdateState; OnClick treats 0 and 1 as equip-on-tap and 2 as the
    /// borrowed-hero case.
    /// </summary>
    public int State;
    public int Index;
    /// <summary>
    /// Starts true, so taps are ignored until HideCommingSoon removes the overlay.
    /// </summary>
    public bool _isComingSoon = true;
    /// <summary>
    /// Card size captured in Awake; state 0 grows the card to 1.05 times this and state 1 snaps it
    /// back.
    /// </summary>
    public Vector2 DefaultSize;
    
    [SerializeField] private Image imgLock;

    /// <summary>
    /// Set by the locked branch of UpdateState: Iap when the gem price is 0, otherwise Gem.
    /// </summary>
    public BuyType BuyType;
    [SerializeField] public Button detailedinfo;
    [SerializeField] public UI_HeroInfo info;
    [SerializeField] private StartPage page;
    [SerializeField] public Image panel;
    public StartItemType ItemType;
    [SerializeField] private Image iconMemory;
    [SerializeField] private TextMeshProUGUI txtnumMemory;
    /// <summary>
    /// Once true, states 0 and 1 skip clearing the lock and icon tint again; the IAP price branch
    /// also sets it.
    /// </summary>
    private bool isUnitIconDeleted;

    private void Awake()
    {
        ChooseObj.SetActive(false);
        // Read here, before Start or UpdateState can tween the size, so the stored value is the
        // layout size.
        DefaultSize = GetComponent<RectTransform>().rect.size;
        detailedinfo.onClick.AddListener(OnDelatiInfoClick);
    }

    private void OnEnable()
    {
        // Enabling a freshly instantiated card runs this before StartPage assigns Index, so the
        // first pass uses the Index the copy carried; Start repeats it once the real Index is set.
        UpdateUI();
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        UpdateUI();
        detailedinfo.gameObject.SetActive(true);
    }

    private void OnFreeHeroClick()
    {
    }

    private void OnTryBtnClick()
    {
    }

    public void Init(Action onTryBtnClickCallBack, Action rateCallBack)
    {
    }

    private void OnDelatiInfoClick()
    {
        // Opens the hero info panel for this card's hero and scrolls the carousel so this card is
        // focused.
        info.SetShowPlayerInfo(Index);
        page.ScrollLoop.FocusItem(GetComponent<RectTransform>());
    }

    public void OnStoryClick()
    {
        info.SetShowPlayerStory(Index);
    }

    public void HideCommingSoon()
    {
        // Removing the overlay and clearing the flag is what lets OnClick act on this card.
        Destroy(transform.Find("ComSoon").gameObject);
        _isComingSoon = false;
    }

    public void ShowCommingSoon()
    {
        // Hidden, not destroyed: UpdateUI looks these children up on every enable.
        transform.Find("Name").gameObject.SetActive(false);
        transform.Find("Buy").gameObject.SetActive(false);
    }

    public void OnClick()
    {
        var playerData = SingletonFree<GameResources>.Instance.ShopData.Weapons[Index];
        int gem;
        if (playerData.IsSaleOff)
            gem = playerData.GemPrice_Premium - playerData.SaleOffValue * playerData.GemPrice_Premium / 100;
        else
            gem = playerData.GemPrice_Premium;
        var mm = SingletonFree<GameResources>.Instance.ShopData.Weapons[Index].MemoryPrice;
        var si = Index;

        // Cards still under the coming-soon overlay ignore taps entirely.
        if (_isComingSoon)
            return;

        switch (State)
        {
            case 0:
                // The card of the hero GameData still holds as current drops to state 1 first,
                // read before ReloadCurrentPlayer runs; then the new id is saved everywhere and
                // this card becomes state 0.
                PageManager.Instance.StartPage.WeaponsUi[SingletonBind<GameData>.Instance.CurrentPlayer.ID]
                    .UpdateState(1);
                PrefData.CurrentPlayerID = Index;
                StartPage.CurWeaponquipped = PrefData.CurrentPlayerID;
                SingletonBind<GameData>.Instance.ReloadCurrentPlayer();
                PageManager.Instance.StartPage.WeaponsUi[PrefData.CurrentPlayerID].UpdateState(0);
                break;
            case 1:
                PageManager.Instance.StartPage.WeaponsUi[SingletonBind<GameData>.Instance.CurrentPlayer.ID]
                    .UpdateState(1);
                PrefData.CurrentPlayerID = Index;
                StartPage.CurWeaponquipped = PrefData.CurrentPlayerID;
                SingletonBind<GameData>.Instance.ReloadCurrentPlayer();
                PageManager.Instance.StartPage.WeaponsUi[PrefData.CurrentPlayerID].UpdateState(0);
                break;

            case 2:
                // A locked card acts only when it belongs to the hero flagged Borrow and the mode
                // is Story; that hero is equipped for play while the card keeps state 2 and only
                // its highlight turns on.
                var borrowedPlayer = SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(bor => bor.Borrow);

                if (borrowedPlayer != null)
                    if (Index == SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(id => id.Borrow).ID &&
                        GameController.PlayMode == PlayMode.Story)
                    {
                        PrefData.CurrentPlayerID = Index;
                        StartPage.CurWeaponquipped = Index;
                        SingletonBind<GameData>.Instance.ReloadCurrentPlayer();
                        ChooseObj.SetActive(true);
                        PageManager.Instance.StartPage.WeaponsUi[PrefData.CurrentPlayerID].UpdateState(2);
                    }

                break;
        }

        UpdateUI();
    }

    private void BuyWeaponDone()
    {
        // After a purchase the card is set to state 1, so the following OnClick takes the equip
        // branch and makes it state 0; Start is then re-enabled.
        SingletonBind<GameData>.Instance.UnlockPlayer(Index);
        PageManager.Instance.StartPage.WeaponsUi[Index].UpdateState(1);
        OnClick();
        PageManager.Instance.StartPage.BtnStart.interactable = true;
    }

    public void UpdateState(int state)
    {
        Debug.Log(Index + " ----------------------- " + state);
        State = state;
        switch (state)
        {
            case 0:
                imgLock.gameObject.SetActive(false);

                if (!isUnitIconDeleted)
                {
                    isUnitIconDeleted = true;
                    // Tolerance 0 removes the color-change effect that UpdateUI applies with
                    // tolerance 1 to locked icons.
                    Icon.GetComponent<_2dxFX_ColorChange>()._Tolerance = 0;
                    imgLock.gameObject.SetActive(false);
                }

                ChooseObj.SetActive(true);
                var t = GetComponent<RectTransform>();
                // Stops a running size tween so quick switches between cards do not leave two
                // tweens fighting; a 200x260 card grows to 210x273 over 0.3s.
                t.DOKill();
                t.DOSizeDelta(DefaultSize * 1.05f, 0.3f).SetEase(Ease.OutQuint);
                break;

            case 1:
                if (!isUnitIconDeleted)
                {
                    isUnitIconDeleted = true;
                    imgLock.gameObject.SetActive(false);
                    Icon.GetComponent<_2dxFX_ColorChange>()._Tolerance = 0;
                }

                ChooseObj.SetActive(false);
                var t1 = GetComponent<RectTransform>();
                t1.DOKill();
                // Snaps back at once, after killing any running grow animation.
                t1.sizeDelta = DefaultSize;
                break;

            default:
                ImgBg.sprite = BuySprite;
                // A gem price of 0 marks a hero sold only for real money, so the dollar price is
                // shown instead.
                if (SingletonFree<GameResources>.Instance.ShopData.Weapons[Index].GemPrice_Premium == 0)
                {
                    BuyType = BuyType.Iap;
                    TxtContent.text = "$ " + SingletonFree<GameResources>.Instance.ShopData.Weapons[Index]
                        .DolarPrice_Premium;
                    isUnitIconDeleted = true;
                    TxtContent.alignment = TextAnchor.MiddleCenter;
                    break;
                }
                else
                {
                    var _weaponShopData = SingletonFree<GameResources>.Instance.ShopData.Weapons[Index];
                    if (_weaponShopData.IsSaleOff)
                    {
                        // The discount percent goes into the sale badge, with the % sign drawn
                        // smaller through a rich-text size tag.
                        transform.Find("SaleOffBg").GetChild(0).GetComponent<Text>().text =
                            string.Format("{0} <size=18>%</size>", _weaponShopData.SaleOffValue);
                        // Integer sale price: 250 gems at 20% off is 250 - 20*250/100 = 200; 99 at
                        // 15% is 99 - 1485/100 = 99 - 14 = 85.
                        TxtContent.text = (_weaponShopData.GemPrice_Premium -
                                           _weaponShopData.SaleOffValue * _weaponShopData.GemPrice_Premium / 100)
                            .ToString();
                    }
                    else
                    {
                        TxtContent.text = _weaponShopData.GemPrice_Premium.ToString();
                        // Without a sale the card also shows the hero's memory icon and progress
                        // as owned/required, such as 3/10.
                        iconMemory.sprite =
                            SingletonFree<GameResources>.Instance.PlayerDatas.GetSpriteMemory(Index);
                        txtnumMemory.text = string.Format("{0}/{1}", PrefData.GetMemory(Index), _weaponShopData.MemoryPrice);
                    }

                    BuyType = BuyType.Gem;
                    break;
                }
        }
    }

    public void UpdateUI()
    {

        Debug.Log("更新ui：------------------------------------------");
        // The borrow panel starts hidden and only the borrowed branch turns it back on.
        panel.gameObject.SetActive(false);
        
         // Three exclusive looks: borrowed hero (locked look plus panel), locked hero (locked
         // look), unlocked hero (clear icon); every branch hides the Buy and SaleOffBg children.
         if (SingletonFree<GameResources>.Instance.GetPlayer(Index).Borrow)
         {
             imgLock.gameObject.SetActive(true);
             Icon.GetComponent<_2dxFX_ColorChange>()._Tolerance = 1;
             transform.Find("Buy").gameObject.SetActive(false);
             transform.Find("SaleOffBg").gameObject.SetActive(false);
             panel.gameObject.SetActive(true);
         }else

            if (!SingletonBind<GameData>.Instance.IsUnlockedPlayer(Index))
            {
                imgLock.gameObject.SetActive(true);
                Icon.GetComponent<_2dxFX_ColorChange>()._Tolerance = 1;
                transform.Find("Buy").gameObject.SetActive(false);
                transform.Find("SaleOffBg").gameObject.SetActive(false);
            }
            else if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(Index))
            {
                imgLock.gameObject.SetActive(false);
                Icon.GetComponent<_2dxFX_ColorChange>()._Tolerance = 0;
                transform.Find("Buy").gameObject.SetActive(false);
                transform.Find("SaleOffBg").gameObject.SetActive(false);
            }
        
        // The rate-reward hero shows as unlocked while the rating offer is in state 2 and not yet
        // rated, even though it is still locked.
        if (Index == GameDefine.rateRewardPlayerId
            && GameDefine.rateShowState == 2
            && !PrefData.Rated
            && SingletonBind<GameData>.Instance.IsUnlockedPlayer(Index)==false)
        {
            imgLock.gameObject.SetActive(false);
            Icon.GetComponent<_2dxFX_ColorChange>()._Tolerance = 0;
        }
    }
}
