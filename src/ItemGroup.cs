/*
 * Builds the shop's item rows from the shop data in GameResources. The first child of Container is
 * the template for the rows. Each row is filled from one data entry, and rows for Soul items are
 * hidden. UpDataBtnState refreshes every row's buy button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ItemGroup : ShopGroup
{
    public RectTransform Container;
    public List<ItemShopItem> Items;

    private void Start()
    {
        // When the screen comparison returns 1, the container moves to y 250 and its vertical
        // spacing shrinks to 10.
        if (Sydelio.Common.ScreenExtension.ComapreScreenSizeWith169() == 1)
        {
            var pos = Container.anchoredPosition;
            Container.anchoredPosition = new Vector3(pos.x, 250, 0);
            Container.GetComponent<VerticalLayoutGroup>().spacing = 10;
        }
        // The template itself becomes row 0, so clones start at index 1. With three data entries,
        // two clones are made.
        Items.Add(Container.GetChild(0).GetComponent<ItemShopItem>());
        var items = SingletonFree<GameResources>.Instance.ShopData.Items;
        var count = items.Count;
        for (int i = 1; i < count; i++)
        {
            Items.Add(Instantiate(Container.GetChild(0), Container).GetComponent<ItemShopItem>());
        }

        // Rows and data entries pair up by index, which relies on the list holding only the rows
        // added above.
        for (int i = 0; i < count; i++)
        {
            Items[i].InitData(items[i]);
            if (items[i].Type == ItemGameType.Soul)
            {
                Items[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpDataBtnState()
    {
        foreach (var item in Items)
        {
            item.UpdataBuyBtnState();
        }
    }
}
