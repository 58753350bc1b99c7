/*
 * Runs the hero-selection page shown before a game starts. The Start coroutine waits for the end
 * of the first frame, builds one StartItem card per shop weapon, focuses the carousel on the saved
 * hero and subscribes OnFocusComplete. Whenever the carousel then settles, OnFocusComplete equips
 * an unlocked hero through its card. UpdateUI sets the Start, combo and free-get buttons from the
 * focused hero's unlock, borrow and rating state. Static fields carry the equipped id and a change
 * flag across enables, and OnEnable reconciles them with GameData and PrefData each time the page
 * reappears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Loc = I2.Loc.LocalizationManager;

public class StartPage : PageBase
{
    /// <summary>
    /// Equipped hero id as the page last saw it; static, so StartItem can write it and it outlives
    /// the page being disabled.
    /// </summary>
    public static int CurWeaponquipped = 0;
    /// <summary>
    /// When true on an enable after initialization, every card's state is rebuilt and the flag is
    /// cleared.
    /// </summary>
    public static bool IsDataChanged = false;
    /// <summary>
    /// True between Show and Hide.
    /// </summary>
    public static bool IsShowing;

    /// <summary>
    /// Cards in hero-id order: InitWeaponUi fills it so WeaponsUi[i] is the card for hero i.
    /// </summary>
    [Header("UI References")] public List<StartItem> WeaponsUi;
    public Text TxtLevel;
    public Transform WeaponsScroll;
    public GameObject ItemPrefab;
    public List<GameObject> Items;
    public Transform ItemContainer;
    [HideInInspector] public int WeaponPress;
    [HideInInspector] public float WeaponSpeed;

    [Header("Animation Reference")] [SerializeField]
    private RectTransform _topRect;

    [SerializeField] private RectTransform _bottomRect;
    [SerializeField] private RectTransform _btnBackRect;
    [SerializeField] private RectTransform _btnPlayRect;
    /// <summary>
    /// Set once the cards exist; keeps OnEnable from rebuilding card states before Start has run.
    /// </summary>
    private bool _isInited = false;

    public ScrollLoop ScrollLoop;
    [SerializeField] private TextMeshProUGUI txtPlay;
    [SerializeField] private Button viewComboButton;
    [SerializeField] private ViewComboControl viewComboControl;
    
    [SerializeField] private GameObject panelTutorial;
    [SerializeField] private GameObject focusTutorial;
    
    public Button BtnStart;
    [SerializeField] private Sprite[] startGameIcons;
    [SerializeField] private Image startGameBtnicon;
    [SerializeField] public Button freegetBtn;
    /// <summary>
    /// Hero id recorded by OnbuttonTryClick and equipped by ShowVideoComplete.
    /// </summary>
    private int tyrCharacterId;
    [SerializeField] public UI_HeroInfo info;

    private IEnumerator Start()
    {
        // Delays card creation to the end of the first frame; OnEnable has already run by then and
        // found no cards.
        yield return new WaitForEndOfFrame();
        InitWeaponUi();
        _isInited = true;
        // InitWeaponUi left the carousel at index 0; it is moved to the saved hero here.
        ScrollLoop.StartIndex = PrefData.CurrentPlayerID;
        ScrollLoop.FocusWithID();
        // From here each carousel stop runs OnFocusComplete for the focused card.
        ScrollLoop.OnFocusComplete += OnFocusComplete;
        UpdateUI();
    }

    private void FreeGetClick()
    {
    }

    private void RateCompleteCallBack()
    {
        // After rating, the page buttons and every card's lock look are refreshed, since the
        // rate-reward override depends on PrefData.Rated.
        UpdateUI();
        foreach (var item in WeaponsUi)
        {
            item.UpdateUI();
        }
    }

    private void SetScroCallBack()
    {
        ScrollLoop.FocusWithAppointId(PrefData.TryingPlayerID);
    }

    public void InitItems()
    {
        var _itemShopData = SingletonFree<GameResources>.Instance.ShopData.Items;

        // The prefab instance in the container serves as item 0 and Count-1 clones follow, so 5
        // items give the prefab plus 4 clones; child i of ItemContainer is taken to match item i.
        Items.Add(ItemPrefab);
        for (int i = 0; i < _itemShopData.Count - 1; i++)
        {
            Items.Add(Instantiate(ItemPrefab, ItemContainer));
        }

        for (int i = 0; i < _itemShopData.Count; i++)
        {
            // Soul items keep their slot but are hidden, so later children still line up with
            // their data index.
            if (_itemShopData[i].Type == ItemGameType.Soul) //拿掉灵魂卡道具生成
            {
                ItemContainer.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                ItemContainer.GetChild(i).GetComponent<ItemGameItem>().Init(_itemShopData[i], i);
            }
        }
    }

    private void UpdatePlayerItems()
    {
    }

    void OnFocusComplete()
    {
        Debug.Log("当对焦完成时候----------------------");
        // The card's OnClick does the actual equipping; the UpdateUI call after it may still
        // override these button settings.
        if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(ScrollLoop.CurIndex))
        {
            BtnStart.interactable = true;
            WeaponsUi[ScrollLoop.CurIndex].OnClick();
            viewComboButton.gameObject.SetActive(true);
            SpecialAttackNotification.CharacterIdSelected = ScrollLoop.CurIndex;
            
            UpdateUI();
        }
        else
        {
            BtnStart.interactable = false;
            viewComboButton.gameObject.SetActive(false);
            
            UpdateUI();
        }
    }
    
    private void OnEnable()
    {
        info.Init();
        // The tutorial shows only while the story tutorial is unfinished and
        // ZonePage.Instance.numberTutorial is 1.
        if (PrefData.FinishPlayStoryTutorial == false && ZonePage.Instance.numberTutorial == 1)
        {
            TutorialPlayGame();
        }
        else
        {
            panelTutorial.SetActive(false);
            focusTutorial.SetActive(false);
        }
        

        // If the equipped hero changed while the page was hidden, or comes from the save, the page
        // takes it as its own; once the cards exist the highlight moves: the stored id goes to
        // state 1 and the PrefData id goes to state 0.
        if (SingletonBind<GameData>.Instance.CurrentPlayer.ID != CurWeaponquipped)
        {
            // No cards exist on the first enable, which runs before Start builds them.
            if (WeaponsUi.Count > 0)
            {
                WeaponsUi[CurWeaponquipped].UpdateState(1);
                WeaponsUi[PrefData.CurrentPlayerID].UpdateState(0);
            }
            CurWeaponquipped = SingletonBind<GameData>.Instance.CurrentPlayer.ID;
        }

        if (_isInited && IsDataChanged)
        {
            IsDataChanged = false;
            UpdateWeaponState();
        }

        UpdateUI();
        viewComboControl.gameObject.SetActive(false);
        // Written last so the saved id matches the hero the page now treats as equipped.
        PrefData.CurrentPlayerID = CurWeaponquipped;
    }

    void ShowWithAnimation()
    {
        // Buttons start at zero scale and pop in over 0.2s only after the bottom bar ends its 0.3s
        // slide; the bars start 200 units off their rest position, above and below.
        _btnBackRect.localScale = Vector3.zero;
        _btnPlayRect.localScale = Vector3.zero;

        _topRect.anchoredPosition = new Vector2(0, 200);
        _topRect.DOAnchorPosY(0, 0.3f);
        _bottomRect.anchoredPosition = new Vector2(0, -200);
        _bottomRect.DOAnchorPosY(0, 0.3f).OnComplete(() =>
        {
            _btnBackRect.DOScale(1, 0.2f);
            _btnPlayRect.DOScale(1, 0.2f);
        });
    }

    public override void Show(Action callback = null)
    {
        IsShowing = true;
        base.Show(null);
        if (GameController.PlayMode == PlayMode.Endless)
        {
            TxtLevel.text = Loc.GetTranslation("SURVIVAL");
        }
        else if (GameController.PlayMode == PlayMode.Story)
        {
            // Level is shown one higher, so Level 0 reads as LEVEL 1; modes not listed keep the
            // previous text.
            TxtLevel.text = Loc.GetTranslation("LEVEL") + " " + (GameController.Level + 1);
        }
        else if (GameController.PlayMode == PlayMode.Defence)
        {
            TxtLevel.text = Loc.GetTranslation("DEFENSE");
        }
        else if (GameController.PlayMode == PlayMode.Adventure)
        {
            TxtLevel.text = Loc.GetTranslation("ADVENTURE");
        }
    }

    public override void Hide()
    {
        base.Hide();
        IsShowing = false;
    }

    public void UpdateWeaponState()
    {
        // Same rule as InitWeaponUi: unlocked and current gets state 0, other unlocked heroes 1,
        // locked heroes 2.
        var count = WeaponsUi.Count;
        for (var i = 0; i < count; i++)
        {
            Debug.Log(SingletonBind<GameData>.Instance.IsUnlockedPlayer(i)
                      + "         " + i);
            if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(i))
            {
                if (SingletonBind<GameData>.Instance.CurrentPlayer.ID == i)
                {
                    WeaponsUi[i].UpdateState(0);
                }
                else
                {
                    WeaponsUi[i].UpdateState(1);
                }
            }
            else
            {
                WeaponsUi[i].UpdateState(2);
            }
        }
    }

    public void InitWeaponUi()
    {
        var container = WeaponsScroll;
        // The first child of WeaponsScroll is the template and becomes card 0; Count-1 clones
        // follow, giving one card per weapon entry.
        var prefab = container.GetChild(0).gameObject;
        var _weaponShopData = SingletonFree<GameResources>.Instance.ShopData.Weapons;

        var count = _weaponShopData.Count - 1;
        WeaponsUi.Add(prefab.GetComponent<StartItem>());
        for (var i = 0; i < count; i++)
        {
            var obj = Instantiate(prefab, container);
            var script = obj.GetComponent<StartItem>();
            WeaponsUi.Add(script);
        }

        count = WeaponsUi.Count;
        for (var i = 0; i < count; i++)
        {
            var item = WeaponsUi[i];
            item.Init(OnButtonStartClick, FreeGetClick);
            // PlayerSelectIcons needs an entry for every weapon index.
            item.transform.Find("Icon").GetComponent<Image>().sprite =
                SingletonBind<GameData>.Instance.PlayerSelectIcons[i];
            // Index is assigned before UpdateState, which looks up shop data by Index in its
            // locked branch.
            item.Index = i;
            item.ItemType = StartItemType.Weapon;

            if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(i))
            {
                if (SingletonBind<GameData>.Instance.CurrentPlayer.ID == i)
                {
                    item.UpdateState(0);
                }
                else
                {
                    item.UpdateState(1);
                }
            }
            else
            {
                item.UpdateState(2);
            }

            // Only the first seven cards lose their coming-soon overlay and so accept taps; later
            // cards hide their Name and Buy children.
            if (i < 7)
                WeaponsUi[i].HideCommingSoon();
            else
                WeaponsUi[i].ShowCommingSoon();

            WeaponsUi[i].transform.Find("Name").GetComponent<Text>().text = _weaponShopData[i].Name;
        }

        ScrollLoop.InitWithStartIndex(0);
    }

    public static void AddEventTriggerListener(EventTrigger trigger, EventTriggerType eventType,
        System.Action<BaseEventData> callback)
    {
        // Each call appends a new entry, so registering the same callback twice fires it twice.
        var entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(callback.Invoke);
        trigger.triggers.Add(entry);
    }

    public void OnButtonStartClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.Play);
        GameController.Instance.StartGame();
        GameController.UseItemStartGame();
    }

    bool OnbuttonTryClick()
    {
        // Returns false when no hero is flagged Borrow; otherwise records that hero's id only when
        // the Start button label equals the given text.
        var _porior = SingletonFree<GameResources>.Instance.PlayerDatas.Players.Find(id => id.Borrow);
        if (_porior == null) return false;
        var id = _porior.ID;
        if (BtnStart.GetComponentInChildren<Text>().text == "免费试用")
        {
            tyrCharacterId = id;
            return true;
        }

        return false;
    }

    void ShowVideoComplete()
    {
        // Equips the recorded hero the same way StartItem.OnClick does, then starts the game.
        PrefData.CurrentPlayerID = tyrCharacterId;
        CurWeaponquipped = PrefData.CurrentPlayerID;
        SingletonBind<GameData>.Instance.ReloadCurrentPlayer();
        SoundController.PlaySoundEffect(SoundController.Instance.Play);
        GameController.Instance.StartGame();
        GameController.UseItemStartGame();
    }


    public void OnButtonBackClick()
    {
        // Brings Start back to the front, undoing OnViewButtonClicked moving it to the back; the
        // page swap happens inside the loading callback.
        BtnStart.transform.SetAsLastSibling();
        GameController.ClearItemUse();
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        BlackLoading.Instance.Loading(() =>
        {
            Hide();
            PageManager.Instance.ZonePage.Show();
        });
    }

    public override void OnBackButtonClick()
    {
        OnButtonBackClick();
    }

    public void NextCharacterClick()
    {
        ScrollLoop.NextItemClick();
        info.Close();
    }

    public void BackCharaterClick()
    {
        ScrollLoop.BackItemClick();
        info.Close();
    }

    public void ButtonShopClick(int tabIndex = 0)
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // The tab index is stored statically before the shop opens, so the shop can read it.
        ShopPage.TabIndex = tabIndex;

        BlackLoading.Instance.Loading(() =>
        {
            // The page is deactivated rather than hidden, so Hide does not run and IsShowing stays
            // true.
            PageManager.Instance.StartPage.gameObject.SetActive(false);
            PageManager.Instance.ShopPage.OpenPage(this);
        });
    }
    
    public void OnViewButtonClicked()
    {
        TopMenu.Instance?.SetActive(false);
        // Moving Start to the first sibling draws it under the combo view; the close callback
        // restores only the top menu.
        BtnStart.transform.SetAsFirstSibling();
        viewComboControl.SetCombos(SingletonBind<GameData>.Instance.GetOwnedPlayer(CurWeaponquipped),
            () =>
            {
                TopMenu.Instance?.SetActive(true);
            });
    }

    private void UpdateUI()
    {
        // The focused hero counts as playable when it is unlocked, or when it is borrowed and the
        // mode is Story.
        if (SingletonBind<GameData>.Instance.IsUnlockedPlayer(ScrollLoop.CurIndex)
        || (SingletonFree<GameResources>.Instance.GetPlayer(ScrollLoop.CurIndex).Borrow && GameController.PlayMode == PlayMode.Story))
        {          
            // Even in this branch a borrowed hero keeps Start and the combo button off.
            if (SingletonFree<GameResources>.Instance.GetPlayer(ScrollLoop.CurIndex).Borrow)
            {
                BtnStart.interactable = false;
                viewComboButton.gameObject.SetActive(false);
                SpecialAttackNotification.CharacterIdSelected = ScrollLoop.CurIndex;
                BtnStart.GetComponentInChildren<Text>().text = "开始战斗";
                startGameBtnicon.sprite = startGameIcons[0];
            }
            else
            {
                
                BtnStart.GetComponentInChildren<Text>().text = "开始战斗";
                startGameBtnicon.sprite = startGameIcons[0];
                BtnStart.interactable = true;
                
                viewComboButton.gameObject.SetActive(true);
            }
        }
        else
        {
            startGameBtnicon.sprite = startGameIcons[0];
            BtnStart.interactable = false;
            viewComboButton.gameObject.SetActive(false);
            BtnStart.GetComponentInChildren<Text>().text = "开始战斗";
        }
        // For the rate-reward hero, while the rating offer is in state 2 and not rated, the
        // free-get button replaces Start.
        if (ScrollLoop.CurIndex == GameDefine.rateRewardPlayerId
            && GameDefine.rateShowState == 2
            && !PrefData.Rated)
        {
            BtnStart.gameObject.SetActive(false);
            freegetBtn.gameObject.SetActive(true);
        }
        else 
        {
            BtnStart.gameObject.SetActive(true);
            freegetBtn.gameObject.SetActive(false);
        }
    }

    private void TutorialPlayGame()
    {
        panelTutorial.SetActive(true);
        focusTutorial.SetActive(true);
        // The second child of the focus marker plays its animation, and Start is raised to the
        // last sibling so it draws above the tutorial panel.
        focusTutorial.transform.GetChild(1).GetComponent<Animation>().Play();
        BtnStart.transform.SetAsLastSibling();
    }
}
