/*
 * A single daily-quest row in the UI. InitQuest binds a CurQuestInfor and its DailyQuestData to
 * the texts and icons. UpdateNumber reads the shared kill count from DailyQuestStatitic and picks
 * a layout from Infor.State and the countdown. Claiming a completed quest grants the reward, marks
 * it claimed and starts a LocalCountDown. When that countdown ends, or rewarded videos cut it
 * short, Unlock swaps in a new quest. Infor is the entry held in DailyQuestStatitic's UsedQuest
 * list, so state written here is the state that gets saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestItem : MonoBehaviour
{
    public GameObject BtnDetail;
    public int QuestId;
    public DailyQuestData Data;
    public CurQuestInfor Infor;
    public Image RewardValueTypeImg;
    public Image ProgressImg;
    public Image BgRewardButton;
    public Text QuestNameTxt;
    public Text ProgressValueTxt;
    public Text RewardValueTxt;
    public Text Button1Txt;
    public Text TxtTime;
    public GameObject ActiveGroup;
    public GameObject WatingGroup;
    public LocalCountDown CountDown;

    public Sprite RewardSprite;
    public Sprite ClaimSprite;

    private void Start()
    {
        // Naming by sibling index gives each cloned row a distinct name, e.g. the third child
        // becomes "DailyQuest2".
        name = "DailyQuest" + transform.GetSiblingIndex();
        // The object stays inactive while the countdown is added and configured, so the component
        // is enabled only once MaxTime and both handlers are in place.
        gameObject.SetActive(false);
        CountDown = gameObject.AddComponent<LocalCountDown>();
        // Debug builds wait 10 seconds instead of the configured unlock time.
        CountDown.MaxTime = Sydelio.Common.Build.IsDebug? 10 : GameConfig.TimeToUnlockNextMission;
        CountDown.OnTick += () => TxtTime.text = CountDown.GetTime();
        CountDown.OnComplete += Unlock;
        TxtTime.text = CountDown.GetTime();
        gameObject.SetActive(true);
        // With the countdown already finished, only a quest in state 2, which UpdateNumber shows
        // with the waiting layout, is replaced; a running countdown keeps the row waiting.
        if (CountDown.Done)
        {
            if (Infor.State == 2)
            {
                Unlock();
            }
        }
        else
        {
            SetUnlockState();
        }
    }

    private void OnEnable()
    {
        UpdateNumber();
    }

    public void InitQuest(CurQuestInfor infor, DailyQuestData data)
    {
        this.Infor = infor;
        this.Data = data;
        string questName = data.QuestName;
        QuestNameTxt.text = questName;
        RewardValueTxt.text = data.RewardValue.ToString();
        ProgressValueTxt.text = string.Format("{0}/{1}", 1, data.Target);
        RewardValueTxt.text = data.RewardValue.ToString();
        RewardValueTypeImg.sprite = data.Type == DailyQuestRewardType.Gem
            ? GameData.Instance.SpriteCache.Gem
            : GameData.Instance.SpriteCache.Memory;
    }

    public void UpdateNumber()
    {
        // The count is looked up by QuestId and clamped to Target, so text and fill never pass
        // full; e.g. 7 kills against a target of 5 shows "5/5" and fill 1.
        int num = DailyQuestStatitic.Instance.QuestDataCount.QuestCountData[this.Data.QuestId];
        if (num > Data.Target)
            num = Data.Target;
        ProgressValueTxt.text = string.Format("{0}/{1}", num, Data.Target);
        ProgressImg.fillAmount = num / (float)Data.Target;
        // State picks the layout: 1 shows the claim button, 0 the reward button and 2 the waiting
        // group.
        if (Infor.State == 1)
        {
            SetClaimState();
        }
        else if (Infor.State == 0)
        {
            SetRewardState();
        }
        else if (Infor.State == 2)
        {
            SetUnlockState();
        }

        // The countdown then overrides that choice: while it runs the row stays waiting whatever
        // the state, and once done a state 2 quest shows the reward layout. CountDown is null
        // until Start adds it, so an OnEnable before Start skips this block.
        if (CountDown != null)
        {
            if (CountDown.Done == false)
            {
                SetUnlockState();
            }
            else
            {
                if (Infor.State == 2)
                {
                        SetRewardState();
                }
            }
        }
    }

    public void ButtonClaimClick()
    {
        // Only a completed quest can be claimed; the state becomes Claimed at once, so repeated
        // clicks return here.
        if (Infor.State != (int)QuestState.Completed) return;
        {
            Infor.State = (int)QuestState.Claimed;
            CountDown.StartCountDown(true);
            SetUnlockState();
            // The slot is found by matching Index in UsedQuest; UpdateState then writes the state,
            // saves the counts and recounts completed quests.
            PageManager.Instance.DailyQuestPage.UpdateState(
                DailyQuestStatitic.Instance.DailyQuestData.UsedQuest.FindIndex(s => s.Index == this.Infor.Index),
                (int)QuestState.Claimed);
            // Soul and Gem rewards are added to PrefData before the popup shows; a Memory reward
            // goes only through the popup's GetRandomMemory.
            switch (Data.Type)
            {
                case DailyQuestRewardType.Soul:
                    PrefData.UpdateSoul(Data.RewardValue);
                    PopupRewardailymision.Instance.InitItem(Data.QuestId, Data.RewardValue);
                    PopupRewardailymision.Instance.Show();
                    break;
                case DailyQuestRewardType.Gem:
                    PrefData.UpdateGem(Data.RewardValue);
                    PopupRewardailymision.Instance.InitItem(Data.QuestId, Data.RewardValue);
                    PopupRewardailymision.Instance.Show();
                    break;
                case DailyQuestRewardType.Memory:
                    PopupRewardailymision.Instance.GetRandomMemory(Data.RewardValue);
                    PopupRewardailymision.Instance.Show();
                    break;
            }
            GameData.Instance.AddPlayerExpLvProgress(GameData.ExpRewardType.MiniBoss);
            // While CountRandomMemory is nonzero, claims are counted up to 2; the second claim
            // resets the count to 0 and waits for a click to show an extra memory popup. E.g.
            // claim one gives 1, claim two gives 2, then 0 plus the coroutine.
            if (PrefData.CountRandomMemory != 0 && PrefData.NumMissionCompleteLoop < 2)
            {
                PrefData.NumMissionCompleteLoop++;
            }
            if (PrefData.NumMissionCompleteLoop == 2 && PrefData.CountRandomMemory != 0)
            {
                PrefData.NumMissionCompleteLoop = 0;
                StartCoroutine(WaitForHidePopup());
            }
        }
    }

    private IEnumerator WaitForHidePopup()
    {
        yield return waitForClick();
    }

    /// <summary>
    /// Polls every frame for a left click; the click shows the extra popup, the loop ends on the
    /// next frame, and FinisMission is dispatched.
    /// </summary>
    private IEnumerator waitForClick()
    {
        bool done = false;
        while (!done)
        {
            if (Input.GetMouseButtonDown(0))
            {
                done = true;
                PopupRewardailymision.Instance.GetRandomMemory(PrefData.CountRandomMemory);
                PopupRewardailymision.Instance.Show();
            }
            yield return null;
        }
        EventDispatcher.Dispatch(EventKey.FinisMission);
    }
    public void ButtonUnlockClick()
    {
        Global.Instance.ShowRewardedVideo(VideoComplete);
    }

    /// <summary>
    /// A finished video takes 1800 seconds off the remaining time, or unlocks at once when 1800 or
    /// fewer remain; e.g. 2 hours left becomes 1.5 hours, while 20 minutes left unlocks.
    /// </summary>
    private void VideoComplete(bool result)
    {
        if (result)
        {
            if (CountDown._timeCount.TotalSeconds <= 1800)
            {
                CountDown.Done = true;
                CountDown.StopAllCoroutines();
                Unlock();
            }
            else
            {
                CountDown._timeCount =
                    CountDown._timeCount.Subtract(TimeSpan.FromSeconds(1800));
            }
        }
    }
    /// <summary>
    /// Marking the countdown done first keeps UpdateNumber below from falling back to the waiting
    /// layout. GetNewQuest adds the new quest to UsedQuest and zeroes its count. With no new quest
    /// the row keeps its old Data in state 0. The final CheckCompleteQuest recounts completed
    /// quests and saves the list.
    /// </summary>
    public void Unlock()
    {
        Infor.State = 0;
        CountDown.Done = true;
        CountDown.StopAllCoroutines();
        DailyQuestStatitic.Instance.DailyQuestData.UsedQuest.Remove(Infor);
        CurQuestInfor newInfor = DailyQuestStatitic.Instance.DailyQuestData.GetNewQuest();
        if (newInfor != null)
        {
            Infor = newInfor;
            Data = GameData.Instance.QuestData.DailyQuest[Infor.Index];
            Infor.State = 0;
            InitQuest(Infor, Data);
            DailyQuestStatitic.Instance.SaveListQuestData();
        }
        SetRewardState();
        UpdateNumber();
        DailyQuestStatitic.Instance.CheckCompleteQuest();
    }

    /// <summary>
    /// Reward layout: white text and the reward sprite; SetClaimState is the same layout with black
    /// text and the claim sprite.
    /// </summary>
    public void SetRewardState()
    {
        BtnDetail.SetActive(true);
        ActiveGroup.SetActive(true);
        WatingGroup.SetActive(false);
        RewardValueTypeImg.color       = Color.white;
        RewardValueTxt.color           = Color.white;
        Button1Txt.color               = Color.white;
        Button1Txt.text                = LocalizationManager.GetTranslation("REWARD");
        BgRewardButton.sprite          = RewardSprite;
    }

    public void SetClaimState()
    {
        BtnDetail.SetActive(true);
        ActiveGroup.SetActive(true);
        WatingGroup.SetActive(false);
        RewardValueTxt.color           = Color.black;
        Button1Txt.color               = Color.black;
        Button1Txt.text                = LocalizationManager.GetTranslation("Claim");
        BgRewardButton.sprite          = ClaimSprite;
    }
    /// <summary>
    /// Waiting layout: TxtTime is cleared here and refilled by the next countdown tick.
    /// </summary>
    public void SetUnlockState()
    {
        BtnDetail.SetActive(false);
        ActiveGroup.SetActive(false);
        WatingGroup.SetActive(true);
        TxtTime.text = string.Empty;
    }

    /// <summary>
    /// Boss enemy types are offset by 10 in the demo list; e.g. a boss of EnemyType 2 shows demo
    /// 12, a regular enemy of type 2 shows demo 2.
    /// </summary>
    public void ViewDetail()
    {
        int _zoneEnemyType = 0;
        if (Data.IsBoss)
        {
            _zoneEnemyType = (int)Data.EnemyType + 10;
        }
        else
        {
            _zoneEnemyType = (int)Data.EnemyType;
        }
        PageManager.Instance.DailyQuestPage.ShowDemo(_zoneEnemyType);
    }

    public void HideDetail()
    {
        PageManager.Instance.DailyQuestPage.HideDemo();
    }
}
