/*
 * Top menu bar, exposed through the static Instance set in Awake, with the gem and soul shop
 * buttons shown by platform. The plus buttons open the shop of whichever page is showing, then
 * move the shop's parent and this menu to last sibling so the menu is drawn over the shop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TopMenuaDifferentSystemDeal))]
public class TopMenu : MonoBehaviour
{
    public static TopMenu Instance;

	[SerializeField]
	GameObject _buttonGem;

	[SerializeField]
	GameObject _buttonSoul;

	[SerializeField]
	GameObject m_GemgemObj;
    IDealDifferentSystemEvent<int, bool> eventHappen;
	private void Awake()
	{
		Instance = this;

		if (GameDefine.isAndroid)
		{
			_buttonGem.SetActive(false);
			_buttonSoul.SetActive(false);
		}
		else
		{
			_buttonGem.SetActive(true);
			_buttonSoul.SetActive(true);
		}
		// This runs after the platform check, so the gem button is active after Awake on every
		// platform, and only the soul button stays hidden on Android.
		_buttonGem.SetActive(true);
        // The listener is fetched as DifferentSystemBase<int, bool>, and ActiveButton informs it
        // with the event name "ActiveButton".
        eventHappen = this.gameObject.GetComponent<DifferentSystemBase<int, bool>>();
    }

	public void ActiveButton()
	{
		if (GameDefine.isAndroid)
		{
			_buttonGem.SetActive(false);
			_buttonSoul.SetActive(false);
		}
		else
		{
			_buttonGem.SetActive(true);
			_buttonSoul.SetActive(true);
		}	
        eventHappen.OnEventHappen("ActiveButton");
	}

	public void DeactiveButton()
	{
		_buttonGem.SetActive(false);
		_buttonSoul.SetActive(false);
	}

	/// <summary>
	/// In UI the first sibling is drawn under its siblings and the last one on top.
	/// </summary>
	public void SetAsSibling(bool isFirst)
	{
		if(isFirst)
		{
			this.transform.SetAsFirstSibling();
			return;
		}
		this.transform.SetAsLastSibling();
	}

    public void SetActive(bool status)
    {
        gameObject.SetActive(status);
    }

	public void ButtonPlusSoulClick()
	{
		// FindObjectOfType finds only active objects, so a click does nothing while a ShopPage is
		// active or the game popup is showing.
		if (FindObjectOfType<ShopPage>())
			return;
		if (PageManager.Instance.GamePopup.gameObject.activeInHierarchy)
		{
			return;
		}
		else if (StartPage.IsShowing)
		{
			PageManager.Instance.StartPage.ButtonShopClick((int)ShopItemType.Soul);
		}
		else if (PageManager.Instance.ZonePage.gameObject.activeInHierarchy)
		{
			PageManager.Instance.ZonePage.ButtonShopClick((int)ShopItemType.Soul);
		}
		else if (PageManager.Instance.GamePopup.gameObject.activeInHierarchy)
		{
			PageManager.Instance.GamePopup.OpenShop((int)ShopItemType.Soul);
		}
		else if (PageManager.Instance.ShopPage.gameObject.activeInHierarchy)
		{
			PageManager.Instance.ShopPage.OpenSoulShop();
		}
		PageManager.Instance.ShopPage.transform.parent.SetAsLastSibling();
		this.transform.SetAsLastSibling();
	}

	public void ButtonPlusGemClick()
	{
		if (FindObjectOfType<ShopPage>())
			return;
		if (PageManager.Instance.GamePopup.gameObject.activeInHierarchy)
		{
			return;
		}
		else if (StartPage.IsShowing)
		{
			PageManager.Instance.StartPage.ButtonShopClick((int)ShopItemType.Gem);
		}
		else if (PageManager.Instance.ZonePage.gameObject.activeInHierarchy)
		{
			PageManager.Instance.ZonePage.ButtonShopClick((int)ShopItemType.Gem);
		}
		else if (PageManager.Instance.GamePopup.gameObject.activeInHierarchy)
		{
			PageManager.Instance.GamePopup.OpenShop((int)ShopItemType.Gem);
		}
		else if (PageManager.Instance.ShopPage.gameObject.activeInHierarchy)
		{
			PageManager.Instance.ShopPage.OpenGemShop();
		}
		PageManager.Instance.ShopPage.transform.parent.SetAsLastSibling();
		this.transform.SetAsLastSibling();
	}
}
