/*
 * Acts as the scene's central UI hub: one component holds scene references to the pages and prefab
 * references for popups, and exposes itself through the static Instance set in Awake. Most popups
 * are built lazily by properties that instantiate the prefab on first access, cache it, and build
 * a fresh copy once the cached object has been destroyed, because Unity's == null is true for
 * destroyed objects. Start hides the gameplay objects, picks the main menu or the zone page from a
 * persisted flag, and binds the coin and gem labels to change events. StartGame and StopGame
 * switch the background layers and controls on and off around a run.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class PageManager : MonoBehaviour
{
    /// <summary>
    /// Persisted in PlayerPrefs as an int, 1 for true and 0 for false; a missing key or any other
    /// stored value reads as false, and the value survives restarts.
    /// </summary>
    public bool IsTest
    {
        get => PlayerPrefs.GetInt("IsTest") == 1;
        set => PlayerPrefs.SetInt("IsTest", value ? 1 : 0);
    }

    [SerializeField] public NotifyPage NotifyPage;

    /// <summary>
    /// Assigned in Awake, so other components can use it from their own Start onward but not
    /// reliably from their Awake.
    /// </summary>
    public static PageManager Instance;
    public Transform PageTransform;
    public GameObject BackgroundMenu;

    [Header("Prefabs")]
    public GameObject SettingPrefab;
    public GameObject ShopPrefab;
    public GameObject UpgradePrefab;
    public GameObject PopupNotEnoughCoinPrefab;
    public GameObject PopupNotEnoughCoinPrefab2;
    public GameObject PopupBuyConfirmPrefab;
    public GameObject EndLessPrefab;
    public GameObject DefencePrefab;
    public GameObject DebugPrefab;
    public GameObject TryFinishPrefab;
    public GameObject NoelOfferPrefab;
    public GameObject PackagePrefab;
    public GameObject ListComboPrefab;
    public GameObject RatePopupPrefab;
    public GameObject GiftCodePagePrefab;
    public Luckyspin SpinPage;
    public Luckyspin LuckySpin;
    public PackGroup PackGroup;

    [HideInInspector] public bool PackInit;
    public RewardPackContainer PopupClaim;
    /// <summary>
    /// Lazy accessor: it instantiates under this manager's own transform and moves the copy to the
    /// last sibling so it draws above the other children; after the page destroys itself, the next
    /// read builds a new one.
    /// </summary>
    public GameObject GiftCodePage
    {
        get
        {
            if (_giftCodePage == null)
            {
                _giftCodePage = Instantiate(GiftCodePagePrefab, this.transform);
                _giftCodePage.transform.SetAsLastSibling();
            }
            return _giftCodePage;
        }
    }

    
    /// <summary>
    /// Parented to GamePage rather than this manager, so the list draws only within the game page's
    /// hierarchy and is placed above that page's other children.
    /// </summary>
    public GameObject ListCombo
    {
        get
        {
            if (_listCombo == null)
            {
                _listCombo = Instantiate(ListComboPrefab, GamePage.transform);
                _listCombo.transform.SetAsLastSibling();
            }
            return _listCombo;
        }
    }
    
    private GameObject _giftCodePage;
    private GameObject _listCombo;

    public NoelOfferPopup NoelOfferPopup
    {
        get
        {
            if (_noelOfferPopup == null)
            {
                _noelOfferPopup = Instantiate(NoelOfferPrefab, transform).GetComponent<NoelOfferPopup>();
                _noelOfferPopup.transform.SetAsLastSibling();
            }

            return _noelOfferPopup;
        }
    }

    public PackagePage PackagePage
    {
        get
        {
            if (_packagePage == null)
            {
                _packagePage = Instantiate(PackagePrefab, transform).GetComponent<PackagePage>();
                _packagePage.transform.SetAsLastSibling();
            }

            return _packagePage;
        }
    }
    
    [HideInInspector] public bool popupClaimInit;
    public BlackLoading BlackLoading;
    public BeforeFight BeforeFight;
    
    private NoelOfferPopup _noelOfferPopup;
    private PackagePage _packagePage;
    private TryFinishPage _tryFinishPage;

    /// <summary>
    /// Lives under PageTransform, the container for full pages, and is brought to the front of that
    /// container on creation.
    /// </summary>
    public TryFinishPage TryFinishPage
    {
        get
        {
            if (_tryFinishPage == null)
            {
                _tryFinishPage = Instantiate(TryFinishPrefab, PageTransform).GetComponent<TryFinishPage>();
                _tryFinishPage.transform.SetAsLastSibling();
            }

            return _tryFinishPage;
        }
    }

    private ShopPage _shopPage;

    public ShopPage ShopPage
    {
        get
        {
            if (_shopPage == null)
            {
                _shopPage = Instantiate(ShopPrefab, PageTransform).GetComponent<ShopPage>();
                _shopPage.transform.SetAsLastSibling();
            }

            return _shopPage;
        }
    }

    public GamePopup GamePopup;
    public ControlPage ControlPage;
    private UpgradePage _upGradePage;

    /// <summary>
    /// Unlike most pages, it is placed as the first sibling, so it starts behind every other page
    /// under PageTransform until something reorders it.
    /// </summary>
    public UpgradePage UpGradePage
    {
        get
        {
            if (_upGradePage == null)
            {
                _upGradePage = Instantiate(UpgradePrefab, PageTransform).GetComponent<UpgradePage>();
                _upGradePage.transform.SetAsFirstSibling();
            }

            return _upGradePage;
        }
    }

    public GameObject PlayerProfilePrefab;
    private PlayerProfile playerProfile;

    /// <summary>
    /// Placed first under PageTransform, the same as the upgrade page, so it initially sits behind
    /// the other pages.
    /// </summary>
    public PlayerProfile PlayerProfile
    {
        get
        {
            if (playerProfile == null)
            {
                playerProfile = Instantiate(PlayerProfilePrefab, PageTransform).GetComponent<PlayerProfile>();
                playerProfile.transform.SetAsFirstSibling();
            }

            return playerProfile;
        }
    }

    public ChooseItemPopup ChooseItemPopup;

    //Pages
    [Header("Pages")]
    public ZonePage ZonePage;
    public GamePage GamePage;
    public DailyQuestPage DailyQuestPage;
    public DailyLoginPage DailyLoginPage;
    public AchievementPage AchievementPage;

    public StartPage StartPage;
    public MainMenuPage MainMenuPage;
    private PopupNotEnoughCoin _notEnoughCoin;
    private PopupNotEnoughCoin2 _notEnoughCoin2;

    public PopupNotEnoughCoin NotEnoughCoin
    {
        get
        {
            if (_notEnoughCoin == null)
            {
                _notEnoughCoin = Instantiate(PopupNotEnoughCoinPrefab, PageTransform).GetComponent<PopupNotEnoughCoin>();
                _notEnoughCoin.transform.SetAsLastSibling();
            }

            return _notEnoughCoin;
        }
    }

    public PopupNotEnoughCoin2 NotEnoughCoin2
    {
        get
        {
            if (_notEnoughCoin2 == null)
            {
                _notEnoughCoin2 = Instantiate(PopupNotEnoughCoinPrefab2, PageTransform)
                    .GetComponent<PopupNotEnoughCoin2>();
                _notEnoughCoin2.transform.SetAsLastSibling();
            }

            return _notEnoughCoin2;
        }
    }

    private SettingPage _settingPage;

    /// <summary>
    /// SetSiblingIndex(childCount - 2) puts the new page just below the last child. For example,
    /// with 5 children after instantiation the new page is at index 4, and moving it to 3 keeps the
    /// previously last child drawn above it.
    /// </summary>
    public SettingPage SettingPage
    {
        get
        {
            if (_settingPage == null)
            {
                _settingPage = Instantiate(SettingPrefab, this.transform).GetComponent<SettingPage>();
                _settingPage.transform.SetSiblingIndex(this.transform.childCount - 2);
            }

            return _settingPage;
        }
    }

    public LoadingPage LoadingPage;
    private PopupBuyConfirm _buyConfirm;

    /// <summary>
    /// Placed with the same childCount - 2 rule as SettingPage, so the manager's last child stays
    /// on top of the confirmation popup.
    /// </summary>
    public PopupBuyConfirm BuyConfirm
    {
        get
        {
            if (_buyConfirm == null)
            {
                _buyConfirm = Instantiate(PopupBuyConfirmPrefab, this.transform).GetComponent<PopupBuyConfirm>();
                _buyConfirm.transform.SetSiblingIndex(this.transform.childCount - 2);
            }

            return _buyConfirm;
        }
    }

    public GameObject Black;
    public HitControl HitControl;
    public Text TxtNumCoin;
    public Text TxtNumGem;
    
    //Intro
    [Header("Intro & Tutorial")] private Intro1 _intro1;
    private Intro1 _intro2;
    private Intro1 _intro3;
    private Intro1 _intro4;
    private Intro1 _intro5;
    private Intro1 _intro3_2;
    private Intro1 _intro4_1;

    /// <summary>
    /// Builds the intro by looking up the prefab named "Intro1" in GameData.Intros. It is
    /// instantiated without a parent and then attached to this manager, so it needs the fix-ups
    /// below; the name must match an entry for the lookup to return a prefab.
    /// </summary>
    public Intro1 Intro1
    {
        get
        {
            if (_intro1 == null)
            {
                _intro1 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro1"))
                        .GetComponent<Intro1>();
                // SetParent keeps the world position by default, so the scale and rect values are
                // reset afterwards instead of inheriting whatever the unparented instance had.
                _intro1.transform.SetParent(this.transform);
                _intro1.transform.localScale = Vector3.one;
                // Zeroing both offsets makes the rect's edges sit exactly on its anchors, and the
                // zero anchored position removes any leftover shift, including on z.
                _intro1.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro1.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro1.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro1;
        }
    }

    /// <summary>
    /// Same build and layout steps as Intro1, using the prefab named "Intro2".
    /// </summary>
    public Intro1 Intro2
    {
        get
        {
            if (_intro2 == null)
            {
                _intro2 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro2"))
                        .GetComponent<
                            Intro1>();
                _intro2.transform.SetParent(this.transform);
                _intro2.transform.localScale = Vector3.one;
                _intro2.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro2.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro2.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro2;
        }
    }

    /// <summary>
    /// Same build and layout steps as Intro1, using the prefab named "Intro3".
    /// </summary>
    public Intro1 Intro3
    {
        get
        {
            if (_intro3 == null)
            {
                _intro3 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro3"))
                        .GetComponent<
                            Intro1>();
                _intro3.transform.SetParent(this.transform);
                _intro3.transform.localScale = Vector3.one;
                _intro3.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro3.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro3.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro3;
        }
    }
    
    /// <summary>
    /// Same build and layout steps as Intro1, using the prefab named "Intro4".
    /// </summary>
    public Intro1 Intro4
    {
        get
        {
            if (_intro4 == null)
            {
                _intro4 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro4"))
                        .GetComponent<
                            Intro1>();
                _intro4.transform.SetParent(this.transform);
                _intro4.transform.localScale = Vector3.one;
                _intro4.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro4.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro4.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro4;
        }
    }

    /// <summary>
    /// Same build and layout steps as Intro1, using the prefab named "Intro5".
    /// </summary>
    public Intro1 Intro5
    {
        get
        {
            if (_intro5 == null)
            {
                _intro5 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro5"))
                        .GetComponent<
                            Intro1>();
                _intro5.transform.SetParent(this.transform);
                _intro5.transform.localScale = Vector3.one;
                _intro5.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro5.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro5.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro5;
        }
    }
    
    /// <summary>
    /// Same build and layout steps as Intro1, using the prefab named "Intro3_2".
    /// </summary>
    public Intro1 Intro3_2
    {
        get
        {
            if (_intro3_2 == null)
            {
                _intro3_2 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro3_2"))
                        .GetComponent<
                            Intro1>();
                _intro3_2.transform.SetParent(this.transform);
                _intro3_2.transform.localScale = Vector3.one;
                _intro3_2.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro3_2.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro3_2.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro3_2;
        }
    }
    /// <summary>
    /// Same build and layout steps as Intro1, but the prefab is looked up as "Intro4-1", with a
    /// hyphen, while the property and field use an underscore.
    /// </summary>
    public Intro1 Intro4_1
    {
        get
        {
            if (_intro4_1 == null)
            {
                _intro4_1 = Instantiate(SingletonBind<GameData>.Instance.Intros.Find(s => s.name == "Intro4-1"))
                        .GetComponent<
                            Intro1>();
                _intro4_1.transform.SetParent(this.transform);
                _intro4_1.transform.localScale = Vector3.one;
                _intro4_1.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _intro4_1.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                _intro4_1.GetComponent<RectTransform>().anchoredPosition3D = Vector2.zero;
            }

            return _intro4_1;
        }
    }


    public GameObject BackgroundManager;
    public GameObject BackgroundObject;
    public float InverseRatio;
    
    public float MaxExpCurrentLevel;
    public bool UpgradeOnTutorial;

    /// <summary>
    /// Runs before any Start, so Instance, the frame rate and the notify page are ready before
    /// other components query them.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 300;
        // On iPhone, vSyncCount is set to 0 so that targetFrameRate governs the frame rate instead
        // of the display refresh.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            QualitySettings.vSyncCount = 0;
        }

        BlackLoading.Init();

        // The notify page's static Instance is filled from this serialized reference before the
        // page is deactivated, so it stays reachable while hidden.
        NotifyPage.Instance = NotifyPage;
        NotifyPage.gameObject.SetActive(false);
    }

    void Start()
    {
        // Subscribes test to GameController.OnLoadNew; nothing in this class unsubscribes it.
        GameController.OnLoadNew += test;
        // The debug overlay is added only when this PlayerPrefs string equals "true" exactly.
        if (PlayerPrefs.GetString("Overdrive") == "true")
        {
            AddDebug();
        }

        // The order matters here: FindObjectOfType and GameObject.Find locate only active objects.
        // The player and the two background roots must be found while still active, before the
        // lines below deactivate them.
        GameController.Instance.Player = FindObjectOfType<PlayerController>();
        BackgroundManager = GameObject.Find("Backgrounds");
        BackgroundObject = GameObject.Find("BgObjects");
        SpinPage.gameObject.SetActive(false);
        Black.SetActive(false);
        GamePage.gameObject.SetActive(false);
        ControlPage.gameObject.SetActive(false);
        GamePopup.gameObject.SetActive(false);
        GameController.Instance.Player.gameObject.SetActive(false);
        BackgroundManager.SetActive(false);
        BackgroundObject.SetActive(false);
        TopMenu.Instance?.SetActive(false);
        TxtNumCoin.text = PrefData.NumSoul.ToString();
        TxtNumGem.text = PrefData.NumGem.ToString();
        // In test mode the zone page opens directly and the first gate is clicked. This reads
        // Items[0], so the level group needs at least one item.
        if (!IsTest)
        {
            MainMenuPage.gameObject.SetActive(true);
            ZonePage.gameObject.SetActive(false);
        }
        else
        {
            MainMenuPage.gameObject.SetActive(false);
            ZonePage.gameObject.SetActive(true);
            ZonePage.LevelGroupObj.OnGateClick(ZonePage.LevelGroupObj.Items[0]);
        }

        // Each change event tweens the label to the new value over 1 second, scrambling with
        // numerals along the way.
        EventDispatcher.AddListener(EventKey.OnSoulChanged, () =>
        {
            TxtNumCoin.DOText(PrefData.NumSoul.ToString(), 1f, richTextEnabled: false, scrambleMode: ScrambleMode.Numerals);
        }, false);
        EventDispatcher.AddListener(EventKey.OnGemChanged, () =>
        {
            
            TxtNumGem.DOText(PrefData.NumGem.ToString(), 1f, richTextEnabled: false, scrambleMode: ScrambleMode.Numerals);
        }, false);
        // Set last in Start; test checks this value together with the current level.
        leng = 20;
        StartPage.InitItems();
    }

    /// <summary>
    /// Uses the same childCount - 2 placement as SettingPage, so the overlay sits just below the
    /// manager's last child.
    /// </summary>
    public void AddDebug()
    {
        GameObject go = Instantiate(DebugPrefab, this.transform);
        go.transform.SetSiblingIndex(this.transform.childCount - 2);
    }


    private int leng;

   
    /// <summary>
    /// Handler for GameController.OnLoadNew. It acts only when leng is not 20 and the level is at
    /// least 2, and then calls the main menu's rate action and the game popup's menu button.
    /// </summary>
    void test()
    {
        if (leng != 20 && GameController.Level >= 2)
        {
            PageManager.Instance.MainMenuPage.OnButtonRateClick();
            PageManager.Instance.GamePopup.ButtonMenuClick();
        }

        
    } 
    /// <summary>
    /// Turns the two background roots back on; Start deactivates them, and StopGame deactivates
    /// them again.
    /// </summary>
    public void StartGame()
    {
        BackgroundObject.SetActive(true);
        BackgroundManager.SetActive(true);
        RecommendCombo.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors StartGame and also hides the control page and clears its button cooldowns, so
    /// nothing carries over into the next run.
    /// </summary>
    public void StopGame()
    {
        BackgroundObject.SetActive(false);
        BackgroundManager.SetActive(false);
        ControlPage.Hide();
        ControlPage.StopAllButtonCooldown();
        RecommendCombo.Instance.Hide();
    }

    /// <summary>
    /// Checks are tried in order and the first match wins: any active ShopPage in the scene or an
    /// active GamePopup ends the call, otherwise the shop opens from the start page or the zone
    /// page with argument 2.
    /// </summary>
    public void ButtonPlusSoulClick()
    {
        if (FindObjectOfType<ShopPage>() != null)
        {
            return;
        }

        if (GamePopup.gameObject.activeInHierarchy)
        {
            return;
        }

        // The global:: prefix reaches the StartPage type's static IsShowing; without it, StartPage
        // would resolve to this class's StartPage field.
        if (global::StartPage.IsShowing)
        {
            StartPage.ButtonShopClick(2);
            return;
        }

        if (ZonePage.gameObject.activeInHierarchy)
        {
            ZonePage.ButtonShopClick(2);
            return;
        }

        if (GamePopup.gameObject.activeInHierarchy)
        {
            GamePopup.OpenShop(2);
            return;
        }

        if (ShopPage.gameObject.activeInHierarchy)
        {
            ShopPage.OpenSoulShop();
            return;
        }
    }

    /// <summary>
    /// Same routing as ButtonPlusSoulClick, but it passes 3 to the shop calls and opens the gem
    /// shop at the end.
    /// </summary>
    public void ButtonPlusGemClick()
    {
        if (FindObjectOfType<ShopPage>() != null)
        {
            return;
        }

        if (GamePopup.gameObject.activeInHierarchy)
        {
            return;
        }

        if (global::StartPage.IsShowing)
        {
            StartPage.ButtonShopClick(3);
            return;
        }

        if (ZonePage.gameObject.activeInHierarchy)
        {
            ZonePage.ButtonShopClick(3);
            return;
        }

        if (GamePopup.gameObject.activeInHierarchy)
        {
            GamePopup.OpenShop(3);
            return;
        }

        if (ShopPage.gameObject.activeInHierarchy)
        {
            ShopPage.OpenGemShop();
            return;
        }
    }

    /// <summary>
    /// Shows the black overlay, fades it from transparent to opaque black over 2 seconds, then
    /// hides it and runs callback. Callers continue only from the callback, not after this method
    /// returns.
    /// </summary>
    public void ShowBossDieEffect(Action callback)
    {
        Black.SetActive(true);
        Image blackImage = Black.GetComponent<Image>();
        // Alpha is reset to 0 first, so each call fades in from fully transparent even if an
        // earlier fade left the image opaque.
        blackImage.color = new Color(r: 0, g: 0, b: 0, a: 0);
        blackImage.DOColor(Color.black, duration: 2).OnComplete(() =>
        {
            Black.SetActive(false);
            callback.Invoke();
        });
    }
}
