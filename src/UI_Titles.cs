/*
 * The titles screen joins the detail panel and the list content. Init gives the detail panel the
 * claim handler and gives the content the focus and equip handlers. Focus changes refresh the
 * detail panel. Equipping clears the selection and effect of every other title before selecting
 * the chosen one, and claiming grants the rewards. After an equip or a claim, focus returns to the
 * same title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class UI_Titles : AUIBase
{
    [SerializeField]
    private Button m_closeBtn;
    [SerializeField]
    private TitlesContent contents;
    [SerializeField]
    private TitleAchievement achievement;

    private void Start()
    {
        m_closeBtn.onClick.AddListener(OnCloseClick);
    }


    public void Init()
    {
        achievement.Init(OnClaimTitle);
        contents.Init(OnFoucesTitleTypeChange, OnEquipmentTitleChange);
    }

    private void OnFoucesTitleTypeChange(AchievementInfo info)
    {
        achievement.UpDataUi(info);
    }

    private void OnEquipmentTitleChange(AchievementInfo info,bool isSelect)
    {
        // Each other title dispatches the equip event, so it can fire once per title. When
        // isSelect is false, the chosen title keeps the state its row set, which for take-off is
        // already unselected.
        for (int i = 0; i < ((List<AchievementInfo>)PublicUiConfig.Instance.achievedata.AchivementDatas).Count; i++)
        {
            var item = ((List<AchievementInfo>)PublicUiConfig.Instance.achievedata.AchivementDatas)[i];
            if (item.titleInfo.titleName != info.titleInfo.titleName)
            {
                item.titleInfo.UnSelect();
                item.titleInfo.RemoveEffector();
                EventDispatcher.Dispatch(EventKey.EquipTitleMember);
            }
        }
        if (isSelect)
        {
            info.titleInfo.Select();
            info.titleInfo.GetFunction(info.titleInfo.TitleFunction, info.titleInfo.value);
            EventDispatcher.Dispatch(EventKey.EquipTitleMember);
        }
        // Redraws the visible list's rows and then refocuses the same title, so the row and the
        // detail panel show its new state.
        contents.UpdataChildUi();
        FoucsTitile(info);
    }
    private void FoucsTitile(AchievementInfo info)
    {
        contents.FoucsTitile(info);
    }
    private void OnClaimTitle(AchievementInfo info)
    {
        // Claiming also unlocks the title, so it joins the owned list on the next refresh.
        info.Claim();
        info.titleInfo.Unlock();
        SetReward(info);
        FoucsTitile(info);
    }


    /// <summary>
    /// 领取成就获得奖励
    /// </summary>
    /// <param name="AchieData"></param>
    public void SetReward(AchievementInfo AchieData)
    {

        bool isFirst = true;
        foreach (var item in AchieData.rewardInfo.rewardEventDatas)
        {
            // Memory rewards are granted through the popup; a memory reward in the first entry is granted below.
            if (item.rewardType != TypeItems.Memory)
                item.GetReward(1);
            else if (!isFirst)
                RewardAchievement2019Popup.Instance.GetRandomMemory(Convert.ToInt32(item.GetStringvalue(1, item.indexHero)));
            isFirst = false;
        }

        // Player experience is added and the claim event is sent even when the reward list is
        // empty.
        SingletonBind<GameData>.Instance.AddPlayerExpLvProgress(GameData.ExpRewardType.BossChapter);
        EventDispatcher.Dispatch(EventKey.ClaimAchievementMember);
        if (AchieData.rewardInfo.rewardEventDatas.Count <= 0)
        {
            return;
        }

        // Only the first entry decides the popup. Soul or gem queues the whole reward info for
        // display, a memory first entry is granted here as a random memory, and any other type
        // shows no popup.
        TypeItems rewardtype = AchieData.rewardInfo.rewardEventDatas[0].rewardType;
        if (rewardtype == TypeItems.Sould || rewardtype == TypeItems.Gem)
        {
            Debug.Log(RewardAchievement2019Popup.Instance + "     " + AchieData);
            RewardAchievement2019Popup.Instance.rewardData.Add(AchieData.rewardInfo);
            RewardAchievement2019Popup.Instance.Show();
        }
        //记忆碎片单独处理
        else if (rewardtype == TypeItems.Memory)
        {
            RewardAchievement2019Popup.Instance.GetRandomMemory(Convert.ToInt32(AchieData.rewardInfo.rewardEventDatas[0].GetStringvalue(1, AchieData.rewardInfo.rewardEventDatas[0].indexHero)));
            RewardAchievement2019Popup.Instance.Show();
        }
    }
    private void OnCloseClick()
    {
        // The UI is closed by using the class name as its key.
        UIManager.Instance.CloseUI(nameof(UI_Titles));
    }

    internal override int GetIndex()
    {
        return 0;
    }
}
