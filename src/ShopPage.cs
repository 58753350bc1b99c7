using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: tabs over the content groups (consumables, heroes, towers, gems, sales, ...). Pages
/// open it on the tab set in TabIndex and get it back through the back button.
/// </summary>
public class ShopPage : PageBase
{
    /// <summary>
    /// Tab the next OpenPage shows; callers set it just before opening.
    /// </summary>
    public static int TabIndex;

    /// <summary>
    /// Set when a tower is bought outside the shop; the tower rows refresh on the next enable.
    /// </summary>
    public static bool IsDataChanged;

    public List<ShopTabButton> Tabs;
    public List<GameObject> Contents;

    [HideInInspector] public ShopTabButton CurTab;
    [HideInInspector] public PageBase PreviousPage;

    public override void Awake()
    {
        base.Awake();
        HideAll();
    }

    private void OnEnable()
    {
        if (IsDataChanged)
        {
            IsDataChanged = false;
            foreach (var item in GetComponentsInChildren<ShopTowerItem>(true))
            {
                item.UpdateState();
            }
        }
    }

    public void OpenPage(PageBase prePage)
    {
        PreviousPage = prePage;
        OpenTab(TabIndex);
    }

    public void OpenSoulShop()
    {
        OpenTab((int)ShopItemType.Soul);
    }

    public void OpenGemShop()
    {
        OpenTab((int)ShopItemType.Gem);
    }

    private void OpenTab(int tabIndex)
    {
        TabIndex = tabIndex;
        Show();
        OnSelectTab(Tabs.Find(tab => tab.TabIndex == tabIndex));
    }

    public void OnSelectTab(ShopTabButton tab)
    {
        if (CurTab != tab)
        {
            if (CurTab != null)
            {
                CurTab.SetDeactive();
                Contents[CurTab.TabIndex].SetActive(false);
            }

            CurTab = tab;
            CurTab.SetActive();
            Contents[CurTab.TabIndex].SetActive(true);
        }

        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
    }

    public void HideAll()
    {
        // Tabs needs at least as many entries as Contents.
        for (int i = 0; i < Contents.Count; i++)
        {
            Tabs[i].Init();
            Contents[i].SetActive(false);
        }
    }

    /// <summary>
    /// Returns to the page that opened the shop. ZonePage stays active under the shop but hides its
    /// mode list before opening it, so the list comes back unless one of the modes is open; a shop
    /// opened with no page behind it also returns to ZonePage.
    /// </summary>
    public void ButtonBackClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        BlackLoading.Instance.Loading(() =>
        {
            Hide();
            var zonePage = PageManager.Instance.ZonePage;
            if (PreviousPage == null || PreviousPage == zonePage)
            {
                if (!zonePage.LevelGroupObj.gameObject.activeSelf && !zonePage.EndlessOptionObj.activeSelf
                    && !zonePage.DefenseModeGroup.gameObject.activeSelf && !zonePage.AdventureGroup.gameObject.activeSelf)
                {
                    zonePage.ModeGroupObj.gameObject.SetActive(true);
                }

                zonePage.Show();
            }
            else
            {
                PreviousPage.Show();
            }
        });
    }

    public override void OnBackButtonClick()
    {
        ButtonBackClick();
    }
}
