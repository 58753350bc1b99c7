/*
 * Runs a 28-slot daily login reward page whose progress is one SaveDay record. The record is kept
 * as JSON under the PlayerPrefs key "DailyLogin" and mirrored in the static SaveDayDaily. Awake
 * loads the data set and the record and builds the 28 item views. OnEnable lets a claim through
 * when the stored "Day" differs from today's day of month, and starts a fresh cycle once every
 * slot is spent. A claim, by button or by a finished rewarded video, grants the current slot's
 * item, marks it received, moves DayReward on, persists the record and fires RewardEvent and the
 * ClaimDailyReward event.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using static GameData;


/// <summary>
/// Progress of one 28-slot login cycle, saved as JSON under "DailyLogin" and rebuilt through
/// JsonUtility.
/// </summary>
[Serializable]
public class SaveDay
{
    /// <summary>
    /// 1-based slot whose reward is granted next; code indexes ReceivedDate and ListDailyDays with
    /// DayReward - 1.
    /// </summary>
    public int DayReward;
    /// <summary>
    /// Day of month of the last successful claim.
    /// </summary>
    public int DayCurrent;
    /// <summary>
    /// Claims left in the cycle, starting at 28; a claim needs it above zero, and at zero the next
    /// claimable open starts a new cycle.
    /// </summary>
    public int NumberDayReset;
    /// <summary>
    /// One flag per slot, length 28 in a fresh cycle, set when that slot is claimed.
    /// </summary>
    public bool[] ReceivedDate;
}

[RequireComponent(typeof(DailyDifferentSysDeal))]
public class DailyLoginPage : PageBase
{
    [SerializeField] Text clampText;
    readonly string PathData = "DailyData/";
    IDealDifferentSystemEvent<int, DailyLoginDatas> ieven;
    /// <summary>
    /// Raised on a successful claim with the 1-based slot number, before DayReward is moved on.
    /// </summary>
    public static Action<int> RewardEvent;

    public static Action<int> CompleteTimeCountDownEvent;

    public LocalCountDown CountDown;

    public DailyLoginDatas DailyDatas;
    public GameObject ItemDaily;
    public Button BtnClose;
    public Button BtnClamp;
    public Button BtnVideo;
    public Transform ContentDaily;
    public Text TxtCountDown;

    /// <summary>
    /// Shared static copy of the saved record; SetSaveDataSaveDay and GetDataSaveDay replace it
    /// with a new instance read back from JSON.
    /// </summary>
    public static SaveDay SaveDayDaily;

    int Month;

    int openTime = 0;

    public override void Awake()
    {
        base.Awake();

        // Gets the sibling system component as the event interface; the RequireComponent attribute
        // on the class ensures a DailyDifferentSysDeal is on the same object.
        ieven = this.transform.GetComponent<DifferentSystemBase<int, DailyLoginDatas>>() as IDealDifferentSystemEvent<int, DailyLoginDatas>;
        // A non-null result replaces the inspector-assigned DailyDatas; otherwise the serialized
        // asset is kept.
        DailyLoginDatas data_t = ieven.OnEventHappen("DailyDataInit", null);
        if (data_t)
        {
            UnityEngine.Debug.Log("1-----********************-");
            DailyDatas = data_t as DailyLoginDatas;
        }
        TxtCountDown.text = string.Empty;
        BtnClamp.interactable = true;

        clampText.text = "领取";
        // Loading the record here, before OnEnable, is required, because CheckCountDown reads
        // SaveDayDaily as soon as the page is enabled.
        GetDataSaveDay();
        Month = PlayerPrefs.GetInt("Month", 1);
        SetDayReward();
        CreateItem(DailyDatas);
    }

    private void OnEnable()
    {
        // CheckCountDown runs first so a cycle reset or slot advance is done before the button
        // state is read.
        CheckCountDown();
        BtnClamp.interactable = CheckCanGet();
        if (BtnClamp.interactable)
        {
            clampText.text = "领取";
        }
        else
        {
            clampText.text = "已领取";
        }
        BtnVideo.interactable = CheckCanGet();
    }

    private void OnDisable()
    {
        TopMenu.Instance?.SetAsSibling(false);

        // While a claim is still open, the page shows the first child of the zone page's daily
        // login button, used as a badge, when the page closes.
        if (BtnClamp.interactable && ZonePage.Instance)
        {
            ZonePage.Instance.btnDailyLogin.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Compares only the stored day of month with today's; for example, a claim on the 5th gives
    /// false for the rest of the 5th and true on the 6th.
    /// </summary>
    public static bool CheckCanGet()
    {
        return PlayerPrefs.GetInt("Day") != DateTime.Now.Day;
    }

    public static void OpenPage()
    {

    }

    /// <summary>
    /// Callback for the rewarded video; only a finished video claims, and with isDouble true.
    /// </summary>
    void VideoComplete(bool result)
    {
        if (result)
        {
            ClampEvent(true);
        }
    }

    void Start()
    {
        BtnClose.onClick.AddListener(() =>
        {
            CloseEvent();
        });


        BtnClamp.onClick.AddListener(() =>
         {
             ClampEvent(false);
         });

        BtnVideo.onClick.AddListener(() =>
        {
            Global.Instance.ShowRewardedVideo(VideoComplete);
        });

        // The page hides itself at once when there is nothing to claim on this first Start, or
        // when the story tutorial is not finished.
        openTime++;
        if ((openTime == 1 && !BtnClamp.interactable) || !PrefData.FinishPlayStoryTutorial)
        {
            gameObject.SetActive(false);
            TopMenu.Instance?.SetAsSibling(false);
            return;
        }
        if (BtnClamp.interactable)
        {
            ZonePage.Instance.btnDailyLogin.transform.GetChild(0).gameObject.SetActive(true);
            // Raises the top menu after a 0.2 s delay, once the page has finished opening.
            DOVirtual.DelayedCall(0.2f, () => { TopMenu.Instance?.SetAsSibling(true); });
        }
    }
    void CheckCountDown()
    {
        // Nothing happens here when today's claim is already taken.
        if (CheckCanGet())
        {
            if (SaveDayDaily.NumberDayReset > 0)
            {
                TxtCountDown.text = string.Empty;
                BtnClamp.interactable = true;
                clampText.text = "领取";
            }
            else
            {
                // With no claims left in the cycle, this branch writes a fresh record, reloads it
                // into SaveDayDaily and rebuilds the 28 item views.
                TxtCountDown.text = string.Empty;
                var Month = PlayerPrefs.GetInt("Month");
                var Day = PlayerPrefs.GetInt("Day");
                PlayerPrefs.SetInt("Month", Month++);
                PlayerPrefs.SetInt("Day", Day);
                // SetDataSaveDay writes only to PlayerPrefs, so GetDataSaveDay must follow to
                // refresh the static record.
                SetDataSaveDay();
                GetDataSaveDay();
                CreateItem(DailyDatas);
                BtnClamp.interactable = true;
                clampText.text = "领取";
            }
        }

        // When the current slot is already marked received, DayReward moves on by one so the next
        // claim uses an unclaimed slot.
        if (CheckCanGet() && SaveDayDaily.ReceivedDate[SaveDayDaily.DayReward - 1])
        {
            TxtCountDown.text = string.Empty;
            BtnClamp.interactable = true;
            clampText.text = "领取";
            SaveDayDaily.DayReward++;
            SetSaveDataSaveDay();
        }
    }

    /// <summary>
    /// Stamps today into "Day" first, so CheckCanGet returns false from now on, even when no claims
    /// are left in the cycle.
    /// </summary>
    private void ClampEvent(bool isDouble)
    {
        clampText.text = "领取";
        PlayerPrefs.SetInt("Day", DateTime.Now.Day);
        if (SaveDayDaily.NumberDayReset > 0)
        {
            // DayReward is still the claimed slot here, so the flag, RewardEvent and SaveDataClamp
            // all refer to the same slot.
            SaveDayDaily.ReceivedDate[SaveDayDaily.DayReward - 1] = true;
            SaveDayDaily.NumberDayReset--;
            SaveDayDaily.DayCurrent = DateTime.Now.Day;
            SetSaveDataSaveDay();
            if (DailyLoginPage.RewardEvent != null)
            {
                DailyLoginPage.RewardEvent.Invoke(SaveDayDaily.DayReward);
            }
            CountDown.StartCountDown(true);
            int battlePassLevel = 0;
            var isBattlePass = false;
            if (battlePassLevel != 0)
            {
                SaveDataClamp(true, isBattlePass);
            }
            else
            {
                SaveDataClamp(isDouble, false);
            }

            BtnClamp.interactable = false;
            BtnVideo.interactable = false;

            clampText.text = "已领取";
            GameData.SaveAchievement.DailyLogin++;
            GameData.SaveSetAchievement();
            EventDispatcher.Dispatch(EventKey.ClaimDailyReward, null);
        }
        else
        {
            UnityEngine.Debug.Log("Check count down!");
        }
        // Advances to the next slot in both branches, after the grant, and persists the change.
        SaveDayDaily.DayReward++;
        SetSaveDataSaveDay();
    }

    /// <summary>
    /// Grants the item of slot DayReward, scaled by a multiplier of 1, or 2 when isDouble is set,
    /// doubled again when premium is set. Example: a 50-gem slot claimed through the video adds 100
    /// gems, and the popup gets base 50 with multiplier 2.
    /// </summary>
    private void SaveDataClamp(bool isDouble, bool premium = false)
    {
        var type = DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].TypeItem;
        int baseRewardAmount = isDouble ? 2 : 1;
        if (premium)
        {
            baseRewardAmount *= 2;
        }
        switch (type)
        {
            case TypeItems.Gem:
                PrefData.UpdateGem(DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number * baseRewardAmount, true);
                PageManager.Instance.TxtNumGem.text = PrefData.NumGem.ToString();
                RewardPopup.Instance.InitItem(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
            case TypeItems.Sould:
                PrefData.UpdateSoul(DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number * baseRewardAmount, true);
                PageManager.Instance.TxtNumCoin.text = PrefData.NumSoul.ToString();
                RewardPopup.Instance.InitItem(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
            case TypeItems.PlasmaShield:
                GameData.AddNumberItem(ItemGameType.Arrmor, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number * baseRewardAmount);
                RewardPopup.Instance.InitItem(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
            case TypeItems.JusticeBlade:
                GameData.AddNumberItem(ItemGameType.Dam, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number * baseRewardAmount);
                RewardPopup.Instance.InitItem(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
            case TypeItems.SouksBooster:
                GameData.AddNumberItem(ItemGameType.Soul, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number * baseRewardAmount);
                RewardPopup.Instance.InitItem(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
            case TypeItems.Healthkit:
                GameData.AddNumberItem(ItemGameType.Hp, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number * baseRewardAmount);
                RewardPopup.Instance.InitItem(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
            case TypeItems.Memory:
                // Memory rewards are left to the popup, which receives the slot, base amount and
                // multiplier like the other types.
                RewardPopup.Instance.GetRandomMemory(SaveDayDaily.DayReward - 1, DailyDatas.ListDailyDays[SaveDayDaily.DayReward - 1].Number, baseRewardAmount);
                RewardPopup.Instance.Show();
                break;
        }
    }

    private void CloseEvent()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Writes a fresh cycle straight to PlayerPrefs: slot 1, 28 claims left and 28 unset flags;
    /// SaveDayDaily is left as it was.
    /// </summary>
    void SetDataSaveDay()
    {
        var data = new SaveDay()
        {
            DayReward = 1,
            DayCurrent = DateTime.Now.Day,
            NumberDayReset = 28,
            ReceivedDate = new bool[28]
        };
        var json = JsonUtility.ToJson(data, true);
        PlayerPrefs.SetString("DailyLogin", json);
    }

    public void ButtonBackClick()
    {
        SoundController.PlaySoundEffect(SoundController.Instance.TapButton);
        TopMenu.Instance?.SetActive(true);
        Hide();
    }


    public override void OnBackButtonClick()
    {
        ButtonBackClick();
    }

    void SetDayReward()
    {
        SetSaveDataSaveDay();
    }

    void GetDataSaveDay()
    {
        var json = string.Empty;
        // On first run, with no saved record, Month is set to 1 and a fresh cycle is written
        // before it is read back.
        if (PlayerPrefs.GetString("DailyLogin", "") == string.Empty)
        {
            PlayerPrefs.SetInt("Month", 1);
            SetDataSaveDay();
        }
        json = PlayerPrefs.GetString("DailyLogin");

        var data = JsonUtility.FromJson<SaveDay>(json);
        SaveDayDaily = data;

    }

    /// <summary>
    /// Serializes the static record and then parses that same JSON back, so SaveDayDaily always
    /// matches what was saved.
    /// </summary>
    public static void SetSaveDataSaveDay()
    {
        var json = JsonUtility.ToJson(SaveDayDaily, true);
        PlayerPrefs.SetString("DailyLogin", json);

        var datas = JsonUtility.FromJson<SaveDay>(json);
        SaveDayDaily = datas;
    }

    /// <summary>
    /// Rebuilds the list from scratch; DailyLoginDatas.ListDailyDays needs at least 28 entries.
    /// </summary>
    public void CreateItem(DailyLoginDatas data)
    {
        RemoveAllChild(ContentDaily, 0);

        for (int i = 0; i < 28; i++)
        {
            var item = Instantiate(ItemDaily, ContentDaily);
            // The copy is activated so it shows even when the ItemDaily template is inactive.
            item.gameObject.SetActive(true);
            SettingItem(data, item.gameObject, i);
        }
    }

    void SettingItem(DailyLoginDatas data, GameObject obj, int index)
    {
        int multiply = 1;
        var item = obj.GetComponent<ItemDailyLogin>();
        item.TxtNumber.text = (data.ListDailyDays[index].Number * multiply).ToString();
        item.ImgIcon.sprite = data.ListDailyDays[index].SpItem;
        item.TypeItem = data.ListDailyDays[index].TypeItem;
        // Id and the day label are 1-based, matching DayReward; the claimed marker starts hidden
        // on every item.
        item.Id = index + 1;
        item.TxtDay.text = "第" + (index + 1) + "次";
        item.ImgClamp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the child at the same index once per original child; DestroyImmediate detaches it
    /// at once, so the next child shifts into that index.
    /// </summary>
    public void RemoveAllChild(Transform t, int index)
    {
        var ChildCount = t.childCount;

        for (int i = 0; i < ChildCount; i++)
        {
            GameObject.DestroyImmediate(t.GetChild(index).gameObject);
        }
    }

    public void LoadDataFromResources()
    {
    }

}
