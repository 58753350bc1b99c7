/*
 * Drives the big event page: it loads an EventBigData asset by platform, takes the first unclaimed
 * quest as current, and shows progress, a claim button and three reward buttons styled by quest
 * state. Each ClaimMissionMember event adds one progress; claiming the last quest resets the
 * event. Clicks outside a popup close it, and each frame the label shows time left in a seven-day
 * window.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sydelio;
using Sydelio.Common.Data;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EventPage : MonoBehaviour
{
    public static EventPage Instance;
    private const string PathDataBigIos = "Datas/EventRotion/EventBigData";
    private const string PathDataBigAndroid = "AddAssest/Android/EventBigData_Android";
    /// <summary>
    /// World positions of the three reward buttons, filled in Start and used to line the preview
    /// popup up with a button.
    /// </summary>
    private List<Vector3> posReward = new List<Vector3>(3);
    private EventBigData eventbigdata;
    [SerializeField] private Button reward;
    [SerializeField] private Button btnprogress;
    [SerializeField] private Button btnback;
    [SerializeField] private TextMeshProUGUI bonus;
    [SerializeField] private TextMeshProUGUI txtProgress;
    [SerializeField] private Image progress;
    [SerializeField] private GameObject rewardPopUp;
    [SerializeField] private GameObject claimPopup;
    [SerializeField] private List<Button> btnReward;
    [SerializeField] private List<Sprite> imgBtnRewarded;
    [SerializeField] private List<Sprite> imgbtnRewardefaul;
    public TextMeshProUGUI timeLeft;
    public LocalCountDown CountDown;
    private int toDay;
    /// <summary>
    /// Current quest, recomputed by SetIndexQuest in UpdateUI and read by ClickClaim.
    /// </summary>
    private int index;
    private int ClaimedBigEvent;
    public bool CollectHeroFromEvent;

    protected void Awake()
    {
        Instance = GetComponent<EventPage>();
        posReward = new List<Vector3>(3);
        toDay = DateTime.Today.DayOfYear;
        if (GameDefine.isAndroid)
        {
            eventbigdata = Resources.Load<EventBigData>(EventPage.PathDataBigAndroid);
        }
        else
        {
            eventbigdata = Resources.Load<EventBigData>(EventPage.PathDataBigIos);
        }

        btnprogress.onClick.AddListener(ClickClaim);
        btnReward[0].onClick.AddListener(() => ClickReward(0));
        btnReward[1].onClick.AddListener(() => ClickReward(1));
        btnReward[2].onClick.AddListener(() => ClickReward(2));
        btnback.onClick.AddListener(ClickBack);
        // QuestItem dispatches this key on every mission claim, so each claim adds one to the
        // event's progress.
        EventDispatcher.AddListener(EventKey.ClaimMissionMember, UpdateProgress);
        UpdateUI();
    }

    private void OnEnable()
    {
        UpdateUI();
    }

    protected void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.ClaimMissionMember, UpdateProgress);
    }

    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            posReward.Add(btnReward[i].transform.position);
        }
    }

    void UpdateUI()
    {
        // The counter and bar always use the last quest's Progress and Needed, while the claim
        // button follows the current quest; e.g. Progress 12 of Needed 40 fills 0.3.
        var number = eventbigdata.QuestBigInfo.Count - 1;
        SetIndexQuest();
        Debug.Log(""); // Không có thông tin gì
        var QuestByindex = eventbigdata.QuestBigInfo[index];
        var quest = eventbigdata.QuestBigInfo[number];
        btnprogress.interactable = QuestByindex.CanClaim;
        reward.interactable = true;
        if (!QuestByindex.CanClaim)
        {
            txtProgress.text = string.Format($"{quest.Progress}/{quest.Needed}");
            progress.fillAmount = (float)quest.Progress / (float)quest.Needed;
        }
        else
        {
            txtProgress.text = "领取";
            progress.fillAmount = (float)quest.Progress / (float)quest.Needed;
        }
        // Claimable buttons stay white and the rest are tinted grey; claimed ones get the rewarded
        // sprite and stop taking clicks. The loop needs three quests, buttons and sprites of each
        // kind.
        for(int i = 0; i < 3; i++)
        {
            btnReward[i].GetComponent<Image>().color =
                eventbigdata.QuestBigInfo[i].CanClaim ?
                Color.white : new Color32(160, 140, 140, 255);
            btnReward[i].GetComponent<Image>().sprite =
              eventbigdata.QuestBigInfo[i].Claimed ?
              btnReward[i].GetComponent<Image>().sprite = imgBtnRewarded[i] :
              btnReward[i].GetComponent<Image>().sprite = imgbtnRewardefaul[i];
            btnReward[i].interactable = eventbigdata.QuestBigInfo[i].Claimed ? false : true;


        }
    }

    private void UpdateProgress() // Cập nhat progess
    {
        eventbigdata.AddProgress(1);
        UpdateUI();
    }

    private void ClickClaim()
    {
        // Rewards are queued in RewardView's static list before the popup opens; RewardView builds
        // its rows from that list when enabled and clears it when disabled.
        var QuestByindex = eventbigdata.QuestBigInfo[index];
        QuestByindex.Claim();
        foreach (var reward in QuestByindex.rewardInfo.rewardEventDatas)
        {
            RewardView.rewardData.Add(reward);
        }
        claimPopup.gameObject.SetActive(true);
        foreach (var reward in QuestByindex.rewardInfo.rewardEventDatas)
        {
            reward.GetReward(1);
        }
        // Claiming the last quest resets the event data and sets CollectHeroFromEvent; UpdateUI
        // then picks the current quest from the reset data.
        if (index == eventbigdata.QuestBigInfo.Count - 1)
        {
            ResetEvent();
        }
        if (index == eventbigdata.QuestBigInfo.Count - 1)
        {
            CollectHeroFromEvent = true;
        }
        UpdateUI();
    }

    void ClickReward(int indexReward)
    {
        // Previews rewards without claiming: the popup moves to the button's x, keeps its own y
        // and z, and takes a height of 200, 230 or 345 by button.
        QuestEventBigData questByIndex = eventbigdata.QuestBigInfo[indexReward];
        var temp = rewardPopUp.transform.position;
        RewardView.rewardData.AddRange(questByIndex.rewardInfo.rewardEventDatas);
        rewardPopUp.transform.position = new Vector3(posReward[indexReward].x, temp.y, temp.z);
        switch (indexReward)
        {
            case 0:
                rewardPopUp.GetComponent<RectTransform>().sizeDelta = new Vector2(378, 200);
                break;
            case 1:
                rewardPopUp.GetComponent<RectTransform>().sizeDelta = new Vector2(378, 230);
                break;
            case 2:
                rewardPopUp.GetComponent<RectTransform>().sizeDelta = new Vector2(378, 345);
                break;
        }
        rewardPopUp.gameObject.SetActive(true);

    }

    void SetIndexQuest()
    {
        // Stops at the first unclaimed quest, or at the last index otherwise; with three quests
        // and the first two claimed, index is 2 whether or not the third is claimed.
        index = 0;
        while (eventbigdata.QuestBigInfo[index].Claimed && index < eventbigdata.QuestBigInfo.Count - 1)
        {
            index++;
        }
    }

    void ClickBack()
    {
        BlackLoading.Instance.Loading(() =>
        {
            claimPopup.gameObject.SetActive(false);
            rewardPopUp.gameObject.SetActive(false);
            gameObject.SetActive(false);
            TopMenu.Instance?.SetAsSibling(false);
        });
    }

    private void ResetEvent()
    {
        eventbigdata.ResetEvent();
     }

    private void Update()
    {
        // A click outside a popup's rectangle hides that popup, checked separately for the preview
        // and the claim popup.
        if (Input.GetMouseButtonDown(0))
        {
            if (!RectTransformUtility.RectangleContainsScreenPoint(rewardPopUp.GetComponent<RectTransform>(), Input.mousePosition, Camera.current))
            {
                rewardPopUp.gameObject.SetActive(false);
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (!RectTransformUtility.RectangleContainsScreenPoint(claimPopup.GetComponent<RectTransform>(), Input.mousePosition, Camera.current))
            {
                claimPopup.gameObject.SetActive(false);
            }
        }

        checkTime();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        UpdateTutorialEvent();
    }
    void UpdateTutorialEvent()
    {
        ZonePage.Instance.PanelUpgrade.SetActive(false);
        ZonePage.Instance.FocusTutorialQuestMission.SetActive(false);
    }

  

    private void checkTime()
    {
        // Time left is the stored first day plus 604800 seconds (seven days) minus now; a missing
        // key falls back to DateTime's default value.
        var times = (SecurePlayerPrefs.GetDateTime(GameData.Instance.FirstDayKey, new DateTime()) + TimeSpan.FromSeconds(604800) - DateTime.Now).TotalSeconds;
        var aTime = TimeSpan.FromSeconds(times);
        // Hours include whole days, so 2 days 5 h 3 min 9 s shows as 53:03:09.
        timeLeft.text = string.Format("{0}:{1:00}:{2:00}", aTime.Days*24 + aTime.Hours,aTime.Minutes, aTime.Seconds);

    }

}
