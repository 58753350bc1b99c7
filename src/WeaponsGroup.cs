/*
 * Builds the weapon shop list by turning the template into the first entry and cloning it once for
 * each remaining weapon. Each entry then gets its index, name and icon, plus price buttons chosen
 * from gem, dollar, sale, smart-pass and Android soul pricing. Unused price buttons and badges are
 * destroyed rather than hidden. UpdateState later disables the gem buy button of unlocked players
 * from index 1 onward.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class WeaponsGroup : ShopGroup
{
	[Header("WEAPONS")]
	public RectTransform Container;

	public GameObject Template;

	public List<ShopWeaponItem> Items;

	private void Start()
	{
		InitWeaponsGroup();
	}

	private void InitWeaponsGroup()
	{
		List<WeaponShopData> weapons = GameResources.Instance.ShopData.Weapons;
		// The template itself becomes item 0, so only Count - 1 clones are made; for example, 8
		// weapons give the template plus 7 clones, 8 items in all.
		int num = weapons.Count - 1;
		Template.transform.SetParent(Container);
		Template.transform.localScale = Vector3.one;
		Items.Add(Template.GetComponent<ShopWeaponItem>());
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject = Object.Instantiate(Template, Container);
			gameObject.transform.localScale = Vector3.one;
			Items.Add(gameObject.GetComponent<ShopWeaponItem>());
		}
		num = Items.Count;
		for (int j = 0; j < num; j++)
		{
			ShopWeaponItem shopWeaponItem = Items[j];
			shopWeaponItem.GetComponent<ShopItemBase>().Index = j;
			shopWeaponItem.transform.Find("Name").GetComponent<Text>().text = LocalizationManager.GetTranslation(weapons[j].Name);
			// Icons are taken from PlayerSelectIcons by the same index, so that array needs at
			// least as many entries as there are weapons.
			shopWeaponItem.transform.Find("Icon").GetComponent<Image>().sprite = SingletonBind<GameData>.Instance.PlayerSelectIcons[j];
			// A zero gem price means either a free item, whose buy button is removed, or a
			// dollar-only item, whose button drops its icon and shows the dollar amount.
			if (weapons[j].GemPrice_Premium == 0)
			{
				if (weapons[j].DolarPrice_Premium == 0)
				{
					Object.Destroy(shopWeaponItem.transform.Find("BtnBuy").gameObject);
				}
				else
				{
					Object.Destroy(shopWeaponItem.transform.Find("BtnBuy/Icon").gameObject);
					shopWeaponItem.transform.Find("BtnBuy/TxtPrice").GetComponent<Text>().text = "$" + weapons[j].DolarPrice_Premium;
				}
			}
			else
			{
				if (weapons[j].IsSaleOff)
				{
					// The sale price uses integer division; for example, a price of 150 with a 30
					// percent sale shows 150 - 4500 / 100 = 105.
					shopWeaponItem.transform.Find("BtnBuy/TxtPrice").GetComponent<Text>().text = (weapons[j].GemPrice_Premium - weapons[j].GemPrice_Premium * weapons[j].SaleOffValue / 100).ToString();
					shopWeaponItem.transform.Find("SaleOffBg/SaleOffPrice").GetComponent<Text>().text = $"{weapons[j].SaleOffValue} <size=18>%</size>";
				}
				else
				{
					int num2 = weapons[j].GemPrice_Premium;
					if (GameData.IsSmartPassUser)
					{
						// Smart-pass users see the gem price divided by MultiDecrease, and the
						// badge below shows 100 / MultiDecrease percent; with a value of 2, 200
						// gems becomes 100 and the badge reads 50.
						num2 /= GameData.MultiDecrease;
					}
					shopWeaponItem.transform.Find("BtnBuy/TxtGemPrice").GetComponent<Text>().text = num2.ToString();
					shopWeaponItem.transform.Find("BtnBuyMemory/TxtMemoryPrice").GetComponent<Text>().text = weapons[j].MemoryPrice.ToString();
					GameObject gameObject2 = shopWeaponItem.transform.Find("SaleOffBg").gameObject;
					if (GameDefine.isAndroid)
					{
						Debug.Log("魂魄的价格:          " + weapons[j].soulPrice);
						// On Android the gem button's text and icon are replaced with the soul
						// price and soul icon, overwriting the gem price set above.
						shopWeaponItem.transform.Find("BtnBuy/TxtGemPrice").GetComponent<Text>().text = weapons[j].soulPrice.ToString();
						shopWeaponItem.transform.Find("BtnBuy/IconGem").GetComponent<Image>().sprite = SingletonBind<GameData>.Instance.SoulIcon;
					}
					if (!GameData.IsSmartPassUser)
					{
						Object.Destroy(gameObject2);
					}
					else
					{
						gameObject2.SetActive(value: true);
						gameObject2.transform.Find("SaleOffPrice").GetComponent<Text>().text = $"{100 / GameData.MultiDecrease} <size=18>%</size>";
					}
				}
			}
			if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(j))
			{
				shopWeaponItem.SetUnlockState();
				// The memory purchase button is removed for weapons that are already unlocked.
				Object.Destroy(shopWeaponItem.transform.Find("BtnBuyMemory").gameObject);
			}
			else
			{
				shopWeaponItem.SetLockState();
			}
			// Only the first seven entries (indices 0 to 6) hide the coming-soon marker; every
			// later entry shows it.
			if (j < 7)
			{
				shopWeaponItem.HideCommingSoon();
			}
			else
			{
				shopWeaponItem.ShowCommingSoon();
			}
		}
	}

	public void UpdateState()
	{
		int count = Items.Count;
		// Starts at index 1, so the first item's buy button is never changed here.
		for (int i = 1; i < count; i++)
		{
			if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(i))
			{
				Items[i].transform.Find("BtnBuy").GetComponent<Button>().interactable = false;
			}
		}
	}
}
