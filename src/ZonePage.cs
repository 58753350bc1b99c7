/*
 * Drives the zone menu page: mode selection, story, survival, adventure and defense subgroups,
 * first-time tutorials, special packs, and buttons that open other pages. Awake publishes the
 * static Instance. Start leaves only the mode selection group visible. Every OnEnable reruns the
 * tutorial chain, refreshes the opened-level counter and greys out locked modes. Most buttons play
 * a tap sound and do their page switching inside a BlackLoading callback, so the change lands
 * behind the loading screen. ZoneProgress and ZoneProgressDot drive a separate row of dots with
 * connecting lines and lock icons.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZonePage : PageBase
{
    /// <summary>
    /// Assigned in Awake, so it points to whichever ZonePage woke last.
    /// </summary>
    public static ZonePage Instance;

    /// <summary>
    /// Reset to 0 in every Awake.
    /// </summary>
    public static int _numberGamePlay;

    [Header("UI References")]
    [SerializeField]
    private RectTransform _topRect;

    [Header("UI References")]
    [SerializeField]
    private RectTransform _bottomRect;

    [Header("UI References")]
    [SerializeField]
    private RectTransform _btnBackRect;

    [Header("UI References")]
    [SerializeField]
    private RectTransform _btnUpgradeRect;

    [Header("UI References")]
    [SerializeField]
    private RectTransform _btnShopRect;

    [SerializeField]
    private List<AnchorPathInfor> _anchorPaths;

    public GameObject TxtSurvivalRequire;

    public GameObject TxtDefenseRequire;

    public Button ButtonNextInStoryMode;

    public Button btnStartPack;

    public Button btnDailyLogin;
    [Header("Game mode")]
    public Text TxtLevelOpened;
    public Text TxtMaxWaveOpened;

    public GameObject NotifyMission;

    public GameObject NotifyEventRotation;
    public GameObject PanelPlayGameTutorial;
    public GameObject FocusPlayGameTutorial;
    public GameObject FocusTutorialQuestMission;

    public GameObject EndlessOptionObj;

    public StoryModeGroup LevelGroupObj;
    public ModePage ModeGroupObj;
    public DefenseModeGroup DefenseModeGroup;
    public AdventureModeGroup AdventureGroup;

    public EventPage EventPage;

    [Header("Gate Item")]
    public GameObject GateTemplate;

    public Sprite GateItemSelectSprite;
    public Sprite GateItemDeselectSprite;
    public Color GateItemSelectColor;
    public Color GateItemDeselectColor;
    public Color GateItemLockColor;

    public GameObject ObjSelection;
    public GameObject PanelUpgrade;
    public GameObject FocusUpgrade;
    public GameObject FocusEventRotation;
    public GameObject ModePlay;

    public GameObject BtnUpgrade;

    public Animation AnimationFocusUpgrade;

    public int CurGateSelected = 0;

    public SpecialPackManager SpecialPackManager;
    public TryPackController TryPack;

    #region Unity methods

    /// <summary>
    /// Instance is assigned before base.Awake runs, and the play counter is reset each time a page
    /// wakes.
    /// </summary>
    public override void Awake()
    {
        Instance = this;
        base.Awake();
        _numberGamePlay = 0;
    }

    /// <summary>
    /// Shows only the mode selection group and tries the special pack once, if no earlier call has
    /// shown it yet.
    /// </summary>
    private void Start()
    {
        TopMenu.Instance?.SetActive(true);
        LevelGroupObj.gameObject.SetActive(false);
        EndlessOptionObj.SetActive(false);
        AdventureGroup.gameObject.SetActive(false);
        DefenseModeGroup.gameObject.SetActive(false);
        ModeGroupObj.gameObject.SetActive(true);
        CheckShowMoreGameAds();
        if (!showedPack)
        {
            StartOpenPack();
        }
    }

    private void CheckShowMoreGameAds()
    {
    }

    /// <summary>
    /// Set only when a pack is actually shown, so later calls from Start or PlayAllTutorial skip
    /// StartOpenPack for the life of this component.
    /// </summary>
    private bool showedPack = false;

    #region Pack update
    /// <summary>
    /// Stops early while the GameData singleton does not exist. Otherwise it refreshes the pack
    /// buttons on every call, but starts the pack display only after the main tutorial and both
    /// damage and HP upgrade steps are finished.
    /// </summary>
    private void StartOpenPack()
    {
        if (SingletonBind<GameData>.Instance == null)
            return;

        SetupPackButton();
        if (PrefData.FinishTutorial && PrefData.FinisUpgradeDamage && PrefData.FinisUpgradeHp)
        {
            showedPack = true;
            SpecialPackManager.StartShowPack();
            return;
        }
    }


    #endregion
    /// <summary>
    /// Toggles the dimming panel and the upgrade focus independently; (false, false) hides both.
    /// </summary>
    private void SetupUpgradeTutorial(bool isPanel, bool isFocus)
    {
        PanelUpgrade.SetActive(isPanel);
        FocusUpgrade.SetActive(isFocus);
    }

    private void SetupPlayTutorial(bool isPanel, bool isFocus)
    {
        // The first child of ModePlay gets its own Canvas while the play tutorial runs; an enabled
        // Canvas means the tutorial is already up, so it is not started twice. Without that Canvas
        // the play button cannot be raised above the panel, so the tutorial is not started.
        GameObject parrentTutorial = ModePlay.transform.GetChild(0).gameObject;
        Canvas tutorialCanvas = parrentTutorial.GetComponent<Canvas>();
        if (tutorialCanvas == null || tutorialCanvas.enabled == true)
            return;

        PanelPlayGameTutorial.SetActive(isPanel);
        FocusPlayGameTutorial.SetActive(isFocus);


        // Moves the panel to the top and then the focus above it, so the focus draws over the
        // dimming panel.
        PanelPlayGameTutorial.transform.SetAsLastSibling();
        FocusPlayGameTutorial.transform.SetAsLastSibling();

        // Only the panel case plays the pointer animation on the focus's second child and enables
        // the play button's raycaster and canvas, so it both draws and takes clicks above the
        // panel.
        if (isPanel)
        {
            FocusPlayGameTutorial.transform.GetChild(1).GetComponent<Animation>().Play();
            TopMenu.Instance?.SetAsSibling(true);
            parrentTutorial.GetComponent<GraphicRaycaster>().enabled = true;
            parrentTutorial.GetComponent<Canvas>().enabled = true;
        }
    }

    /// <summary>
    /// Shows the quest tutorial once, when the mission notification is visible and the HP upgrade
    /// is done. Only the presence of the PlayerPrefs key is tested, so the stored 0 just marks it
    /// as seen. Later calls take the hide path.
    /// </summary>
    private void TutorialMission()
    {
        if (NotifyMission.activeInHierarchy)
        {
            if (PrefData.FinisUpgradeHp)
            {
                if (!PlayerPrefs.HasKey("TutorialQuestMission"))
                {
                    PlayerPrefs.SetInt("TutorialQuestMission", 0);
                    SetTutorialQuestMission(true);
                }
                else
                {
                    SetTutorialQuestMission(false);
                }
            }
        }
    }

    /// <summary>
    /// true dims the screen with the shared upgrade panel, raises the quest focus and its pointer
    /// animation, and moves the mission button to the top so it stays clickable. false hides the
    /// panel and the focus and puts the top menu back.
    /// </summary>
    private void SetTutorialQuestMission(bool tutorial = true)
    {
        if(tutorial == true)
        {
            TopMenu.Instance?.SetAsSibling(true);
            PanelUpgrade.SetActive(true);
            PanelUpgrade.transform.SetAsLastSibling();
            FocusTutorialQuestMission.SetActive(true);
            FocusTutorialQuestMission.transform.SetAsLastSibling();
            FocusTutorialQuestMission.transform.GetChild(1).GetComponent<Animation>().Play();
            ModeGroupObj.btnMission.transform.SetAsLastSibling();
        }
        else
        {
            TopMenu.Instance?.SetAsSibling(false);
            PanelUpgrade.SetActive(false);
            FocusTutorialQuestMission.SetActive(false);
        }
        
    }

    /// <summary>
    /// Unlike the quest path, this method writes its own seen key, so one true call marks the event
    /// rotation tutorial as shown.
    /// </summary>
    private void PlayTutorialEventRotation(bool tutorial = true)
    {
        if (tutorial == true)
        {
            PlayerPrefs.SetInt("TutorialEventRotation", 0);
            TopMenu.Instance?.SetAsSibling(true);
            PanelUpgrade.SetActive(true);
            PanelUpgrade.transform.SetAsLastSibling();
            FocusEventRotation.SetActive(true);
            FocusEventRotation.transform.SetAsLastSibling();
            FocusEventRotation.transform.GetChild(1).GetComponent<Animation>().Play();
            ModeGroupObj.btnEvent.transform.SetAsLastSibling();

        }
        else
        {
            FocusEventRotation.SetActive(false);
            PanelUpgrade.SetActive(false);
        }

    }
    /// <summary>
    /// Records which tutorial this pass started: 0 none, 1 play, 2 upgrade, 3 quest, 4 event
    /// rotation. Later steps run only while it is still 0, so one call starts at most one tutorial.
    /// </summary>
    public int numberTutorial = 0;
    /// <summary>
    /// Walks the tutorials in priority order: play story, upgrade, quest mission, then event
    /// rotation. It resets the counter first, so each OnEnable re-evaluates from scratch. When none
    /// starts, it falls back to the pack display and clears the upgrade marker.
    /// </summary>
    public void PlayAllTutorial()
    {
        numberTutorial = 0;
        // The play tutorial only runs before the story tutorial is finished and while at most one
        // level is open.
        if (PrefData.FinishTutorial && !PrefData.FinishPlayStoryTutorial && GameData.NumLevelOpened <= 1)
        {
            SetupPlayTutorial(true, true);
            numberTutorial = 1;
        }
        else
        {
            // Once the story tutorial is done or a second level is open, the play button's own
            // Canvas and raycaster are removed so it draws with its parent again.
            // SetupPlayTutorial then finds no Canvas and will not start.
            if (PrefData.FinishPlayStoryTutorial || GameData.NumLevelOpened > 1)
            {
                GameObject parrent = ModePlay.transform.GetChild(0).gameObject;
                Destroy(parrent.GetComponent<GraphicRaycaster>());
                Destroy(parrent.GetComponent<Canvas>());
                FocusPlayGameTutorial.SetActive(false);
                PanelPlayGameTutorial.SetActive(false);
            }
        }
        if (PrefData.FinishTutorial && PrefData.FinishPlayStoryTutorial && !PrefData.FinisUpgradeHp && numberTutorial == 0)
        {
            if (SingletonBind<GameData>.Instance.FinishTutorial && PrefData.FinisUpgradeHp)
            {
                SetupUpgradeTutorial(false, false);
                FocusUpgrade.SetActive(false);
                BtnUpgrade.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                // Turns on the marker on the upgrade button's first child, raises the panel, then
                // enables the focus and plays its animation.
                numberTutorial = 2;
                BtnUpgrade.transform.GetChild(0).gameObject.SetActive(true);
                SetupUpgradeTutorial(true, false);
                FocusUpgrade.SetActive(true);
                AnimationFocusUpgrade.Play();
            }
        }
        // The quest tutorial needs the mission notification visible in the hierarchy and the HP
        // upgrade done. If the key already exists, its overlays are hidden instead.
        if (NotifyMission.activeInHierarchy)
        {
            if (PrefData.FinisUpgradeHp && numberTutorial == 0)
            {
                if (!PlayerPrefs.HasKey("TutorialQuestMission"))
                {
                    BtnUpgrade.transform.GetChild(0).gameObject.SetActive(false);
                    numberTutorial = 3;
                    PlayerPrefs.SetInt("TutorialQuestMission", 0);
                    SetTutorialQuestMission(true);
                }
                else
                {
                    SetTutorialQuestMission(false);
                }
            }
        }
        // The event rotation tutorial depends only on its notification being visible and on no
        // earlier tutorial having started in this pass.
        if (NotifyEventRotation.activeInHierarchy)
        {
            if (numberTutorial == 0)
            {
                if (!PlayerPrefs.HasKey("TutorialEventRotation"))
                {
                    BtnUpgrade.transform.GetChild(0).gameObject.SetActive(false);
                    numberTutorial = 4;
                    PlayTutorialEventRotation(true);
                }
                else
                {
                    PlayTutorialEventRotation(false);
                }
            }
        }
        // With no tutorial running, the pack can show and the upgrade overlay and marker are
        // cleared.
        if(numberTutorial == 0)
        {
            if (!showedPack)
            {
                StartOpenPack();
            }
            SetupUpgradeTutorial(false, false);
            BtnUpgrade.transform.GetChild(0).gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// Runs the tutorial chain first, then refreshes the level counter and the lock visuals.
    /// Survival needs 5 opened levels and defense needs enough stars; for example, with 3 levels
    /// open the survival requirement text shows.
    /// </summary>
    private void OnEnable()
    {
        PlayAllTutorial();
        TopMenu.Instance?.SetActive(true);
        CalInfor();
        TxtSurvivalRequire.SetActive(GameData.NumLevelOpened < 5);
        TxtDefenseRequire.SetActive(!UnlockDefense(GameData.NumStars));

        if (GameData.NumLevelOpened < 5)
        {
            // A _2dxFX_ColorChange with saturation 0 on the button greys it out while locked. It
            // is added only if missing, so repeated enables do not stack components, and it is
            // destroyed once the mode unlocks.
            if (TxtSurvivalRequire.transform.parent.GetComponent<_2dxFX_ColorChange>() == null)
            {
                TxtSurvivalRequire.transform.parent.gameObject.AddComponent<_2dxFX_ColorChange>()._Saturation = 0;
            }
        }
        else
        {
            if (TxtSurvivalRequire.transform.parent.GetComponent<_2dxFX_ColorChange>() != null)
            {
                Destroy(TxtSurvivalRequire.transform.parent.GetComponent<_2dxFX_ColorChange>());
            }
        }
        if (!UnlockDefense(GameData.NumStars))
        {
            if (TxtDefenseRequire.transform.parent.GetComponent<_2dxFX_ColorChange>() == null)
            {
                TxtDefenseRequire.transform.parent.gameObject.AddComponent<_2dxFX_ColorChange>()._Saturation = 0;
            }
        }
        else
        {
            if (TxtDefenseRequire.transform.parent.GetComponent<_2dxFX_ColorChange>() != null)
            {
                Destroy(TxtDefenseRequire.transform.parent.GetComponent<_2dxFX_ColorChange>());
            }
        }
    }

    /// <summary>
    /// Parses the saved star ranking JSON and counts levels whose first mode flag is set, plus one
    /// for the next open level. For example, 4 flagged levels with NumZone 3 gives "5/30". No saved
    /// data gives "1/..." as long as Datas is an empty list.
    /// </summary>
    private void CalInfor()
    {
        OwnedLevelStarRanking allLevelData = JsonUtility.FromJson<OwnedLevelStarRanking>(PrefData.LevelsStarRanking);
        int count = 0;
        foreach (var LevelData in allLevelData.Datas)
        {
            if (LevelData.Modes[0] == true)
            {
                count++;
            }
        }
        count += 1;
        TxtLevelOpened.text = string.Format("{0}/{1}", count, GameConfig.NumZone * 10);
    }

    public void SetupPackButton()
    {
        SpecialPackManager.UpdateAvaiablePacksButton();
    }
    #endregion

    #region Main zone page functions

    /// <summary>
    /// The static tab index is set before the transition, so the shop opens on that tab. The mode
    /// group is hidden at once, outside the loading callback.
    /// </summary>
    public void ButtonShopClick(int tabIndex = 0)
    {
        ShopPage.TabIndex = tabIndex;
        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.ShopPage.OpenPage(this);
        });
        PageManager.Instance.ZonePage.ModeGroupObj.gameObject.SetActive(false);
    }
    /// <summary>
    /// Inside the transition, closes only the first active subgroup in this order: story levels,
    /// endless options, defense, adventure, and returns to mode selection. With none open, it hides
    /// the top menu and this page and shows the main menu.
    /// </summary>
    public void ButtonBackClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        SingletonFree<Global>.Instance.ShowInterstitial(nameof(PurchaseEvent.back_story), 3);
        BlackLoading.Instance.Loading(() =>
        {
            Debug.Log("CLICK");
            if (LevelGroupObj.gameObject.activeInHierarchy)
            {
                LevelGroupObj.gameObject.SetActive(false);
                ModeGroupObj.gameObject.SetActive(true);
            }
            else if (EndlessOptionObj.activeInHierarchy)
            {
                EndlessOptionObj.SetActive(false);
                ModeGroupObj.gameObject.SetActive(true);
            }
            else if (DefenseModeGroup.gameObject.activeInHierarchy)
            {
                DefenseModeGroup.gameObject.SetActive(false);
                ModeGroupObj.gameObject.SetActive(true);
            }
            else if (AdventureGroup.gameObject.activeInHierarchy)
            {
                AdventureGroup.gameObject.SetActive(false);
                ModeGroupObj.gameObject.SetActive(true);
            }
            else
            {
                TopMenu.Instance?.SetActive(false);
                PageManager.Instance.ZonePage.Hide();
                PageManager.Instance.MainMenuPage.Show();
            }
        });
    }

    /// <summary>
    /// The first upgrade visit (flag false) starts a coroutine that returns the top menu to its
    /// normal order after 0.1 s. The flag is then set, so this happens once per PageManager.
    /// </summary>
    public void ButtonUpgradeClick()
    {
        PageManager _pageManager = PageManager.Instance;
        if (!_pageManager.UpgradeOnTutorial)
        {
            StartCoroutine(DelayDisplayTopMenu());
            _pageManager.UpgradeOnTutorial = true;

        }
        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.ZonePage.Hide();
            PageManager.Instance.UpGradePage.OpenPage(this);
        });
    }

    /// <summary>
    /// Same first-visit handling as ButtonUpgradeClick, but shows the upgrade page directly on its
    /// tower group with the player panel hidden, instead of calling OpenPage.
    /// </summary>
    public void ButtonUpgradeTower()
    {
        PageManager _pageManager = PageManager.Instance;
        if (!_pageManager.UpgradeOnTutorial)
        {
            StartCoroutine(DelayDisplayTopMenu());
            _pageManager.UpgradeOnTutorial = true;
        }
        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.ZonePage.Hide();
            var upgradePage = PageManager.Instance.UpGradePage;
            upgradePage.Show();
            upgradePage.UpgradeTowerGroup.gameObject.SetActive(true);
            upgradePage.upgradePlayerPanel.gameObject.SetActive(false);

        });

    }

    /// <summary>
    /// Switches without a loading transition: it sets Endless mode, hides this page and shows the
    /// start page.
    /// </summary>
    public void OnButtonEndlessClick()
    {
        GameController.PlayMode = PlayMode.Endless;

        Hide();
        PageManager.Instance.StartPage.Show();
    }

    /// <summary>
    /// The test-player flag is cleared at once, while the Map mode and the group switch happen
    /// inside the loading callback.
    /// </summary>
    public void ButtonStoryClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        if (GameController.IsTestPlayer)
        {
            GameController.IsTestPlayer = false;
        }

        BlackLoading.Instance.Loading(() =>
        {
            GameController.PlayMode = PlayMode.Map;
            ModeGroupObj.gameObject.SetActive(false);
            LevelGroupObj.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Returns silently below 5 opened levels, the same threshold OnEnable uses for the requirement
    /// text. This path does not change PlayMode.
    /// </summary>
    public void ButtonSurvivalClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        if (GameData.NumLevelOpened < 5)
            return;

        BlackLoading.Instance.Loading(() =>
        {
            if (GameController.IsTestPlayer)
            {
                GameController.IsTestPlayer = false;
            }

            EndlessOptionObj.SetActive(true);
            ModeGroupObj.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Needs at least the first Adventure star threshold from GameData; below it the tap only plays
    /// the sound.
    /// </summary>
    public void ButtonAdventureClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        if (GameData.NumStars < SingletonBind<GameData>.Instance.UnlockMapViaStarRanking.Adventure[0])
        {
            return;
        }

        BlackLoading.Instance.Loading(() =>
        {
            if (GameController.IsTestPlayer) //if is true -> set is false
            {
                GameController.IsTestPlayer = false;
            }

            GameController.PlayMode = PlayMode.Adventure;
            AdventureGroup.gameObject.SetActive(true);
            ModeGroupObj.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// GameDefine.isUnlockAll lets the mode open without enough stars, although the OnEnable lock
    /// visuals still follow the star check alone.
    /// </summary>
    public void ButtonDefenseClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        if (!UnlockDefense(GameData.NumStars) && !GameDefine.isUnlockAll)
        {
            return;
        }

        BlackLoading.Instance.Loading(() =>
        {
            if (GameController.IsTestPlayer)
            {
                GameController.IsTestPlayer = false;
            }

            GameController.PlayMode = PlayMode.Defence;
            ModeGroupObj.gameObject.SetActive(false);
            DefenseModeGroup.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// True when NumStars reaches the first Defense threshold; with a threshold of 30, 29 stars
    /// gives false and 30 gives true.
    /// </summary>
    public bool UnlockDefense(int NumStars)
    {
        int val = SingletonBind<GameData>.Instance.UnlockMapViaStarRanking.Defense[0];
        if (NumStars < val)
            return false;
        return true;
    }

    #endregion

    #region Open different page function

    public void ButtonNoelOffterClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        PageManager.Instance.NoelOfferPopup.Show();
    }
    public void ButtonPackClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        PageManager.Instance.PackagePage.Show();
    }


    /// <summary>
    /// The special pack manager gets the back press first; a true result means it handled the
    /// press, so the page stays.
    /// </summary>
    public override void OnBackButtonClick()
    {
        if (SpecialPackManager.OnBackButtonClick())
            return;

        else ButtonBackClick();
    }

    /// <summary>
    /// PanelUpgrade is shared by the upgrade, quest and event rotation tutorials, so tapping quests
    /// hides it whenever any of them left it active.
    /// </summary>
    public void ButtonQuestClick(GameObject btnQuest)
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        PageManager.Instance.DailyQuestPage.Show();
        if (PanelUpgrade.activeInHierarchy)
        {
            FocusTutorialQuestMission.SetActive(false);
            PanelUpgrade.SetActive(false);
        }
    }

    public void ButtonDailyLoginClick()
    {
        btnDailyLogin.transform.GetChild(0).gameObject.SetActive(false); // tat panel tutorial

        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // Both PageManager and its daily login page are checked before use; the top menu is hidden
        // either way.
        if (PageManager.Instance && PageManager.Instance.DailyLoginPage)
        {
            PageManager.Instance.DailyLoginPage.Show();
        }
        TopMenu.Instance?.SetActive(false);
    }

    public void ButtonAchievementClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        PageManager.Instance.AchievementPage.Show();
    }

    public void ButtonSettingClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.SettingPage.OpenSetting(this);
        });
    }

    public void ButtonBoxClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
    }

    public void ButtonSpinClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.SpinPage.Show();
        });
    }

    public void ButtonSpinNewClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.LuckySpin.Show();
        });
    }

    public void ButtonChestClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        BlackLoading.Instance.Loading(() =>
        {
            Debug.LogError("ChestPage not found in PageManager!");
        });
    }

    /// <summary>
    /// Waits 0.1 s before restoring the top menu order, so the change happens after the current
    /// frame's UI setup.
    /// </summary>
    IEnumerator DelayDisplayTopMenu()
    {
        yield return new WaitForSeconds(0.1f);
        TopMenu.Instance?.SetAsSibling(false);
    }
    #endregion
    #region Pacakage
    /// <summary>
    /// Hides the second child of the pack button, then switches inside the transition. The first
    /// time, it instantiates the PackGroup prefab under PageManager and replaces PageManager's
    /// reference with that instance, setting PackInit. Later clicks just reactivate the same
    /// instance.
    /// </summary>
    public void OnClickPackGroup()
    {
        btnStartPack.transform.GetChild(1).gameObject.SetActive(false);
        BlackLoading.Instance.Loading(() =>
        {
            if (PageManager.Instance.PackInit == false)
            {
                PageManager.Instance.ZonePage.Hide();
                PackGroup packGroup = Instantiate(PageManager.Instance.PackGroup, PageManager.Instance.transform);
                packGroup.Show();
                PageManager.Instance.PackGroup = packGroup;
                PageManager.Instance.PackInit = true;
            }
            else
            {
                PageManager.Instance.PackGroup.gameObject.SetActive(true);
                PageManager.Instance.ZonePage.gameObject.SetActive(false);
            }
            TopMenu.Instance.SetAsSibling(false);

        });
    }
    #endregion

}

public class ZoneProgress : MonoBehaviour
{
    /// <summary>
    /// Index of the highlighted dot; starts at 0, so the first SetSelect resets dot 0's sprite.
    /// </summary>
    int _curDot;

    public Color ActiveColor;
    public Color DeactiveColor;

    public List<ZoneProgressDot> Points;
    public Sprite LockBgSprite;
    public Sprite UnlockBgSprite;

    /// <summary>
    /// Moves every line image under this object as its first child, so the lines draw behind the
    /// dots.
    /// </summary>
    private void Start()
    {
        foreach (var point in Points)
        {
            point.LineImg.transform.SetParent(this.transform);
            point.LineImg.transform.SetAsFirstSibling();
        }

    }

    /// <summary>
    /// Destroying the lock makes Unity's null check on it true afterwards, so repeated unlocks skip
    /// it. unlock false changes nothing.
    /// </summary>
    public void SetActive(int index, bool unlock)
    {
        var point = Points[index];

        if (unlock && point.Lock != null)
        {
            Destroy(point.Lock.gameObject);
        }
    }

    /// <summary>
    /// Gives the previous dot the lock sprite and the new one the unlock sprite; selecting 2 from 0
    /// restyles dots 0 and 2. An index outside Points throws.
    /// </summary>
    public void SetSelect(int index)
    {
        Points[_curDot].PointImg.sprite = LockBgSprite;
        _curDot = index;
        Points[_curDot].PointImg.sprite = UnlockBgSprite;
    }

    public void SetDeactive(ZoneProgressDot dot)
    {
    }

    /// <summary>
    /// Rebuilds Points from the direct children. Each child needs an Image and children named
    /// "Line" and "Lock" with Images, otherwise the Find or GetComponent chain fails.
    /// </summary>
    public void InitReferences()
    {
        Points.Clear();

        foreach (Transform child in transform)
        {
            Points.Add(new ZoneProgressDot(child.GetComponent<Image>(), child.Find("Line").GetComponent<Image>(), child.Find("Lock").GetComponent<Image>()));
        }
    }
}

/// <summary>
/// Serializable so the Points list can be filled and stored in the inspector.
/// </summary>
[System.Serializable]
public class ZoneProgressDot
{
    public Image PointImg;
    public Image LineImg;
    public Image Lock;

    public ZoneProgressDot(Image p, Image l, Image loc)
    {
        PointImg = p; LineImg = l; Lock = loc;
    }
}
