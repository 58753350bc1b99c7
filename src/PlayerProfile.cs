/*
 * Runs the full profile page: name, level and experience bar, avatar and border sprites, equipped
 * title, and red-dot badges for titles, achievements, avatars and borders. Values come from
 * GameData, PlayerPrefs and the title and achievement data assets, and the experience ratio and
 * threshold are also published to PageManager. OpenPage records the page to return to, and the
 * back button goes there through a BlackLoading transition. Title and achievement events update
 * the badges only while the page is enabled, whereas the experience event is subscribed once in
 * Awake.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfile : PageBase
{
    /// <summary>
    /// Bit flags starting at bit 1, so Avatar1 is 2 and Border5 is 1024. No member has value 0 or
    /// bit 0.
    /// </summary>
    [Flags]
    public enum NoticeAvatarBorder
    {
        Avatar1 = 1 << 1,
        Avatar2 = 1 << 2,
        Avatar3 = 1 << 3,
        Avatar4 = 1 << 4,
        Avatar5 = 1 << 5,
        Border1 = 1 << 6,
        Border2 = 1 << 7,
        Border3 = 1 << 8,
        Border4 = 1 << 9,
        Border5 = 1 << 10,
    }
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened profile page.
    /// </summary>
    public static PlayerProfile Instance;

    /// <summary>
    /// Shown again by ButtonBackClick, so OpenPage must have set it first.
    /// </summary>
    public PageBase PreviousPage;
    public ChangeAvatar AvatarChangePrefab;
    public ChangePlayerName ChangePlayerNamePrefab;
    public ClaimRewardLevelProgression ClaimPrefab;
    /// <summary>
    /// Created on first click and then reused by toggling its active state.
    /// </summary>
    private ChangeAvatar changeAvatar;
    private ChangePlayerName changPlayerName;
    public ClaimRewardLevelProgression claim;

    public int indexAvatar;
    public int indexBorder;


    private float widthSlider;
    [SerializeField] private Text playerName;
    [SerializeField] private TextMeshProUGUI txtLevel;

    [SerializeField] private RectTransform progressionSlider;

    [SerializeField] private float ratio;

    [SerializeField] private TextMeshProUGUI txtExp;

    [SerializeField] private TextMeshProUGUI txtVersion;

    public Image spriteAvatar;
    public Image spriteBorder;

    [SerializeField] private Button titlesButton;
    [SerializeField] private Button statisticsButton;

    [SerializeField] private GameObject StatisticsPanel;
    [SerializeField] private GameObject tutorial;

    [SerializeField] private GameObject notify;

    public List<GameObject> iconLockAvatar;
    public List<GameObject> iconLockBorder;

    public List<GameObject> iconNotifyAvatar;
    public List<GameObject> iconNotifyBorder;

    [SerializeField] private TextMeshProUGUI txtComingSoon;

    [SerializeField] private AchievementContainer Achievement2019Page;
    [SerializeField] private AchievementNewData Achievement2019Datas;

    [SerializeField] private TitleContainer TitlePage;
    [SerializeField] private TitleData titleDatas;
    [SerializeField] private GameObject NoticeBtnTitles;
    [SerializeField] private GameObject NoticeBtnAchievement;
    [SerializeField] private TextMeshProUGUI txtTitle;
    private const string DisableBorder = "DisableBorder";

    [ContextMenu("Set slider")]
    private void SetProgression(float width, float inverseRatio)
    {
        DOTween.To(value => progressionSlider.offsetMax = new Vector2(value, progressionSlider.offsetMax.y), -width + progressionSlider.offsetMax.x, -width*inverseRatio, .1f);

    }

    /// <summary>
    /// Hooks experience updates before the page is first enabled and assigns new empty lock-icon
    /// lists. It seeds NoticeAvatarBorder with an empty string, which SolvedUnLockAvatarBorder
    /// reads as no avatar or border notices.
    /// </summary>
    public override void Awake()
    {
        Instance = this;
        base.Awake();
        EventDispatcher.AddListener(EventKey.OnAddExpPLayer, UpdateLevelProgession);
        iconLockAvatar = new List<GameObject>();
        iconLockBorder = new List<GameObject>();
        if (!PlayerPrefs.HasKey("NoticeAvatarBorder"))
        {
            PlayerPrefs.SetString("NoticeAvatarBorder","");
            return;
        }
        Debug.Log(PlayerPrefs.GetString("NoticeAvatarBorder"));
    }

    private void Start()
    {
        StatisticsPanel.GetComponent<Button>().onClick.AddListener(OnCloseStatistics);

        titlesButton.onClick.AddListener(OnClickTitles);

        statisticsButton.onClick.AddListener(OnClickStatistics);

        UpdateLevelProgession();
    }

    private void OnEnable()
    {
        // Handlers are registered on every enable as method groups, so the removals in OnDisable
        // match them.
        EventDispatcher.AddListener(EventKey.EquipTitleMember, OnEquipTitleMember);

        EventDispatcher.AddListener(EventKey.ClaimAchievementMember, OnClaimAchievementMember);

        // Taken before UpdateLevelProgession below, because SetProgression scales by this width.
        widthSlider = progressionSlider.transform.parent.GetComponent<RectTransform>().rect.width;

        playerName.text = SingletonBind<GameData>.Instance.GetPlayerName();
        UpdateLevelProgession();
        OnChangeAvatarBorder();
        SetScaleProfile();
        CheckNotificationProfile();
        SetNoticeBtnTitles();
        SetNoticeBtnAchievement();
        SetNameTitle();
        // PlayerPrefs.GetInt returns 0 for a missing key, so the border stays hidden until
        // DisableBorder is stored as nonzero.
        if (PlayerPrefs.GetInt(DisableBorder) == 0)
        {
            ChangeAlpha(0);
        }
        else
        {
            ChangeAlpha(255);
        }
    }

    public void ChangeAlpha(float alpha)
    {
        var tempColor = spriteBorder.GetComponent<Image>().color;
        tempColor.a = alpha;
        spriteBorder.GetComponent<Image>().color = tempColor;
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveListener(EventKey.EquipTitleMember, OnEquipTitleMember);
        EventDispatcher.RemoveListener(EventKey.ClaimAchievementMember, OnClaimAchievementMember);
    }

    private void OnEquipTitleMember()
    {
        SetNoticeBtnTitles();
        SetNameTitle();
    }

    private void OnClaimAchievementMember()
    {
        SetNoticeBtnTitles();
        SetNoticeBtnAchievement();
    }

    public void OpenPage(PageBase prePage)
    {
        PreviousPage = prePage;
        Show();
    }

    public override void OnBackButtonClick()
    {
        ButtonBackClick();
    }

    public void ButtonBackClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // Hiding this page and showing the previous one both happen inside the loading callback,
        // so the switch is covered by the transition.
        BlackLoading.Instance.Loading(() =>
        {
            Hide();
            PreviousPage.Show();

        });
    }

    public void OnClickAvatar()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // Unity's overloaded null check also treats a destroyed object as null, so a destroyed
        // panel is re-created here.
        if (changeAvatar == null)
        {
            changeAvatar = Instantiate(AvatarChangePrefab, transform);
            // As first sibling it draws beneath the page's other children.
            changeAvatar.transform.SetAsFirstSibling();
        }
        changeAvatar.gameObject.SetActive(true);
    }


    public void OnClickChangeName()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // Both branches leave the panel as last sibling, drawn on top, and pass UpdatePlayerName
        // to Show so the label can be refreshed.
        if (changPlayerName == null)
        { 
            changPlayerName = Instantiate(ChangePlayerNamePrefab, transform);
            changPlayerName.transform.SetAsLastSibling();
            changPlayerName.Show(UpdatePlayerName);
            return;
        }
        changPlayerName.gameObject.SetActive(true);
        changPlayerName.transform.SetAsLastSibling();
        changPlayerName.Show(UpdatePlayerName);
    }

    #region ==== Level progression ====
       
    /// <summary>
    /// At most one level-up per call, after which it returns at once. Labels, bar and PageManager
    /// values keep their old state for that call: 120 exp against a threshold of 100 only runs
    /// UpgradeLvProgress. At level 50 or above with experience at the threshold, experience is
    /// clamped to that threshold.
    /// </summary>
    private void UpdateLevelProgession()
    {
        var gameData = SingletonBind<GameData>.Instance;
        var maxExp = gameData.lvProgressData.GetExp(gameData.GetCurrentLevel() + 1);
        if (gameData.GetCurrentLevel() >= 50 && gameData.GetCurrentExp() >= maxExp)
        {
            txtExp.text = $"最大值";
            playerName.text = gameData.GetPlayerName();
            txtLevel.text = gameData.GetCurrentLevel().ToString();
            gameData.SetCurrentExp(maxExp);
        }
        else
        {
            var maxExpLevel = gameData.lvProgressData.GetExp(gameData.GetCurrentLevel() + 1);
            var currentExp = gameData.GetCurrentExp();
            if (currentExp >= maxExpLevel)
            {
                gameData.UpgradeLvProgress();
                return;
            }

            txtLevel.text = gameData.GetCurrentLevel().ToString();
            txtExp.text = "经验 " + currentExp+'/'+maxExpLevel;
            float inverseRatio = 1 - (float)currentExp / maxExpLevel;
            // Stored on PageManager so that other code can read the current ratio and threshold
            // without recomputing them.
            PageManager.Instance.InverseRatio = inverseRatio;
            PageManager.Instance.MaxExpCurrentLevel = maxExpLevel;
            SetProgression(widthSlider, inverseRatio);
        }
    }

    private void UpdatePlayerName()
    {
        playerName.text = SingletonBind<GameData>.Instance.GetPlayerName();
    }
    #endregion

    public void ButtonAchievementClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        Achievement2019Page.Show();
    }

    /// <summary>
    /// The first claimable achievement shows the badge and stores 1. Each unclaimable entry before
    /// it stores 0 and hides the badge, so with none claimable both end off, while an empty list
    /// changes nothing.
    /// </summary>
    private void SetNoticeBtnAchievement()
    {
        foreach (var data in Achievement2019Datas.AchivementDatas)
        {
            if (data.Canclaim)
            {
                NoticeBtnAchievement.gameObject.SetActive(true);
                PlayerPrefs.SetInt("NoticeBtnAchievement2019",1);
                return;
            }

            PlayerPrefs.SetInt("NoticeBtnAchievement2019", 0);
            NoticeBtnAchievement.gameObject.SetActive(false);
        }
    }

    public void BtnAugmentsClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        txtComingSoon.gameObject.SetActive(true);
    }

    private void OnClickTitles()
    {
        ((UI_Titles)UIManager.Instance.GetUI("UI_Titles")).Init();
    }

    /// <summary>
    /// Any title with NoticeStatus turns the badge on and stores NoticeBtnTitle as 1. Otherwise
    /// both end off, and an empty list changes nothing.
    /// </summary>
    private void SetNoticeBtnTitles()
    {
        foreach (var item in titleDatas.TitleDatas)
        {
            if (item.NoticeStatus)
            {
                NoticeBtnTitles.gameObject.SetActive(true);
                PlayerPrefs.SetInt("NoticeBtnTitle",1);
                return;
            }

            PlayerPrefs.SetInt("NoticeBtnTitle",0);
            NoticeBtnTitles.gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// Uses the first selected title. When none is selected, it hides the label and its parent.
    /// </summary>
    private void SetNameTitle()
    {
        var data = titleDatas.TitleDatas.Find(tit => tit.Selected);

        if (data == null)
        {
            txtTitle.transform.parent.gameObject.SetActive(false);
            txtTitle.gameObject.SetActive(false);
            return;
        }

        txtTitle.text = data.NameTitle;
        txtTitle.transform.parent.gameObject.SetActive(true);
        txtTitle.gameObject.SetActive(true);
    }

    private void OnClickStatistics()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        txtComingSoon.gameObject.SetActive(true);
    }

    public void OnCloseStatistics()
    {
        StatisticsPanel.SetActive(false);
    } 

    public void OnOpenTutorial()
    {
        tutorial.SetActive(true);
    }

    public void OnCloseTutorial()
    {
        tutorial.SetActive(false);
    }

    /// <summary>
    /// Each sprite goes to native size and is then scaled, 2 for the avatar and 1.4 for the border,
    /// once its owned-group key exists.
    /// </summary>
    public void SetScaleProfile()
    {
        if (PlayerPrefs.HasKey("OwnedAvatarGroup"))
        {
            spriteAvatar.SetNativeSize();
            spriteAvatar.transform.localScale = Vector3.one * 2;
        }
        if (PlayerPrefs.HasKey("OwnedBorderGroup"))
        {
            spriteBorder.SetNativeSize();
            spriteBorder.transform.localScale = Vector3.one * 1.4f;
        }
    }

    /// <summary>
    /// The badge shows when the avatar and border counters sum above zero. A missing key counts as
    /// nothing.
    /// </summary>
    public void CheckNotificationProfile()
    {
        int noticeCount = 0;
        if (PlayerPrefs.HasKey("NotificationAvatar"))
        {
            noticeCount += PlayerPrefs.GetInt("NotificationAvatar");
        }
        if (PlayerPrefs.HasKey("NotificationBorder"))
        {
            noticeCount += PlayerPrefs.GetInt("NotificationBorder");
        }
        notify.SetActive(noticeCount > 0);
    }

    private void OnChangeAvatarBorder()
    {
        if (PlayerPrefs.HasKey("OnChangeAvatar"))
        {
            spriteAvatar.sprite = SingletonBind<GameData>.Instance.GetCurrentAvatarSprite();
        }
        if (PlayerPrefs.HasKey("OnChangeBorder"))
        {
            spriteBorder.sprite = SingletonBind<GameData>.Instance.GetCurrentBorderSprite();
        }
    }

    /// <summary>
    /// Reward entries alternate avatar and border. Even index i maps to avatar lock (i+1)/2 and odd
    /// i to border lock i/2, so entries 0, 1, 2, 3 drive avatar 0, border 0, avatar 1, border 1. A
    /// lock stays visible until its reward is claimed.
    /// </summary>
    public void SolvedUnLockAvatarBorder()
    {
        var lvPros = SingletonBind<GameData>.Instance.GetRewardLevel();
        for (int i = 0; i < lvPros.Length; i++)
        {
            if (i%2==0)
            {
                iconLockAvatar[(i + 1) / 2].SetActive(!lvPros[i].Claimed);
            }
            else
            {
                iconLockBorder[i/ 2].SetActive(!lvPros[i].Claimed);
            }
        }

        // The notices are a string of digits. Digits 0 to 4 light that avatar badge, and digits 5
        // to 9 light border badge digit minus 5. Example: "27" lights avatar badge 2 and border
        // badge 2 and turns the rest off.
        var noticeBits = PlayerPrefs.GetString("NoticeAvatarBorder");
        for (int i = 0; i < 10; i++)
        {
            if (noticeBits.Contains(i.ToString()))
            {
                if (i<5)
                {
                    iconNotifyAvatar[i].SetActive(true);
                }
                else
                {
                    iconNotifyBorder[i-5].SetActive(true);
                }
            }
            else
            {
                if (i < 5)
                {
                    iconNotifyAvatar[i].SetActive(false);
                }
                else
                {
                    iconNotifyBorder[i - 5].SetActive(false);
                }
            }
        }
    }

}
