/*
 * Runs the upgrade page, with one player item per player and tabbed content. Awake stores the
 * static instance, resets every tab and opens the first one. Start fills the item list by cloning
 * a template, then loads weapons, which shows the icons of unlocked players and selects item 0.
 * Items report clicks back through the static instance, which moves the selection marker and shows
 * that player's info. On enable, tutorial flags are checked, and the page reloads its towers and
 * weapons when the static change flag is set. Hiding destroys the page object.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePage : PageBase
{
	/// <summary>
	/// Assigned in Awake, so the most recently woken page receives the item clicks.
	/// </summary>
	public static UpgradePage Instance;

	public List<ShopTabButton> Tabs;
	public List<GameObject> Contents;
	public RectTransform _selectTrans;

	[HideInInspector] public ShopTabButton CurTab;
	[HideInInspector] public List<UpgradeItem> Items;
	public static bool IsShowing;

	[Header("Animation Reference")] [SerializeField]
	private RectTransform _topRect;

	[SerializeField] private RectTransform _bottomRect;
	[SerializeField] private RectTransform _btnBack;

	[Header("UPGRADE INFOR REFRERENCES")] public UpgradePlayerPanel upgradePlayerPanel;


	//-------------------------------CONTENT WEAPON

	public int curSelectIndex = 0;
	private UpgradeType _upgradeType = UpgradeType.Weapon;
	public RectTransform ContainerItems;

	//------------------------------CONTENT TOWER
	public UpgradeTowerGroup UpgradeTowerGroup;
	[HideInInspector] public PageBase PreviousPage;
	public GameObject blocker;
	//----------------Button confirm
	[Header("Button confirm")] [SerializeField]
	private GameObject _panelVerify;

	[SerializeField] private Button _btnVerify;

	/// <summary>
	/// When this is true at enable time, towers and weapons are reloaded and the flag is cleared.
	/// </summary>
	public static bool IsDataChanged;

	public override void Awake()
	{
		base.Awake();
		UpgradePage.Instance = this;

		//--------------------------------------Init-------------------
		HideAll();
		OnSelectTab(Tabs[0]);
	}


	private void OnEnable()
	{
		// Until the HP upgrade tutorial is finished, only the panel's button state is set.
		// Afterwards, focus is removed and the command-list tutorial may restart.
		if (!PrefData.FinisUpgradeHp)
		{
			upgradePlayerPanel.SetButtonState(PrefData.FinisUpgradeHp);
		}
		else
		{
			upgradePlayerPanel.SetFocus(false);
			if (!SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(0).OwnedCombo
				    .HasFlag(AttackType.DashAttack))
			{
				PlayerPrefs.SetInt("FinishTutorialCommandList", 0);
			}
			if(PlayerPrefs.GetInt("FinishTutorialCommandList") == 0) {
				PrefData.SpecialAttackTutorialProgress = 0;
				PrefData.SpecialAttackTutorialCharacterID = 0;
				EventDispatcher.Dispatch(EventKey.SpecialAttackUnlocked);
			}
		}
		if (IsDataChanged)
		{
			UpdateOnChanged();
			IsDataChanged = false;
		}
	}

	private void UpdateOnChanged()
	{
		UpgradeTowerGroup.LoadTowers();
		LoadWeapons();
	}

	private void ShowAnimation()
	{
		_btnBack.localScale = Vector3.zero;
		_topRect.anchoredPosition = new Vector2(0, 200);
		_topRect.DOAnchorPosY(0, 0.3f);
		_bottomRect.anchoredPosition = new Vector2(0, -200);
		_bottomRect.DOAnchorPosY(0, 0.3f).OnComplete(() => { _btnBack.DOScale(Vector3.one, 0.2f); });
	}

	private void Start()
	{
		InstanceItemsUi();
		LoadWeapons();
		// Parents the selection marker under the current item, 13 units to the right, so it
		// follows that item.
		_selectTrans.SetParent(Items[curSelectIndex].transform);
		_selectTrans.anchoredPosition = Vector2.right * 13;
	}

	public override void Show(Action callback = null)
	{
		IsShowing = true;
		base.Show(callback);
	}

	public override void Hide()
	{
		IsShowing = false;
		base.Hide();
		// The page object is destroyed on hide, so it cannot be reshown after that.
		Destroy(gameObject);
	}

	void InstanceItemsUi()
	{
		if (Items == null)
			Items = new List<UpgradeItem>();
		Items.Clear();
		int itemCount = SingletonFree<GameResources>.Instance.PlayerDatas.Players.Count;

		// The container's first child serves as item 0 and as the template for the others. For
		// example, 5 players give the template plus 4 clones, with indexes 1 to 4.
		GameObject itemObj0 = ContainerItems.transform.GetChild(0).gameObject;

		Items.Add(itemObj0.GetComponent<UpgradeItem>());
		Items[0].Index = 0;
		itemCount--;
		for (int i = 0; i < itemCount; i++)
		{
			GameObject itemObj = Instantiate(itemObj0, ContainerItems);
			Items.Add(itemObj.GetComponent<UpgradeItem>());
			Items[i + 1].Index = i + 1;
		}
	}


	public void LoadWeapons()
	{
		bool completedAll = false;
		_upgradeType = UpgradeType.Weapon;

		int itemCount = SingletonFree<GameResources>.Instance.PlayerDatas.Players.Count;
		for (int i = 0; i < itemCount && i < Items.Count; i++)
		{
			// Only unlocked players with an index below 7 are shown with their icon; all others
			// are hidden.
			if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(i) && i < 7)
			{
				Items[i].gameObject.SetActive(true);
				Items[i].GetComponent<Image>().sprite = SingletonBind<GameData>.Instance.PlayerUpgradeIcons[i];
				completedAll = true;
			}
			else
			{
				Items[i].gameObject.SetActive(false);
			}
		}

		// Items beyond the player count are hidden.
		if (Items.Count > itemCount)
		{
			for (int i = Items.Count - 1; i >= itemCount; i--)
			{
				Items[i].gameObject.SetActive(false);
			}
		}

		// `completedAll` is true as soon as any item is shown, and then item 0 is clicked to show
		// its info.
		if (completedAll)
		{
			Items[0].OnClick();
		}

		curSelectIndex = 0;
	}

	public void OpenPage(PageBase prePage)
	{
		PreviousPage = prePage;
		Show();
	}
	
	#region LISTENER BUTTON

	public void ButtonBackClick()
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		BlackLoading.Instance.Loading(() =>
		{
			// Back goes to the zone page while the tower group is visible; otherwise it returns to
			// the page recorded by OpenPage.
			if (UpgradeTowerGroup.gameObject.activeInHierarchy)
			{
				PageManager.Instance.ZonePage.Show();
				Hide();
			}
			else
			{
				Hide();
				PreviousPage.Show();
			}
		});
	}

	public void OnItemUpgradeClick(int index)
	{
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
		// The marker moves only when a different item is selected, but the info panel and the
		// selected character id update on every click.
		if (index != curSelectIndex)
		{
			_selectTrans.SetParent(Items[index].transform);
			_selectTrans.anchoredPosition = Vector2.right * 7;
			curSelectIndex = index;
		}

		SpecialAttackNotification.CharacterIdSelected = index;
		upgradePlayerPanel.ShowPlayerInfo(index);
	}

	public override void OnBackButtonClick()
	{
		ButtonBackClick();
	}

	public void OnSelectTab(ShopTabButton tab)
	{
		// Clicking the current tab again changes no content, but it still plays the tap sound and
		// may show an interstitial.
		if (CurTab != tab)
		{
			if (CurTab != null)
			{
				CurTab.SetDeactive();
				Contents[CurTab.TabIndex].gameObject.SetActive(false);
			}

			CurTab = tab;
			CurTab.SetActive();
			Contents[CurTab.TabIndex].gameObject.SetActive(true);
		}
		Global.Instance.ShowInterstitial("upgrade_back", 3, 5);
		SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
	}

	public void HideAll()
	{
		// The loop runs over the Contents count, so Tabs needs at least as many entries.
		for (int i = 0; i < Contents.Count; i++)
		{
			Tabs[i].Init();
			Contents[i].gameObject.SetActive(false);
		}
	}

	#endregion
}
