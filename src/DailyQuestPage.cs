/*
 * Screen that holds the daily-quest rows. Awake clones the first row twice under Center/Group and
 * collects every child's DailyQuestItem into Items. Start binds the first three UsedQuest entries
 * to those rows, and later enables only refresh them. The page also shows an enemy demo for a
 * row's detail button. A refresh costs gems and a daily counter and replaces rows that are not yet
 * done.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestPage : PageBase
{
    public List<DailyQuestItem> Items;
    private bool _inited;
    public Text TxtName;
    public List<GameObject> Demos;
    public List<string> Names;
    public GameObject GroupDemo;
    public int CurDemoIndex;
    public GameObject PopupValidate;
    public Text textDayLimit;
    public override void Awake()
    {
        base.Awake();
        // One template child plus two clones gives the three rows that the fixed loops below
        // index; a child without the component adds null to Items.
        var objClone = base.transform.Find("Center").transform.Find("Group");
        Instantiate(objClone.GetChild(0), objClone);
        Instantiate(objClone.GetChild(0), objClone);
        foreach (var VARIABLE in objClone)
        {
            var _item = (VARIABLE as Transform)?.GetComponent<DailyQuestItem>();
            Items.Add(_item);
        }
        InitDemo();
    }

    private void OnEnable()
    {
        // _inited keeps OnEnable from reading rows before Start has bound their data.
        if (_inited)
        {
            UpdateQuestState();
        }

        if (DailyQuestStatitic.Instance)
        {
            DailyQuestStatitic.Instance.CheckCompleteQuest();
        }

        TopMenu.Instance?.SetActive(false);
        // The label shows the refresh count left in DataBanHao.
        textDayLimit.text = string.Format("今日还可刷新次数：{0}", DataBanHao.Instance.DailyQuestCount);
    }

    private void Start()
    {
        InitQuest();
        _inited = true;
    }

    public void ButtonBackClick()
    {
        Hide();
        // Turning ZonePage off and then on runs its OnEnable again, so it redraws on return.
        ZonePage.Instance.gameObject.SetActive(false);
        ZonePage.Instance.gameObject.SetActive(true);
        TopMenu.Instance?.SetActive(true);
        
    }
    public override void OnBackButtonClick()
    {
        ButtonBackClick();
    }

    private void InitQuest()
    {
        List<DailyQuestData> listQuest = GameData.Instance.QuestData.DailyQuest;
        // QuestId is set to each entry's list position, the key that CurQuestInfor.Index and
        // QuestCountData use.
        for (int i = 0; i < listQuest.Count; i++)
        {
            listQuest[i].QuestId = i;
        }
        var statitic = DailyQuestStatitic.Instance;
        // Needs at least three entries in UsedQuest.
        for (int i = 0; i < 3; i++)
        {
            var infor = statitic.DailyQuestData.UsedQuest[i];
            Items[i].InitQuest(infor, listQuest[infor.Index]);
            Items[i].UpdateNumber();
        }
        UpdateQuestState();
    }
    
    public void UpdateState(int questIndex, int state)
    {
        // questIndex is a position in UsedQuest, not a quest id.
        DailyQuestStatitic.Instance.DailyQuestData.UsedQuest[questIndex].State = state;
        DailyQuestStatitic.Instance.SaveData();
        DailyQuestStatitic.Instance.CheckCompleteQuest();
    }

    private void UpdateQuestState()
    {
        for (int i = 0; i < 3; i++)
        {
            Items[i].UpdateNumber();
        }
    }

    public void InitDemo()
    {
        GroupDemo.SetActive(false);
        foreach (var VARIABLE in Demos)
        {
            VARIABLE.SetActive(false);
        }
    }

    public void ShowDemo(int index)
    {
        GroupDemo.SetActive(true);
        // The previous demo is hidden by its stored index before switching; the translation key is
        // the stored name plus "s".
        Demos[CurDemoIndex].SetActive(false);
        CurDemoIndex = index;
        Demos[index].SetActive(true);
        TxtName.text = LocalizationManager.GetTranslation(Names[CurDemoIndex] + "s");
    }

    public void HideDemo()
    {
        GroupDemo.SetActive(false);
        TopMenu.Instance?.SetAsSibling(false);
    }
    /// <summary>
    /// The daily counter is reset on a new day first. Refreshing needs 5 gems and a count above 0.
    /// Every row in state 0 is replaced through Unlock, and gems and one count are spent only if at
    /// least one row was replaced. If either condition fails, a popup is shown instead.
    /// </summary>
    public void ButtonRefresh()
    {
        InitRefreshCount();
        if (GameData.CheckGemToBuy(5, PageManager.Instance.DailyQuestPage) && DataBanHao.Instance.DailyQuestCount > 0)
        {
            bool isDone = false;
            foreach (var VARIABLE in Items)
            {
                if (VARIABLE.Infor.State == 0)
                {
                    isDone = true;
                    VARIABLE.Unlock();
                }
                
            }
            if (isDone)
            {
                PopupValidate.SetActive(false);
                PrefData.UpdateGem(-5);
                DataBanHao.Instance.DailyQuestCount--;
                textDayLimit.text = string.Format("今日还可刷新次数：{0}", DataBanHao.Instance.DailyQuestCount);
                Debug.Log("任务刷新");
            }
        }
        else
        {
            Debug.Log("达到每日任务刷新上限");
            var popup = Instantiate(Resources.Load<GameObject>("UIHUDPopup"), transform.parent.parent).GetComponent<UIHUDPopup>();
            popup.Show("今日已经达到刷新任务的最大上限");
        }
    }

    void InitRefreshCount()
    {
        // The stored day is parsed and then overwritten with today; if they differ the count
        // resets to 50, e.g. yesterday's saved day gives 50 on today's first refresh.
        var dateTime = DateTime.Parse(DataBanHao.Instance.CheckWhichDayQuest);
        DataBanHao.Instance.CheckWhichDayQuest = DateTime.Today.ToString();
        int compareCount = DateTime.Compare(dateTime, DateTime.Today);
        if (compareCount != 0)
        {
            DataBanHao.Instance.DailyQuestCount = 50;
        }
    }
}
