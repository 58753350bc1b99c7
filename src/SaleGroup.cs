/*
 * Builds the sale tab of the shop once, at Start. It puts the Template and its clones onto pages
 * of four under Container, then fills each item's name, price and icon from ShopData.Sale by
 * index. Each time the group is enabled, it passes the item transforms to the base animation hook.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class SaleGroup : ShopGroup
{
    [Header("WEAPONS")]
    public RectTransform Container;
    public GameObject Template;
    public List<ShopSaleItem> Items;


    void Start()
    {
        InitWeaponsGroup();
    }

    void OnEnable()
    {
        ShowItemWithAnimation(Items.Select(s => s.transform).ToList());
    }

    void InitWeaponsGroup()
    {
        int countItemInPageIndex = 1;
        int pageIndex = 0;
        var shopConfig = GameResources.Instance.ShopData.Sale;
        // Only Count - 1 clones are made, because the template itself becomes the first item.
        int last = shopConfig.Count - 1;
        RectTransform rtPage = new GameObject("Page" + pageIndex).AddComponent<RectTransform>();
        rtPage.transform.SetParent(Container);
        rtPage.transform.localScale = Vector3.one;
        rtPage.anchorMax = new Vector2(0, 1);
        rtPage.anchorMin = new Vector2(0, 1);
        Template.transform.SetParent(rtPage);
        Template.transform.localScale = Vector3.one;
        Items.Add(Template.GetComponent<ShopSaleItem>());
        for (int i = 0; i < last; i++)
        {
            GameObject instantiate = Instantiate(Template, rtPage);
            instantiate.transform.localScale = Vector3.one;
            Items.Add(instantiate.GetComponent<ShopSaleItem>());
            countItemInPageIndex++;
            // Page 0 starts at 1 because it already holds the template, so every page ends up with
            // four items. The i < last - 1 test stops an empty page being made after the final
            // clone; with 8 items, the page break at i = 6 is skipped.
            if (countItemInPageIndex >= 4 && i < last - 1)
            {
                pageIndex++;
                countItemInPageIndex = 0;
                rtPage = new GameObject("Page" + pageIndex).AddComponent<RectTransform>();
                rtPage.transform.SetParent(Container);
                rtPage.transform.localScale = Vector3.one;
                rtPage.anchorMax = new Vector2(0, 1);
                rtPage.anchorMin = new Vector2(0, 1);
            }
        }

        last = Items.Count;

        for (int i = 0; i < last; i++)
        {
            var child = Items[i];
            // The index links each item to its ShopData entry.
            child.GetComponent<ShopItemBase>().Index = i;
            child.transform.Find("Name").GetComponent<Text>().text = shopConfig[i].Name;
            child.transform.Find("Price").GetComponent<Text>().text = "$" + shopConfig[i].DolarPrice;

            var icon = child.transform.Find("Icon").GetComponent<Image>();
            icon.sprite = shopConfig[i].Icon;
            icon.SetNativeSize();
        }
    }


}
