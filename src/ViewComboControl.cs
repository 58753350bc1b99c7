/*
 * Drives the combo upgrade panel for one hero. SetCombos(PlayerData) stores the hero and activates
 * the object, and OnEnable then builds the combo list, names, buy buttons and lock states. Each
 * buy button's sibling index maps to combos and _items at that index plus one, because entry 0 is
 * the base combo and has no button. A purchase checks and deducts gems or memory, ORs the matching
 * AttackType flag into the hero's owned set, saves it and redraws the panel. Item lock state is
 * read back from whether each buy button is still active, so UpdateBtnBuys must run before
 * ShowComboItem.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(ComboDifferentSysDeal))]
public class ViewComboControl : MonoBehaviour
{
    [SerializeField] private List<ViewComboItem> _items;
    [SerializeField] private Sprite[] ultiIcons;
    Action closeAction;
    public PlayerData PlayerData { get; private set; }
    public int heroID;
   
    [SerializeField]
    List<Text> comboName;
    [SerializeField]
    GameObject buySkillPanel;
    [SerializeField]
    GameObject BtnBuys;
    [SerializeField]
    Button buyByGem;
    [SerializeField]
    Button buyByMemmory;
    [SerializeField]
    Image iconBuy;
    [SerializeField]
    Image iconBuyMemory;
    [SerializeField]
    Text txtCountGem;
    [SerializeField]
    Text txtCountMemory;
    /// <summary>
    /// Starts true and is cleared by CheckTutorial or by ShowComboItem once the dash focus has been
    /// shown, so that focus is placed at most once per component lifetime.
    /// </summary>
    bool tutorial = true;
    /// <summary>
    /// Filled on each enable and indexed as indexBuy + 1 for prices; the fallback order puts the
    /// base combo first, followed by the five buyable combos.
    /// </summary>
    List<ComboInfo> combos = new List<ComboInfo>();
    List<GameObject> buys = new List<GameObject>();

    /// <summary>
    /// Holds the PlayerPrefs key name; the stored value is 0 until the free dash combo is taken,
    /// then 1.
    /// </summary>
    public class Key
    {
        public const string FinishTutorialCommandList = "FinishTutorialCommandList";
    }

    public IEnumerable<ViewComboItem> ViewComboItems()
    {
        return _items;
    }
    [SerializeField]
    public Sprite IconGem;
    [SerializeField]
    public Sprite IconSoul;
    int length;
    /// <summary>
    /// Sibling index of the last clicked buy button (0..4), shared by the price display, the
    /// purchase and the currency icon.
    /// </summary>
    public int indexBuy;

    IDealDifferentSystemEvent<Image, List<ComboInfo>> ievent;
    /// <summary>
    /// heroID and PlayerData are assigned before SetActive(true), so OnEnable (which fires on
    /// activation if the object was inactive) already reads the new hero.
    /// </summary>
    public void SetCombos(PlayerData playerData, Action closeCallback = null)
    {
        heroID = playerData.ID;
        this.PlayerData = playerData;
        closeAction = closeCallback;
        gameObject.SetActive(true);
        SetUltiIcon(playerData);
    }

    /// <summary>
    /// Unlocks every item whose index is at most comboLevel and locks the rest; for example,
    /// comboLevel 2 unlocks items 0, 1 and 2.
    /// </summary>
    public void SetCombos(int comboLevel)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < _items.Count; i++)
        {
            if (comboLevel >= i)
            {
                _items[i].UnlockCombo(this);
            }
            else
            {
                _items[i].LockCombo(this);
            }
        }
    }

    public void ButtonCloseClick()
    {
        // The close steps run inside the loading transition callback, so the upgrade page is
        // hidden, and the caller's callback runs, only once that transition invokes them.
        BlackLoading.Instance.Loading(() => {
            if (PageManager.Instance.StartPage.gameObject.activeInHierarchy)
                PageManager.Instance.UpGradePage.gameObject.SetActive(false);
            closeAction?.Invoke();
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Puts the hero's ultimate sprite, picked by player ID from ultiIcons, onto the first child
    /// image of the last item; it returns early if there is no last item, no icons or no child.
    /// </summary>
    private void SetUltiIcon(PlayerData playerData)
    {
        if (_items == null || _items.Count == 0 || ultiIcons.Length == 0) return;
        var ultiItem = _items[_items.Count - 1];
        if (ultiItem == null) return;

        var ultiGo = ultiItem._objCombo;
        if (ultiGo == null || ultiGo.transform.childCount == 0) return;

        var image = ultiGo.transform.GetChild(0).GetComponent<Image>();
        image.sprite = ultiIcons[playerData.ID];
    }

    private void Awake()
    {
        // Caches the sibling component that supplies combo data for CreateListComboData.
        ievent = transform.GetComponent<DifferentSystemBase<Image, List<ComboInfo>>>();

        // Seeds the tutorial key with 0 only the first time, so a stored 1 is never reset.
        if(!PlayerPrefs.HasKey(Key.FinishTutorialCommandList))
        {
            PlayerPrefs.SetInt(Key.FinishTutorialCommandList, 0);
        }
    }
    private void OnEnable()
    {
        // ChangeText writes comboName[i] from combos[i] for each i below this count, so combos
        // must hold at least as many entries as there are name labels.
        length = comboName.Count;
        CreateListComboData();
        ChangeText();
        ShowCombo();
        // Removing before adding keeps exactly one listener per button, even though OnEnable runs
        // every time the panel reopens.
        buyByGem.onClick.RemoveListener(BuyByGem);
        buyByGem.onClick.AddListener(BuyByGem);
        buyByMemmory.onClick.RemoveListener(BuyByMemmory);
        buyByMemmory.onClick.AddListener(BuyByMemmory);
        CheckTutorial();
        SetCurreyIcon();
    }
    /// <summary>
    /// Switches the buy icon between gem and soul using the currency of combos[indexBuy + 1]; for
    /// any other currency the sprite is left unchanged.
    /// </summary>
    void SetCurreyIcon()
    {
        Debug.Log(combos[indexBuy + 1].curreyType== Currency.Gem);
        if (combos[indexBuy+1].curreyType==Currency.Gem)
        {
            iconBuy.sprite = IconGem;
            
        }
        else if (combos[indexBuy+1].curreyType==Currency.Soul)
        {
            iconBuy.sprite = IconSoul;
        }
    }
    void CreateListComboData()
    {
       // If the data source returns an empty list, the six combos from GameData are used in a
       // fixed order.
       combos= ievent.OnEventHappen("SetComboData");
        if (combos.Count==0)
        {
            combos.Add(GameData.ComboData.ComboXXX);
            combos.Add(GameData.ComboData.ComboDX);
            combos.Add(GameData.ComboData.ComboXXH);
            combos.Add(GameData.ComboData.ComboXXD);
            combos.Add(GameData.ComboData.ComboXH);
            combos.Add(GameData.ComboData.ComboUlti);
        }
    }

    void ChangeText()
    {
        for (int i = 0; i < length; i++)
        {
            comboName[i].text = combos[i].GetComboName(heroID);
        }
    }
    public void OnButtonBuy(Transform obj)
    {
        // The button's position among its siblings is the combo slot, so the order of the children
        // under BtnBuys defines the mapping.
        indexBuy = obj.GetSiblingIndex();
        // Hero 0 gets the dash combo free: it is granted and saved without opening the purchase
        // panel, which finishes the command-list tutorial.
        if (heroID == 0 && indexBuy == 0)
        {
            SingletonBind<GameData>.Instance.OwnedPlayerDatas.GetPlayer(heroID).OwnedAttackType |= AttackType.DashAttack;
            PlayerPrefs.SetInt(Key.FinishTutorialCommandList, 1);
            ShowCombo();
            SingletonBind<GameData>.Instance.OwnedPlayerDatas.SaveData();
            return;
        }
        buySkillPanel.SetActive(true);
        // Prices come from combos[indexBuy + 1]; for example, clicking the third button (index 2)
        // shows the prices of combos[3].
        txtCountGem.text = combos[indexBuy + 1].GetPrice().ToString();
        txtCountMemory.text = combos[indexBuy + 1].GetMemmoryPrice().ToString();
        iconBuyMemory.sprite = GameResources.Instance.PlayerDatas.GetSpriteMemory(heroID);
    }
    public void BuyByGem()
    {
        // BuyCombo1 deducts nothing when the balance is short, so the failure path only closes the
        // panel and opens the not-enough popup with a currency-specific argument.
        if (!BuyCombo1(Currency.Gem))
        {
            buySkillPanel.SetActive(false);
            PageManager.Instance.NotEnoughCoin.OpenPopup(PageManager.Instance.UpGradePage, 1);
            return;
        }
        UnlockNewSkill();
        buySkillPanel.SetActive(false);
    }
    public void BuyByMemmory()
    {
        if (!BuyCombo1(Currency.Memory))
        {
            buySkillPanel.SetActive(false);
            PageManager.Instance.NotEnoughCoin.OpenPopup(PageManager.Instance.UpGradePage, 0);
            return;
        }
        UnlockNewSkill();
        buySkillPanel.SetActive(false);
    }
    void ShowCombo()
    {
        UpdateBtnBuys();
        ShowComboItem();
    }
    /// <summary>
    /// Collects every child of BtnBuys except the last and shows each button only while its
    /// AttackType flag is missing, so an owned combo's button is hidden; at least five children
    /// besides the last are needed.
    /// </summary>
    void UpdateBtnBuys()
    {
        AttackType attackType = SingletonBind<GameData>.Instance.OwnedPlayerDatas.GetPlayer(heroID).OwnedAttackType;
        buys.Clear();
        for (int i = 0; i < BtnBuys.transform.childCount-1; i++)
        {
            buys.Add(BtnBuys.transform.GetChild(i).gameObject);
        }
        buys[0].SetActive(!((attackType& AttackType.DashAttack) == AttackType.DashAttack));
        buys[1].SetActive(!((attackType & AttackType.XXHXAttack) == AttackType.XXHXAttack));
        buys[2].SetActive(!((attackType & AttackType.XXDAttack) == AttackType.XXDAttack));
        buys[3].SetActive(!((attackType & AttackType.HoldRelease) == AttackType.HoldRelease));
        buys[4].SetActive(!((attackType & AttackType.Ultimate) == AttackType.Ultimate));
        // For hero 0 the dash button gets its own Canvas with override sorting order 9999 and a
        // GraphicRaycaster, so it draws above other UI and still receives clicks.
        if (heroID == 0)
        {
            if (buys[0])
            {
                Canvas c = buys[0].GetComponent<Canvas>();
                if (c == null) c = buys[0].AddComponent<Canvas>();
                if (buys[0].GetComponent<GraphicRaycaster>() == null) buys[0].AddComponent<GraphicRaycaster>();
                c.overrideSorting = true; c.sortingOrder = 9999;
            }
            else if (buys[0].GetComponent<Canvas>() != null)
            {
                buys[0].GetComponent<Canvas>().enabled = false;
                buys[0].GetComponent<GraphicRaycaster>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Checks the balance for the chosen currency, deducts the price of combos[indexBuy + 1] and
    /// grants the flag picked by indexBuy; for example, with 50 gems and a price of 80 it returns
    /// false with nothing changed.
    /// </summary>
    bool BuyCombo1(Currency currency)
    {
        if (currency==Currency.Gem)
        {
            int numGem = PrefData.NumGem;
            int gem =combos[indexBuy+1].GetPrice();
            if (numGem<gem)
            {
                return false;
            }
            PrefData.UpdateGem((int)-gem);
        }
        else if (currency == Currency.Memory)
        {
            int numGem = PrefData.GetMemory(heroID);
            int gem = combos[indexBuy+1].GetMemmoryPrice();
            if (numGem < gem)
            {
                return false;
            }
            PrefData.UpdateMemory(heroID,(int) -gem);
        }

        SimplePlayerInfo simplePlayerInfo = SingletonBind<GameData>.Instance.OwnedPlayerDatas.GetPlayer(heroID);
        switch (indexBuy)
        {
            case 0:
                simplePlayerInfo.OwnedAttackType = simplePlayerInfo.OwnedAttackType|AttackType.DashAttack;
                break;
            case 1:
                simplePlayerInfo.OwnedAttackType = simplePlayerInfo.OwnedAttackType | AttackType.XXHXAttack;
                break;
            case 2:
                simplePlayerInfo.OwnedAttackType = simplePlayerInfo.OwnedAttackType | AttackType.XXDAttack;
                break;
            case 3:
                simplePlayerInfo.OwnedAttackType = simplePlayerInfo.OwnedAttackType | AttackType.HoldRelease;
                break;
            case 4:
                simplePlayerInfo.OwnedAttackType = simplePlayerInfo.OwnedAttackType | AttackType.Ultimate;
                break;
        }
       
        // Redraws the buttons and items from the new flags before saving, so the panel shows the
        // purchase at once.
        ShowCombo();
        SingletonBind<GameData>.Instance.OwnedPlayerDatas.SaveData();
        return true;
    }

    /// <summary>
    /// A buy button that is not active in the hierarchy means the combo is owned, so item i + 1 is
    /// unlocked; this relies on UpdateBtnBuys having just set the buttons.
    /// </summary>
    void ShowComboItem()
    {
        for (int i = 0; i < buys.Count; i++)
        {
            if(!buys[i].activeInHierarchy )
            {
                _items[i + 1].UnlockCombo(this);
            }
            else
            {
                _items[i + 1].LockCombo(this);
            }
        }
        // Hero 0 always shows item 1's combo object with white text, whatever its lock state.
        if (heroID == 0)
        {
            _items[1]._objCombo.SetActive(true);
            _items[1]._txtName.color = Color.white;
        }

        // Once dash is owned and the tutorial flag is still set, item 1 is selected and the focus
        // marker is placed 80 units above its equip button, then the flag is cleared.
        if(!buys[0].activeInHierarchy && tutorial == true)
        {
            _items[1].OnSelected(true);
            _items[1].focus.transform.position = _items[1].equipButton.transform.position + Vector3.up*80;
            tutorial = false;
        }
    }
    void UnlockNewSkill()
    {
        // Rebuilds the combo data so the new purchase takes effect; hero 2 also dispatches its
        // unlock event.
        GameData.ComboData.InitCombo();
        if (heroID == 2)
        {
            EventDispatcher.Dispatch(EventKey.UnlockCommandPlayer3);
        }
    }

    public void ClosePanelBuySkill()
    {
        buySkillPanel.SetActive(false);
    }

    /// <summary>
    /// Clears the tutorial flag when the hero already owns dash, which stops later ShowCombo calls
    /// from reselecting item 1.
    /// </summary>
    void CheckTutorial()
    {
        if((SingletonBind<GameData>.Instance.OwnedPlayerDatas.GetPlayer(heroID).OwnedAttackType & AttackType.DashAttack) == AttackType.DashAttack)
        {
            tutorial = false;
        }
    }
}
