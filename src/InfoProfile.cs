/*
 * Drives a compact profile widget showing the player's name, level, experience text, an animated
 * progress bar, the avatar and border sprites, and a red dot driven by several PlayerPrefs flags.
 * Data comes from the GameData singleton and from PlayerPrefs keys that the class both reads and
 * writes. Refreshes happen on enable and whenever the experience or level-up events fire. The
 * avatar button hands control to the full PlayerProfile page through a BlackLoading transition.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoProfile : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtLevel;

    [SerializeField] private RectTransform progressionSlider;

    [SerializeField] private TextMeshProUGUI txtExp;

    [SerializeField] private Text playerName;

    public Image spriteAvatar;
    public Image spriteBorder;

    [SerializeField] private Button btnAvatarProfile;

    [SerializeField] private GameObject notify;

    /// <summary>
    /// Measured in OnEnable. Unity runs OnEnable before Start, so the first bar update in Start
    /// already has the width.
    /// </summary>
    private float widthSlider;

    [SerializeField] private AchievementNewData AchievementNewData;
    /// <summary>
    /// PlayerPrefs key: 0 draws the border fully transparent, and any other value draws it opaque.
    /// </summary>
    private const string DisableBorder = "DisableBorder";

    /// <summary>
    /// Tweens the bar's right offset over 0.1 s to -width * inverseRatio. Example: width 400 with
    /// 300 of 400 exp gives inverseRatio 0.25, so the offset ends at -100 and three quarters of the
    /// bar shows.
    /// </summary>
    private void SetProgression(float width, float inverseRatio)
    {
        DOTween.To(value => progressionSlider.offsetMax = new Vector2(value, progressionSlider.offsetMax.y),
            -width + progressionSlider.offsetMax.x, -width * inverseRatio, .1f);
    }

    private void Awake()
    {
        // Seeds the key so that a fresh install starts with the border hidden.
        if (!PlayerPrefs.HasKey(DisableBorder))
        {
            PlayerPrefs.SetInt(DisableBorder, 0);
        }
    }

    private void Start()
    {
        UpdateLevelProgession();

        EventDispatcher.AddListener(EventKey.OnAddExpPLayer, UpdateLevelProgession);
        EventDispatcher.AddListener(EventKey.OnLevelProgressionUp, UpdateLevelProgession);
        btnAvatarProfile.onClick.AddListener(OnButtonAvatarClick);
    }

    private void OnEnable()
    {
        widthSlider = progressionSlider.transform.parent.GetComponent<RectTransform>().rect.width;

        playerName.text = SingletonBind<GameData>.Instance.GetPlayerName();
        UpdateLevelProgession();
        OnChangeAvatarBorder();
        SetScaleProfile();
        // Must run before CheckNotificationProfile, which sums the NotificationLevelProgresstion
        // flag written here.
        CheckRewardLvClaimable();
        CheckNotificationProfile();
        EventDispatcher.AddListener(EventKey.AddProgressAchievement2019, SetnoticeBtnAchievement);
        if (PlayerPrefs.GetInt(DisableBorder) == 0)
        {
            ChangeAlpha(0);
        }
        else
        {
            ChangeAlpha(255);
        }
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveListener(EventKey.AddProgressAchievement2019, SetnoticeBtnAchievement);
    }

    private void ChangeAlpha(float alpha)
    {
        // Color is a struct, so it is copied, changed and assigned back.
        var tempColor = spriteBorder.GetComponent<Image>().color;
        tempColor.a = alpha;
        spriteBorder.GetComponent<Image>().color = tempColor;
    }

    #region ==== Level progression ====

    /// <summary>
    /// At level 50 or above with experience at the next threshold, the bar is not redrawn and
    /// experience is clamped to that threshold. Otherwise at most one level-up happens per call:
    /// 120 exp against a threshold of 100 runs UpgradeLvProgress once, then the labels and bar use
    /// the re-read values.
    /// </summary>
    private void UpdateLevelProgession()
    {
        var gameData = SingletonBind<GameData>.Instance;
        var maxExp = gameData.lvProgressData.GetExp(gameData.GetCurrentLevel() + 1);
        if (gameData.GetCurrentLevel() >= 50 && gameData.GetCurrentExp() >= maxExp)
        {
            txtExp.text = $"最大";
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
                maxExpLevel = gameData.lvProgressData.GetExp(gameData.GetCurrentLevel() + 1);
                currentExp = gameData.GetCurrentExp();
            }

            txtLevel.text = gameData.GetCurrentLevel().ToString();
            txtExp.text = "经验 " + currentExp + '/' + maxExpLevel;
            float inverseRatio = 1 - (float)currentExp / maxExpLevel;
            SetProgression(widthSlider, inverseRatio);
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnLevelProgressionUp, UpdateLevelProgession);
        EventDispatcher.RemoveListener(EventKey.OnAddExpPLayer, UpdateLevelProgession);
        EventDispatcher.RemoveListener(EventKey.AddProgressAchievement2019, SetnoticeBtnAchievement);
    }
    #endregion

    /// <summary>
    /// The zone page hides and PlayerProfile opens with it as the back target, all inside the
    /// loading callback. TopMenu may be absent, hence the null-conditional.
    /// </summary>
    private void OnButtonAvatarClick()
    {
        BlackLoading.Instance.Loading(() =>
        {
            PageManager.Instance.ZonePage.Hide();
            PageManager.Instance.PlayerProfile.OpenPage(PageManager.Instance.ZonePage);
            TopMenu.Instance?.SetActive(false);
        });
    }

    public void SetScaleProfile()
    {
        if (PlayerPrefs.HasKey("OwnedBorderGroup"))
        {
            spriteBorder.SetNativeSize();
        }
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
    /// A missing key adds nothing to the total.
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
        if (PlayerPrefs.HasKey("NoticeBtnAchievement2019"))
        {
            noticeCount += PlayerPrefs.GetInt("NoticeBtnAchievement2019");
        }
        if (PlayerPrefs.HasKey("NotificationLevelProgresstion"))
        {
            noticeCount += PlayerPrefs.GetInt("NotificationLevelProgresstion");
        }
        notify.SetActive(noticeCount > 0);

    }

    /// <summary>
    /// Stops at the first claimable achievement. Each earlier unclaimable entry stores 0, so the
    /// key ends at 0 when none is claimable. An empty list writes nothing, and the dot is never
    /// hidden here.
    /// </summary>
    private void SetnoticeBtnAchievement()
    {
        foreach (var data in AchievementNewData.AchivementDatas)
        {
            if (data.Canclaim)
            {
                notify.gameObject.SetActive(true);
                PlayerPrefs.SetInt("NoticeBtnAchievement2019", 1);
                return;
            }
            PlayerPrefs.SetInt("NoticeBtnAchievement2019", 0);
        }
    }

    private void CheckRewardLvClaimable()
    {
        var lvProgressData = SingletonBind<GameData>.Instance.GetRewardLevel();
        foreach (var item in lvProgressData)
        {
            if (item.Claimable)
            {
                PlayerPrefs.SetInt("NotificationLevelProgresstion", 1);
                return;
            }
        }
        PlayerPrefs.SetInt("NotificationLevelProgresstion",0);
    }
}
