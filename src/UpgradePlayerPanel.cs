/*
 * Drives the hero upgrade panel. ShowPlayerInfo loads a hero's PlayerData and fills in the name,
 * icon, progress bars, prices, title sprites and stat bonuses. The two click handlers charge the
 * next level's price in soul, memory or gem, raise the level, fire progress events and redraw. HP
 * upgrades also run a tutorial counter kept in PlayerPrefs, which can skip payment and swap the
 * price label for a free label. A memory-card popup trades hero memory for soul at ten soul per
 * memory, and levels run up to 50 in tiers of ten that set titles and bar colours.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Sydelio;
using Sydelio.Common;

public class UpgradePlayerPanel : MonoBehaviour
{
    [SerializeField] private Text txtName;
    [SerializeField] private Text txtPriceDam;
    [SerializeField] private Text txtPriceHp;
    [SerializeField] private Image hpCurencycon;
    [SerializeField] private Image damageCurencyIcon;
    [SerializeField] private Button btnUpgradeDam;
    [SerializeField] private Button btnUpgradeHp;
    [SerializeField] private Image iconView;
    [SerializeField] private GameObject hpMaxLabel;
    [SerializeField] private GameObject damageMaxLabel;
    [SerializeField] private CanvasGroup groupUpgradeDamage;
    [SerializeField] private CanvasGroup groupUpgradeHp;
    [SerializeField] private GameObject focusHp;
    [SerializeField] private GameObject focusDamage;
    [SerializeField] private Animation animFocusHp, animFocusDamage;
    [SerializeField] private GameObject panelUpgrade;

    [Header("Combo")]
    [SerializeField] private NewComboNotify _newCombo;
    [SerializeField] private ViewComboControl _viewComboControl;

    [Header("Progress")]
    [SerializeField] private Image[] progressHPBar1;
    [SerializeField] private Image[] progressHPBar2;
    [SerializeField] private Image[] progressDamageBar1;
    [SerializeField] private Image[] progressDamageBar2;
    [SerializeField] private Color[] levelColors;

    [SerializeField] private Image defendTitle;
    [SerializeField] private Image attackTitle;
    [SerializeField] private Image memmoryCard;
    [SerializeField] private TextMeshProUGUI hpPlus;
    [SerializeField] private TextMeshProUGUI damePlus;
    [SerializeField] private TextMeshProUGUI memmoryCount;

    [Header("ConvertMemmory")]
    [SerializeField] private GameObject ConvertMemmory;

    [SerializeField] private Image iconMemmory;

    [SerializeField] private TextMeshProUGUI inputCount;

    [SerializeField] private TextMeshProUGUI outputCount;
    /// <summary>
    /// Price of the next level for whichever stat was shown or clicked last. HP and damage share
    /// this field, and UpgradeTextTutorial writes it back into the HP price label.
    /// </summary>
    private int _upgradePrice;

    [SerializeField] private Image noticeRed;

    /// <summary>
    /// Combo level last recorded as seen for the current hero, read from PlayerPrefs under
    /// viewComboKey plus the hero name.
    /// </summary>
    public int oldlvCombo;
    private string viewComboKey = "VIEW_COMBO";

    private PlayerData currentData;
    private PlayerDatas playerDatas;

    /// <summary>
    /// In-memory copy of the CountUpgradeHpTutorial preference; OnClickUpgradeHp always writes both
    /// together.
    /// </summary>
    private int countUgradeHpTutorial = 0;
    /// <summary>
    /// Used as the number of levels per tier: level / 10 picks the title sprite.
    /// </summary>
    private const int unitPrice = 10;

    /// <summary>
    /// Memory popup state: max is the hero's memory count when the popup opened, and memmoryConvert
    /// is the chosen amount between 0 and max.
    /// </summary>
    private int max;
    private int output;
    private int memmoryConvert;

    /// <summary>
    /// Seeds the tutorial preferences on first run, so later reads get 0 for the command-list flag
    /// and 10 for the HP counter.
    /// </summary>
    void Awake()
    {
        if( PlayerPrefs.HasKey("FinishTutorialCommandList") == false) PlayerPrefs.SetInt("FinishTutorialCommandList",0);
        if( PlayerPrefs.HasKey("CountUpgradeHpTutorial") == false) PlayerPrefs.SetInt("CountUpgradeHpTutorial",10);
        countUgradeHpTutorial = PlayerPrefs.GetInt("CountUpgradeHpTutorial");
    }

    /// <summary>
    /// Hides the combo viewer each time the panel is enabled, so the panel opens without it.
    /// </summary>
    void OnEnable()
    {
        _viewComboControl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads currentData, so ShowPlayerInfo must have set it before this first frame.
    /// </summary>
    void Start()
    {
        oldlvCombo = GetCurrentCombo(currentData.name);
        btnUpgradeDam.onClick.AddListener(OnClickUpgradeDamage);
        btnUpgradeHp.onClick.AddListener(OnClickUpgradeHp);

        LoadDataUpgrade();
    }

    /// <summary>
    /// Refreshes what changes with levels: both titles, the memory count and sprite, and the stat
    /// bonuses.
    /// </summary>
    private void LoadDataUpgrade()
    {
        LoadAttackTitle(currentData.CurrentDamageLevel);
        LoadDefendTitle(currentData.CurrentHPLevel);
        LoadMemmoryCount(currentData.ID);
        LoadHpDamePlus();
    }

    private void LoadAttackTitle(int dameLevel)
    {
        // The tier index is level / 10, so level 23 picks AttackTitles[2] and level 50 picks
        // AttackTitles[5]. Covering levels 0 to 50 takes six entries.
        attackTitle.sprite = playerDatas.AttackTitles[dameLevel / unitPrice];
        attackTitle.SetNativeSize();
    }

    private void LoadDefendTitle(int hplLevel)
    {
        defendTitle.sprite = playerDatas.DefendTitles[hplLevel / unitPrice];
        defendTitle.SetNativeSize();
    }


    private void LoadMemmoryCount(int id = 0)
    {
        memmoryCount.text = PrefData.GetMemory(id).ToString();
        memmoryCard.sprite = playerDatas.GetSpriteMemory(id);
    }

    private void LoadHpDamePlus()
    {
        // Bonuses are measured against level entry 0. With CurrentHP 150 and Levels[0].Hp 100, the
        // label reads +50.
        PlayerLevelInfo levelInfo = currentData.Levels[0];   
        hpPlus.text = "+" + (currentData.CurrentHP - levelInfo.Hp).ToString();
        damePlus.text = "+" + (currentData.CurrentDamage - levelInfo.Damage).ToString();
      
    }

    /// <summary>
    /// Hides the tutorial panel, both focus markers and both focus animation objects.
    /// </summary>
    public void SetFocus(bool focus)
    {
        panelUpgrade.SetActive(false);
        focusDamage.SetActive(false);
        focusHp.SetActive(false);
        animFocusHp.gameObject.SetActive(false);
        animFocusDamage.gameObject.SetActive(false);

    }


    /// <summary>
    /// While the HP tutorial step is unfinished, the damage button is locked and dimmed to half
    /// alpha, and the HP focus marker is shown and animated. Once the step is finished, only the HP
    /// button is re-enabled here.
    /// </summary>
    public void SetButtonState(bool finishHp)
    {
        if(!finishHp)
        {
            btnUpgradeDam.interactable = false;
            groupUpgradeDamage.alpha = 0.5f;
            panelUpgrade.SetActive(true);

            focusHp.SetActive(true);
            animFocusHp.Play();
        }
        else
        {
            btnUpgradeHp.interactable = true;
        }
    }

    public void SetUpgradeDamageState(bool enable)
    {
        btnUpgradeDam.interactable = enable;
    }

    public void SetUpgradeHPState(bool enable)
    {
        btnUpgradeHp.interactable = enable;
    }

    /// <summary>
    /// Must run before the handlers that read playerDatas and currentData. The index selects the
    /// owned hero, the shop weapon entry that supplies its localized name, and the select icon.
    /// </summary>
    public void ShowPlayerInfo(int index)
    {
        playerDatas = GameResources.Instance.PlayerDatas;
        currentData = GameData.Instance.GetOwnedPlayer(index);

        txtName.text = I2.Loc.LocalizationManager.GetTranslation(GameResources.Instance.ShopData.Weapons[index].Name);
        iconView.sprite = GameData.Instance.PlayerSelectIcons[index];
       
        ShowHpLevelInfo();
        ShowDamageLevelInfo();

        oldlvCombo = GetCurrentCombo(currentData.name);

        LoadDataUpgrade();
    }

    private void ShowDamageLevelInfo(bool showRatePopup = false)
    {
        var level = currentData.CurrentDamageLevel;

        // A level of -1 leaves the damage UI as it was.
        if (level == -1) return;

        ShowProgressBar(level, progressDamageBar1, progressDamageBar2);

        // 50 is the cap. Below it, the next level's price and currency icon are shown: the soul
        // sprite for Soul and the gem sprite for any other currency. At 50, the button gives way
        // to the max label.
        if (level < 50)
        {
            PlayerLevelInfo data = currentData.GetLevel(level + 1);

            damageCurencyIcon.sprite = data.Currency == Currency.Soul ? GameData.Instance.SpriteCache.Soul : GameData.Instance.SpriteCache.Gem;
            _upgradePrice = data.Price;
            txtPriceDam.text = _upgradePrice.ToString();

            btnUpgradeDam.gameObject.SetActive(true);
            damageMaxLabel.SetActive(false);
        }
        else
        {
            damageMaxLabel.SetActive(true);
            btnUpgradeDam.gameObject.SetActive(false);
        }
    }

    private void ShowHpLevelInfo(bool showRatePopup = false)
    {
        var level = currentData.CurrentHPLevel;

        if (level == -1) return;

        ShowProgressBar(level, progressHPBar1, progressHPBar2);

        if (level < 50)
        {
            PlayerLevelInfo data = currentData.GetLevel(level + 1);

            hpCurencycon.sprite = data.Currency == Currency.Soul ? GameData.Instance.SpriteCache.Soul : GameData.Instance.SpriteCache.Gem;
            _upgradePrice = data.Price;
            txtPriceHp.text = _upgradePrice.ToString();
            // Until the HP tutorial is finished, the price is replaced by a fixed free label with
            // a count and the currency icon is hidden. UpgradeTextTutorial later rewrites this
            // label.
            if(!PrefData.FinisUpgradeHp){
                txtPriceHp.text = "免费(9)";
                hpCurencycon.enabled = false;
            }
            btnUpgradeHp.gameObject.SetActive(true);
            hpMaxLabel.SetActive(false);
        }
        else
        {
            btnUpgradeHp.gameObject.SetActive(false);
            hpMaxLabel.SetActive(true);
        }
    }

    /// <summary>
    /// progress2 has one segment per tier, coloured from levelColors up to the current tier.
    /// progress1 has the ten pips within a tier, white up to the level's place. Level 23 gives
    /// index1 3 and index2 3. Level 30 gives 3 and 10, so all pips are lit. Level 0 gives 1 and 0,
    /// because C# division and remainder truncate toward zero.
    /// </summary>
    private void ShowProgressBar(int levelIdx, Image[] progress1, Image[] progress2)
    {
        int index1 = 1 + (levelIdx - 1) / 10;
        for (int i = 0; i < progress2.Length; i++)
        {
            Color color = i < index1 ? levelColors[i] : new Color(0, 0, 0, 100);
            progress2[i].color = color;
            // The first segment's first child image is tinted to match the segment.
            if(i == 0)
                progress2[i].transform.GetChild(0).GetComponent<Image>().color = color;
        }

        int index2 = 1 + (levelIdx - 1) % 10;
        for (int i = 0; i < progress1.Length; i++)
        {
            Color color = i < index2 ? Color.white : new Color(0, 0, 0, 100);
            progress1[i].color = color;
        }
    }

    /// <summary>
    /// Payment comes first: a failed balance check returns before any level, achievement or event
    /// change. Memory is spent from the current hero's own balance.
    /// </summary>
    private void OnClickUpgradeDamage()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);

        int level = currentData.CurrentDamageLevel;
        int combo = currentData.CurrentComboLevel;
        PlayerLevelInfo data = currentData.GetLevel(level + 1);

        _upgradePrice = data.Price;

        if (data.Currency == Currency.Soul)
        {
            if (!GameData.CheckSoulToBuy(_upgradePrice, PageManager.Instance.UpGradePage))
                return;

            PrefData.UpdateSoul(-_upgradePrice);
        }
        else if (data.Currency == Currency.Memory)
        {
            if (!GameData.CheckMemoryToBuy(currentData.ID, _upgradePrice, PageManager.Instance.UpGradePage))
                return;
            PrefData.UpdateMemory(currentData.ID, -_upgradePrice);
        }
        else
        {
            if (!GameData.CheckGemToBuy(_upgradePrice, PageManager.Instance.UpGradePage))
                return;

            PrefData.UpdateGem(-_upgradePrice);
        }

        GameData.SaveAchievement.PowerLevling++;
        GameData.SaveSetAchievement();
        EventDispatcher.Dispatch(EventKey.UpgradeDamagePlay);
        // This event carries CurrentDamageLevel + 1, read before UpgradeDamage, so it is the level
        // being bought.
        if (currentData.ID == 1){
            EventDispatcher.Dispatch(EventKey.UpgradeDamePlayer2, currentData.CurrentDamageLevel + 1);
        }
        currentData.UpgradeDamage();
        ShowDamageLevelInfo(true);
        // Re-read after the upgrade so the milestone switch and the log use the new level.
        level = currentData.CurrentDamageLevel;

        if (CheckUpgradeMax())
        {
            EventDispatcher.Dispatch(EventKey.HeroMax);
        }
        if (currentData.CurrentDamageLevel == 50 && currentData.ID == 6)
        {
            EventDispatcher.Dispatch(EventKey.UpgradeMaxPlayer6);
        }

        Logs.LogFormat("Upgrade Successfully: Level {0} - Damage {1}", level, GameData.Instance.GetPlayerCurrentDamage());

        // Each tenth level dispatches its tier number; for example, reaching 30 sends 3.
        switch (level)
        {
            case 10:
            case 20:
            case 30:
            case 40:
            case 50:
                EventDispatcher.Dispatch(EventKey.UpgradePassLevelTarget, level/10);
                break;
        }

        LoadAttackTitle(currentData.CurrentDamageLevel);
        LoadHpDamePlus();
    }

    /// <summary>
    /// Outside tutorial step 2 the counter is forced to -2. While FinisUpgradeHp is false, each tap
    /// lowers it, and at 0 or below UpgradeHpTutorial ends the tutorial and the counter drops once
    /// more. From the first-run 10, a step-2 tap leaves 9; a forced -2 ends at -4. The counter
    /// changes before the balance check, so a tap that then fails payment still counts.
    /// </summary>
    private void OnClickUpgradeHp()
    {
        if(ZonePage.Instance.numberTutorial != 2){
            PlayerPrefs.SetInt("CountUpgradeHpTutorial",-2);
            countUgradeHpTutorial = PlayerPrefs.GetInt("CountUpgradeHpTutorial");
        }
        Debug.Log(PrefData.FinisUpgradeHp);
        if(PrefData.FinisUpgradeHp == false){
            countUgradeHpTutorial--;
            PlayerPrefs.SetInt("CountUpgradeHpTutorial",countUgradeHpTutorial);
            if(countUgradeHpTutorial <= 0)
            {
                UpgradeHpTutorial();
                countUgradeHpTutorial--;
                PlayerPrefs.SetInt("CountUpgradeHpTutorial",countUgradeHpTutorial);
            }
        }
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        int level = currentData.CurrentHPLevel;
        int combo = currentData.CurrentComboLevel;
        PlayerLevelInfo data = currentData.GetLevel(level + 1);
        _upgradePrice = data.Price;

        // Payment is only taken once FinishTutorialCommandList is 1; before that, the level rises
        // without any charge.
        if(PlayerPrefs.GetInt("FinishTutorialCommandList") == 1){
            if (data.Currency == Currency.Soul)
            {
                if (!GameData.CheckSoulToBuy(_upgradePrice, PageManager.Instance.UpGradePage))
                    return;

                PrefData.UpdateSoul(-_upgradePrice);
            }
            else if (data.Currency == Currency.Memory)
            {
                if (!GameData.CheckMemoryToBuy(currentData.ID, _upgradePrice, PageManager.Instance.UpGradePage))
                    return;
                PrefData.UpdateMemory(currentData.ID, -_upgradePrice);
            }
            else
            {
                if (!GameData.CheckGemToBuy(_upgradePrice, PageManager.Instance.UpGradePage))
                    return;

                PrefData.UpdateGem(-_upgradePrice);
            }
        }
        

        GameData.SaveAchievement.PowerLevling++;
        GameData.SaveSetAchievement();
        EventDispatcher.Dispatch(EventKey.UpgradeHPPlayer);

        currentData.UpgradeHp();
        ShowHpLevelInfo(true);
        level = currentData.CurrentHPLevel;

        if (CheckUpgradeMax())
        {
            EventDispatcher.Dispatch(EventKey.HeroMax);
        }

         if (currentData.CurrentHPLevel == 50 && currentData.ID == 6)
        {
            EventDispatcher.Dispatch(EventKey.UpgradeMaxPlayer6);
        }

         // Hero 0's event carries CurrentHPLevel + 1, read after UpgradeHp.
         if (currentData.ID == 0) {
            EventDispatcher.Dispatch(EventKey.UpgradeHPplayer1, currentData.CurrentHPLevel + 1);
         }

        Logs.LogFormat("Upgrade Successfully: Level {0} - Hp {1}", level, currentData.CurrentHP);
        LoadDefendTitle(currentData.CurrentHPLevel);
        LoadHpDamePlus();
        // Inside step 2 with a counter of 1 or more, the label shows the counter minus one.
        // Otherwise the normal price returns.
        if(countUgradeHpTutorial >= 1 && ZonePage.Instance.numberTutorial == 2)
        {
            UpgradeTextTutorial(true);
        }else {
             UpgradeTextTutorial(false);
        }
    }

    /// <summary>
    /// Notifies only when the hero's combo level is above oldComboLevel; an equal or lower level
    /// does nothing.
    /// </summary>
    private void ShowNewComboNotify(int oldComboLevel, int heroID, bool showRatePopup = false)
    {
        int current_combo_level = currentData.CurrentComboLevel;

        if (current_combo_level > oldComboLevel)
        {
            _newCombo.ViewNewCombo(current_combo_level, heroID);
        }
    }

    /// <summary>
    /// Hides the top menu while the combo viewer is open. The close callback restores the menu and
    /// stores the current combo level as seen, so oldlvCombo matches it afterwards.
    /// </summary>
    public void OnButtonViewComboClick()
    {
        TopMenu.Instance?.SetActive(false);
        _viewComboControl.SetCombos(this.currentData, delegate()
        {
            TopMenu.Instance?.SetActive(true);
            SetCurrentCombo(this.currentData.name, currentData.CurrentComboLevel);
            oldlvCombo = GetCurrentCombo(this.currentData.name);
        });
    }

    /// <summary>
    /// Opens the conversion popup preset to half the balance, rounded down: with 7 memory it offers
    /// 3 for 30 soul.
    /// </summary>
    public void OnButtonMemmoryCard()
    {
        ConvertMemmory.SetActive(true);
        iconMemmory.sprite = memmoryCard.sprite;
        max = PrefData.GetMemory(currentData.ID);
        output = max * 10;

        memmoryConvert = max / 2;
        inputCount.text = memmoryConvert.ToString();
        outputCount.text = (memmoryConvert * 10).ToString();
    }

    /// <summary>
    /// Adds ten soul per chosen memory, removes that memory, refreshes the count and hides the
    /// passed popup.
    /// </summary>
    public void Convert(GameObject convertToSoul)
    {
        PrefData.UpdateSoul(memmoryConvert * 10);
        PrefData.UpdateMemory(currentData.ID, -memmoryConvert);
        LoadMemmoryCount(currentData.ID);
        convertToSoul.SetActive(false);
    }
    /// <summary>
    /// The arrows step the amount by one within 0 to max and update both labels at the ten-to-one
    /// rate.
    /// </summary>
    public void OnButtonArrowUp()
    {
        if (memmoryConvert == max) return;
        memmoryConvert++;
        inputCount.text = memmoryConvert.ToString();
        outputCount.text = (memmoryConvert * 10).ToString();
    }

    public void OnButtonArrowDown()
    {
        if (memmoryConvert == 0) return;
        memmoryConvert--;
        inputCount.text = memmoryConvert.ToString();
        outputCount.text = (memmoryConvert * 10).ToString();
    }

    public void CloseConvert(GameObject convertObj)
    {
        convertObj.SetActive(false);
    }

    /// <summary>
    /// The key is viewComboKey followed by currentData.name; PlayerPrefs.GetInt yields 0 when the
    /// key is absent.
    /// </summary>
    private int GetCurrentCombo(string characterName)
    {
        return PlayerPrefs.GetInt(viewComboKey + currentData.name);
    }

    private void SetCurrentCombo(string characterName, int currentCombo)
    {
        PlayerPrefs.SetInt(viewComboKey + currentData.name, currentCombo);
    }

    private void SetNoticeRed(bool view)
    {
        noticeRed.gameObject.SetActive( view );
    }

    /// <summary>
    /// True only when damage and HP both sit at 50.
    /// </summary>
    private bool CheckUpgradeMax(){
        if(currentData.CurrentDamageLevel == 50 && currentData.CurrentHPLevel == 50){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the HP, damage and overall tutorials as finished and hides the tutorial panel and HP
    /// focus.
    /// </summary>
    private void UpgradeHpTutorial()
    {
        PrefData.FinisUpgradeHp = true;
        PrefData.FinisUpgradeDamage = true;

        PrefData.FinishTutorial = true;

        panelUpgrade.SetActive(false);
        focusHp.SetActive(false);
    }

    /// <summary>
    /// With true, shows the free label with the counter minus one and hides the icon. With false,
    /// restores the price from _upgradePrice (just set by ShowHpLevelInfo) and undims damage. When
    /// special-attack progress is nonzero, the counter is below 1 and the command list is
    /// unfinished, it also unlocks both buttons, clears the tutorial focus and progress, and
    /// dispatches OnSpecialUnlock.
    /// </summary>
    private void UpgradeTextTutorial(bool tutorial = true)
    {
        if(tutorial){
            txtPriceHp.text = "免费(" + (countUgradeHpTutorial - 1) + ")";
            hpCurencycon.enabled = false;
            return;
        }
        if(PrefData.SpecialAttackTutorialProgress != 0 && countUgradeHpTutorial < 1 && PlayerPrefs.GetInt("FinishTutorialCommandList") == 0)
        {
            TopMenu.Instance?.SetAsSibling(true);
            btnUpgradeHp.interactable = true;
            btnUpgradeDam.interactable = true;
            groupUpgradeHp.gameObject.SetActive(true);
            panelUpgrade.SetActive(false);
            focusHp.SetActive(false);
            ZonePage.Instance.FocusUpgrade.SetActive(false);
            PrefData.SpecialAttackTutorialProgress = 0;
            PrefData.SpecialAttackTutorialCharacterID = 0;
            EventDispatcher.Dispatch("OnSpecialUnlock");
        }
        
        groupUpgradeDamage.alpha = 1f;
        txtPriceHp.text = _upgradePrice.ToString();
        hpCurencycon.enabled = true;
    }

}
