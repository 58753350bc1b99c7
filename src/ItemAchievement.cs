/*
 * Drives one achievement row with tiered rewards. The claimed tier index is saved under
 * "Achievement" plus Id, and progress is read from the GameData.SaveAchievement counter chosen by
 * TypeAchi. On enable the row reads its tier, shows progress against that tier's target, offers
 * the claim button once the target is reached, and dims itself when every tier is claimed. A click
 * grants the tier's reward, saves the next tier index and refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAchievement : MonoBehaviour
{
    private const string KeyAchievement = "Achievement";
    /// <summary>
    /// Static hook that isn't read or raised in this class.
    /// </summary>
    public static System.Action<int> OnCheckNumberAchievement;
    public Text TxtCurrent;
    public Text TxtInfo;
    public Text TxtValue;
    public Text TxtTitle;
    public Button BtnClamp;
    public Image ImgProgress;
    public Image ImgIcon;
    public CanvasGroup CanvasIconActive;
    public CanvasGroup CanvasProgress;
    public ItemAchieConfig Data;
    public TypeItems TypeItem;
    public TypeAchievement TypeAchi;
    /// <summary>
    /// 0-based index of the next tier to claim; it equals TotalRequest.Count once every tier is
    /// claimed.
    /// </summary>
    int IndexReward;
    int CurrValue;
    public int Id;
    private void Awake()
    {
        // Writes the stored tier as 0 when the key doesn't exist yet; Id must already be set when
        // Awake runs.
        CheckExistKeyPrefs();
    }

    private void OnEnable()
    {
        // Order matters: the tier is loaded first, then progress and the button are computed, and
        // SetLimitReward last turns off a button the max-tier check may have shown.
        GetIndexReward();
        CheckTypeAchievement(TypeAchi);
        SetLimitReward();
    }

    private void Start()
    {
        BtnClamp.onClick.AddListener(ButtonClampClick);
    }

    void CheckTypeAchievement(TypeAchievement type)
    {
        // Types without a case keep the previous CurrValue.
        switch (type)
        {
            case TypeAchievement.Gosugamer:
                CurrValue = GameData.SaveAchievement.Gosugamer;
                break;

            case TypeAchievement.TheCollector:
                CurrValue = GameData.SaveAchievement.Collector;
                break;

            case TypeAchievement.Unlocer:
                CurrValue = GameData.SaveAchievement.UnlockLevel;
                break;

            case TypeAchievement.DailyLogin:
                CurrValue = GameData.SaveAchievement.DailyLogin;
                break;

            case TypeAchievement.LuckyWheel:
                CurrValue = GameData.SaveAchievement.LuckyWheel;
                break;

            case TypeAchievement.PowerLevling:
                CurrValue = GameData.SaveAchievement.PowerLevling;
                break;

            case TypeAchievement.StatisfiedCustomer:
                CurrValue = GameData.SaveAchievement.SatisfiedCustomer;
                break;

            case TypeAchievement.HeadHunter:
                CurrValue = GameData.SaveAchievement.HeadHunter;
                break;

            case TypeAchievement.TheSurvivor:
                CurrValue = GameData.SaveAchievement.TheSuvivor;
                break;
            case TypeAchievement.Executor:
                CurrValue = GameData.SaveAchievement.Executor;
                break;
        }

        // With every tier claimed, progress is measured against the last target and the text shows
        // the max label. Example: targets [5, 10, 20], IndexReward 1 and CurrValue 7 give fill
        // 0.7, text "7/10" and no claim button.
        if (IndexReward == Data.AchiSetting.TotalRequest.Count)
        {
            ImgProgress.fillAmount = (float)CurrValue / (float)Data.AchiSetting.TotalRequest[IndexReward - 1];
            Clamp(IndexReward - 1);
            TxtCurrent.text = "最大";
        }
        else
        {
            ImgProgress.fillAmount = (float)CurrValue / (float)Data.AchiSetting.TotalRequest[IndexReward];
            Clamp(IndexReward);
            TxtCurrent.text = CurrValue + "/" + Data.AchiSetting.TotalRequest[IndexReward];
        }
    }

    void Clamp(int index)
    {
        // A tier can be claimed once the counter reaches its target: the button shows, the
        // progress bar hides and the icon goes fully opaque.
        if (CheckClamp(index))
        {
            ActiveObject(BtnClamp.gameObject, true);
            ActiveObject(CanvasProgress.gameObject, false);
            CanvasIconActive.alpha = 1;
        }
        else
        {
            ActiveObject(BtnClamp.gameObject, false);
            ActiveObject(CanvasProgress.gameObject, true);
            CanvasIconActive.alpha = 0.5f;
        }
    }

    bool CheckClamp(int index)
    {
        return CurrValue >= Data.AchiSetting.TotalRequest[index];
    }

    bool CheckLimit()
    {
        return IndexReward >= Data.AchiSetting.TotalRequest.Count;
    }

    void SetLimitReward()
    {
        // IndexReward at or past the tier count means nothing is left to claim, so the button is
        // forced off and the row dimmed.
        if (CheckLimit())
        {
            ActiveObject(BtnClamp.gameObject, false);
            ActiveObject(CanvasProgress.gameObject, true);
            CanvasProgress.alpha = 0.5f;
            CanvasIconActive.alpha = 0.5f;
        }
    }

    void ActiveObject(GameObject obj, bool isActive)
    {
        obj.SetActive(isActive);
    }

    void ButtonClampClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        // The reward is granted before IndexReward is increased, because ClampValueReward reads
        // Numbers at the current index.
        ClampValueReward();
        IndexReward++;
        PlayerPrefs.SetInt(KeyAchievement + Id, IndexReward);
        // When more tiers remain, the row moves to the next tier's target, icon and reward, and
        // the button is rechecked for it.
        if (IndexReward < Data.AchiSetting.TotalRequest.Count)
        {
            SettingItem();
            Clamp(IndexReward);
        }

        if (IndexReward == Data.AchiSetting.TotalRequest.Count)
        {
            CanvasProgress.alpha = 0.5f;
            ActiveObject(CanvasProgress.gameObject, true);
            ActiveObject(BtnClamp.gameObject, false);
            CanvasIconActive.alpha = 0.5f;
            TxtCurrent.text = "最大";
        }
        ButtonNotify.Ins.CheckNotifi();
        // Every claimed tier also adds player experience using the BossChapter reward type.
        SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(GameData.ExpRewardType.BossChapter);
    }

    void ClampValueReward()
    {
        // Types other than Gem, Healthkit and Sould add nothing here.
        switch (TypeItem)
        {
            case TypeItems.Gem:
                PrefData.UpdateGem(Data.AchiSetting.Numbers[IndexReward], true);
                PageManager.Instance.TxtNumGem.text = PrefData.NumGem.ToString();
                break;

            case TypeItems.Healthkit:
                GameData.AddNumberItem(ItemGameType.Hp, Data.AchiSetting.Numbers[IndexReward]);
                break;

            case TypeItems.Sould:
                PrefData.UpdateSoul(Data.AchiSetting.Numbers[IndexReward], true);
                PageManager.Instance.TxtNumCoin.text = PrefData.NumSoul.ToString();
                break;
        }
    }

    void GetIndexReward()
    {
        IndexReward = PlayerPrefs.GetInt(KeyAchievement + Id, 0);
        SettingItem();
    }

    void SettingItem()
    {
        // When every tier is claimed, the row shows the last tier, dimmed, so indexing stays
        // inside the tier arrays.
        if (IndexReward == Data.AchiSetting.TotalRequest.Count)
        {
            SettingItem(IndexReward - 1);
            CanvasIconActive.alpha = 0.5f;
        }
        else SettingItem(IndexReward);
    }

    void SettingItem(int _index)
    {
        // Fills the row for tier _index; the progress shown is the current CurrValue over that
        // tier's target, so 3 of 5 gives fill 0.6.
        TxtCurrent.text = CurrValue + "/" + Data.AchiSetting.TotalRequest[_index];
        ImgIcon.sprite = Data.AchiSetting.Sprites[_index];
        TxtValue.text = Data.AchiSetting.Numbers[_index].ToString();
        TypeItem = Data.AchiSetting.TypeItems[_index];
        ImgProgress.fillAmount = (float)CurrValue / (float)Data.AchiSetting.TotalRequest[_index];
    }

    void CheckExistKeyPrefs()
    {
        if (!PlayerPrefs.HasKey(KeyAchievement + Id))
            PlayerPrefs.SetInt(KeyAchievement + Id, IndexReward);
    }
}
