/*
 * A popup that offers to open the soul or gem shop when the player cannot afford something,
 * recording which page asked so the shop can return to it. The static IsShowing flag follows Show
 * and Hide, and Hide also destroys the popup, so PageManager creates a new one on the next
 * request.
 */
using System;
using UnityEngine;

public class PopupNotEnoughCoin : PageBase
{
    public static bool IsShowing;
    [HideInInspector]public PageBase RequestPage;
    private int _shopType;
    [SerializeField] private GameObject[] _objRemove;

    public void OpenPopup(PageBase page, int shopType = 0)
    {
        _shopType = shopType;
        RequestPage = page;
        Show();
        // Only shopType 1 hides the _objRemove entries, and only while IAP is disabled in the
        // build.
        if (_shopType == 1)
        {
            if (!Sydelio.Common.Build.IsIapEnable)
            {
                for (int i = 0; i < _objRemove.Length; i++)
                {
                    _objRemove[i].gameObject.SetActive(false);
                }
            }
        }
    }
    
    
    
    public void OnButtonNoClick()
    {
        Hide();
        transform.parent.SetAsFirstSibling();
    }
    
    /// <summary>
    /// On Android this only logs. Otherwise it pushes this popup's parent and any PackGroup to the
    /// back, hands RequestPage to the shop as its previous page, and opens the soul shop for type 0
    /// or the gem shop for any other type, so type 1 opens the gem shop.
    /// </summary>
    public void OnButtonGetClick()
    {
        if (GameDefine.isAndroid)
        {
            Debug.Log("预备广告位置------------------------");
        }
        else
        {

            transform.parent.SetAsFirstSibling();
            Hide();
            if (PackGroup.Instance != null)
            {
                PackGroup.Instance.transform.SetAsFirstSibling();
            }

            PageManager.Instance.ShopPage.PreviousPage = RequestPage;

            if (_shopType == 0)
            {
                PageManager.Instance.ShopPage.OpenSoulShop();
            }
            else
            {
                PageManager.Instance.ShopPage.OpenGemShop();
            }
        }
    }
    
    
    public override void Show(Action callback = null)
    {
        IsShowing = true;
        base.Show();
    }

    /// <summary>
    /// Destroying the object here makes the popup single-use.
    /// </summary>
    public override void Hide()
    {
        IsShowing = false;
        base.Hide();
        Destroy(gameObject);
    }

    public override void OnBackButtonClick()
    {
        OnButtonNoClick();
    }
}
