/*
 * One tower card in the defense-mode list. Init shows its localized name and icon, UpdateState
 * shows a price or coming-soon, and a click selects or buys the tower. Cards at sibling index 2
 * and above can never be selected.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;


public class TowerStartItem : MonoBehaviour
{
    public int Index;
    public TowerShopData Data;
    void Awake()
    {
        // The sibling position is the tower number passed to unlock checks and to
        // PrefData.CurrentTower.
        Index = transform.GetSiblingIndex();
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Init(TowerShopData data)
    {
        Data = data;
        transform.Find("Name").GetComponent<Text>().text = LocalizationManager.GetTranslation(data.Name);
        transform.Find("Icon").GetComponent<Image>().sprite = data.Icon;
    }
    public void UpdateState()
    {
        if (Index >= 2)
        {
            transform.Find("Buy").gameObject.SetActive(false);
            transform.Find("ComSoon").gameObject.SetActive(true);
        }
        else
        {
            if (SingletonBind<GameData>.Instance.IsUnlockedTower(Index))
            {
                transform.Find("Buy").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Buy").gameObject.SetActive(true);
                transform.Find("Buy/Content").GetComponent<Text>().text = Data.Price.ToString();
            }
        }
    }

    public void OnClick()
    {
        // Clicks are ignored on faded cards with alpha under 0.3, on cards from index 2 on, and on
        // any card that is not the scroll loop's current choice.
        if (GetComponent<CanvasGroup>().alpha < 0.3f)
        {
            return;
        }
        if (Index >= 2)
        {
            return;
        }
        else
        {
            if ((PageManager.Instance.ZonePage.DefenseModeGroup.ScrollLoop.CurChoose == null || PageManager.Instance.ZonePage.DefenseModeGroup.ScrollLoop.CurChoose.gameObject != gameObject))
                return;
            if (SingletonBind<GameData>.Instance.IsUnlockedTower(Index))
            {
                PrefData.CurrentTower = Index;
            }
            else
            {
                if (GameData.CheckSoulToBuy(Data.Price, PageManager.Instance.StartPage))
                {
                    // Once the soul check passes, the purchase happens only on confirmation: the
                    // tower is unlocked first, then the souls are taken.
                    PageManager.Instance.BuyConfirm.OpenPopup(() =>
                    {
                        BuyTowerComplete();
                        PrefData.UpdateSoul(-Data.Price);
                    });
                }
            }
        }
    }

    public void BuyTowerComplete()
    {
        SingletonBind<GameData>.Instance.UnlockTower(Index);
        // OnClick runs again now that the tower is unlocked, so it sets PrefData.CurrentTower if
        // this card is still the current choice.
        this.OnClick();
        ShopPage.IsDataChanged = true;
        transform.Find("Buy").gameObject.SetActive(false);
        DefenseModeGroup.Instance.BtnNext.interactable = true;
    }
}
