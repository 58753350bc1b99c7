/*
 * Shop list of towers: Start fills Items with the template as the first entry plus one clone per
 * further tower in ShopData.Towers, then initialises each item with the tower at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TowerGroup : ShopGroup
{	
	public RectTransform Container;
	public GameObject Template;
	public List<ShopTowerItem> Items;

	public void Start()
	{
        InitListPowers();
	}

	public void InitListPowers()
	{
        Items.Add(Template.GetComponent<ShopTowerItem>());
        for (int i = 1; i < SingletonFree<GameResources>.Instance.ShopData.Towers.Count; i++)
        {
            Items.Add(Instantiate(Template, Container).GetComponent<ShopTowerItem>());
        }

		List<TowerShopData> list = SingletonFree<GameResources>.Instance.ShopData.Towers;
		for (int i = 0; i < list.Count; i++)
		{
			Items[i].InitData(list[i]);
		}
	}
}
