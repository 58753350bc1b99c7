// The progression jobs through the pages' own buttons and methods: daily login, daily quests, weekly missions
// and the event page, the lucky wheel, achievements and titles, the player's level and the profile's borders.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Sydelio.Common.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from Returning, and most end with NoErrors instead of a Dispose check.
/// </summary>
public class ProgressTests
{
    [Fact]
    public void DailyLoginGrantsTheDaysRewardOnceADay()
    {
        Returning();
        var login = PageManager.Instance.DailyLoginPage;
        var days = login.DailyDatas.ListDailyDays;
        Assert.False(login.gameObject.activeInHierarchy);
        Assert.True(Host.Tap("btnDailyLogin"));
        // Returning saved today as the claim day, so the page opens with the claim button off.
        Assert.False(login.BtnClamp.interactable);

        // The next day (the saved claim day is another one) the first slot is due, once.
        login.BtnClose.onClick.Invoke();
        // Only the day of the month is stored. Tomorrow's number differs from today's in every
        // month, so the page sees a new day.
        PlayerPrefs.SetInt("Day", DateTime.Now.AddDays(1).Day);
        Assert.True(Host.Tap("btnDailyLogin"));
        int soul = PrefData.NumSoul;
        Assert.True(Host.Tap("BtnClamp"));
        // The first slot's Number is paid in souls.
        Assert.Equal(soul + days[0].Number, PrefData.NumSoul);
        Assert.True(RewardPopup.Instance.gameObject.activeInHierarchy);
        // The claim counts for the login achievement row and the login title.
        Assert.Equal(1, GameData.SaveAchievement.DailyLogin);
        // A second tap in the same opening fails because the button is no longer tappable. A
        // reopened page keeps it off.
        Assert.Equal(1, PublicUiConfig.Instance.achievedata.AchivementDatas.Find(a => a.ID == AchievementID.ItaLongWar).Progress);
        Assert.False(Host.Tap("BtnClamp"));
        login.BtnClose.onClick.Invoke();
        Assert.True(Host.Tap("btnDailyLogin"));
        Assert.False(login.BtnClamp.interactable);

        NoErrors();
    }

    [Fact]
    public void ACompletedDailyQuestIsClaimedOnceAndARefreshReplacesTheOpenOnesForGems()
    {
        Returning();
        var page = PageManager.Instance.DailyQuestPage;
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        // The page holds three quest rows once 0.1 s has passed.
        Assert.Equal(3, page.Items.Count);
        var row = page.Items[0];
        var quest = row.Data;
        Complete(0);
        Assert.Equal((int)QuestState.Completed, row.Infor.State);

        int soul = PrefData.NumSoul, gem = PrefData.NumGem;
        // Two clicks still pay once. The quest's Type decides whether souls or gems rise by
        // RewardValue, and the other count stays.
        row.ButtonClaimClick();
        row.ButtonClaimClick();
        Assert.Equal((int)QuestState.Claimed, row.Infor.State);
        Assert.Equal(soul + (quest.Type == DailyQuestRewardType.Soul ? quest.RewardValue : 0), PrefData.NumSoul);
        Assert.Equal(gem + (quest.Type == DailyQuestRewardType.Gem ? quest.RewardValue : 0), PrefData.NumGem);
        // A claimed row shows its waiting group, the countdown before a new quest takes the row.
        Assert.True(row.WatingGroup.activeSelf);

        // Ten gems pay for the refresh, which costs 5 and spends one of 50 daily refreshes,
        // leaving 49.
        PrefData.UpdateGem(10);
        gem = PrefData.NumGem;
        var open = page.Items.Skip(1).Select(r => r.Infor).ToList();
        Assert.True(Host.Tap("BtnRefresh"));
        Assert.Equal(gem - 5, PrefData.NumGem);
        Assert.Equal(49, DataBanHao.Instance.DailyQuestCount);
        // Every unclaimed row gets a quest not among the old ones. The rows match UsedQuest by
        // Index, and the claimed first row keeps its quest data.
        Assert.All(page.Items.Skip(1), r => Assert.DoesNotContain(r.Infor, open));
        Assert.Equal(DailyQuestStatitic.Instance.DailyQuestData.UsedQuest.OrderBy(q => q.Index), page.Items.Select(r => r.Infor).OrderBy(q => q.Index));
        Assert.Same(quest, row.Data);
        NoErrors();
    }

    [Fact]
    public void ClaimingWeeklyMissionsFillsTheEventWhoseStageIsClaimedOnTheEventPage()
    {
        Returning();
        var week = GameData.Instance.MissionWeek;
        // The first three weekly missions are brought to their count, so three claims are due.
        foreach (var mission in week.Take(3)) GameData.Instance.AddEventRotationProgress(mission.ID, mission.Count);
        Assert.True(Host.Tap("btnEvent"));
        Boot.Wait(1f);
        Assert.True(PageManager.Instance.ZonePage.EventPage.gameObject.activeInHierarchy);

        int gem = PrefData.NumGem, soul = PrefData.NumSoul;
        // Three claims succeed and a fourth fails. Gems rise by the gem-typed first reward entries
        // of the three missions.
        for (int i = 0; i < 3; i++) Assert.True(Host.Tap("btnClaim"));
        Assert.False(Host.Tap("btnClaim"));
        Assert.All(week.Take(3), m => Assert.True(m.Claimed));
        var rewards = week.Take(3).Select(m => m.rewardInfo.rewardEventDatas[0]).ToList();
        Assert.Equal(gem + rewards.Where(r => r.rewardType == TypeItems.Gem).Sum(r => r.value), PrefData.NumGem);

        var stage = Resources.Load<EventBigData>("Datas/EventRotion/EventBigData").QuestBigInfo[0];
        // Three claimed missions leave the event's first stage at progress 3. Claiming it pays its
        // first reward's value in gems, and btnReward0 then can't be tapped.
        Assert.Equal(3, stage.Progress);
        gem = PrefData.NumGem;
        Assert.True(Host.Tap("btnprogress"));
        Assert.True(stage.Claimed);
        Assert.Equal(gem + stage.rewardInfo.rewardEventDatas[0].value, PrefData.NumGem);
        Assert.False(Host.Tap("btnReward0"));
        NoErrors();
    }

    [Fact]
    public void TheWheelSpinsFreeOnceADayAndGrantsTheSlotItStopsOn()
    {
        Returning();
        var wheel = PageManager.Instance.SpinPage;
        Assert.True(Host.Tap("btnSpin"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("ButtonSpin"));
        // The spin button locks while the wheel turns. Eight seconds let it stop and show the
        // reward panel.
        Assert.False(wheel.ButtonSpin.interactable);
        Boot.Wait(8f);
        Assert.True(wheel.PanelReward.activeSelf);
        // The stopping slot is a private field read by reflection, so the expected reward comes
        // from the wheel's own SpinDatas at that index.
        int slot = (int)typeof(Luckyspin).GetField("IndexItemSpin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wheel);
        int gem = PrefData.NumGem, soul = PrefData.NumSoul;
        Assert.True(Host.Tap("BtnClaim"));
        Boot.Wait(1f);
        var won = wheel.LuckyData.SpinDatas[slot];
        // Only a gem or soul slot changes those counts; any other slot type expects both to stay.
        Assert.Equal(gem + (won.Type == TypeItemSpin.Gem ? won.Value : 0), PrefData.NumGem);
        Assert.Equal(soul + (won.Type == TypeItemSpin.Sould ? won.Value : 0), PrefData.NumSoul);
        NoErrors();
    }

    [Fact]
    public void AnAchievementTierIsClaimedForItsRewardAndTheNextTierFollows()
    {
        Returning();
        // A count of 5 reaches the first tier. Its claim pays 5 gems and saves Achievement1 as 1,
        // and a second claim fails.
        GameData.SaveAchievement.Gosugamer = 5;
        Assert.True(Host.Tap("btnAchievement"));
        Boot.Wait(0.1f);
        int gem = PrefData.NumGem;
        Assert.True(Host.Tap("BtnClamp"));
        Assert.Equal(gem + 5, PrefData.NumGem);
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement1"));
        Assert.False(Host.Tap("BtnClamp"));
        NoErrors();
    }

    [Fact]
    public void ATitleIsClaimedForItsRewardThenEquippedWithItsBonus()
    {
        Returning();
        var info = PublicUiConfig.Instance.achievedata.AchivementDatas[0];
        // The first title's progress is filled to its Needed, so its claim is due.
        info.AddProgress(info.Needed);
        Assert.True(Host.Tap("btnAvatarProfile"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("titlesButton"));
        Boot.Wait(0.1f);
        int gem = PrefData.NumGem;
        // The claim unlocks the title, pays its first reward's gems and shows the popup. Equipping
        // it sets CountBonusSoul to the title's value.
        Assert.True(Host.Tap("Claim"));
        Assert.True(info.Claimed);
        Assert.False(info.titleInfo.Lock);
        Assert.Equal(gem + info.rewardInfo.rewardEventDatas[0].value, PrefData.NumGem);
        Assert.True(RewardAchievement2019Popup.Instance.gameObject.activeInHierarchy);
        Assert.True(Host.Tap("Equipment_Btn"));
        Assert.True(info.titleInfo.Selected);
        Assert.Equal(info.titleInfo.value, PrefData.CountBonusSoul);
        NoErrors();
    }

    [Fact]
    public void TheCalendarEndsAfterItsTwentyEighthClaimAndStartsOverTheNextDay()
    {
        Returning();
        var login = PageManager.Instance.DailyLoginPage;
        var days = login.DailyDatas.ListDailyDays;
        // Each pass fakes a new day and claims. At the 28th claim (day 27) NumberDayReset reads 0,
        // and the 29th pays the first slot's souls again. Afterwards only the first day is marked
        // received, and NumberDayReset is 27.
        for (int day = 0; day < 29; day++)
        {
            PlayerPrefs.SetInt("Day", DateTime.Now.AddDays(1).Day);
            Assert.True(Host.Tap("btnDailyLogin"));
            int soul = PrefData.NumSoul;
            Assert.True(Host.Tap("BtnClamp"));
            login.BtnClose.onClick.Invoke();
            if (day == 27) Assert.Equal(0, DailyLoginPage.SaveDayDaily.NumberDayReset);
            if (day == 28) Assert.Equal(soul + days[0].Number, PrefData.NumSoul);
        }
        Assert.Equal(new[] { true, false }, DailyLoginPage.SaveDayDaily.ReceivedDate.Take(2));
        Assert.Equal(27, DailyLoginPage.SaveDayDaily.NumberDayReset);
        NoErrors();
    }

    [Fact]
    public void AClaimedQuestWaitsItsHourEvenOverARestartThenANewOneTakesItsRow()
    {
        Returning();
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        // The claimed quest's Index is kept to check the row after the restart.
        var claimed = PageManager.Instance.DailyQuestPage.Items[0].Infor.Index;
        Complete(0);
        PageManager.Instance.DailyQuestPage.Items[0].ButtonClaimClick();

        // Boot.Restart reloads the game from its saved prefs. The claimed quest still holds row 0,
        // Claimed and waiting.
        Boot.Restart();
        Assert.True(Host.Tap("btnPlayGame"));
        Boot.Wait(2f);
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        var row = PageManager.Instance.DailyQuestPage.Items[0];
        Assert.Equal((claimed, (int)QuestState.Claimed), (row.Infor.Index, row.Infor.State));
        Assert.True(row.WatingGroup.activeSelf);

        // The row's countdown is saved as its end time: an hour later it has passed.
        PlayerPrefs.SetString("LocalCountDown" + row.name, DateTime.Now.AddSeconds(-1).Ticks.ToString());
        // The key is LocalCountDown followed by the row's object name, holding DateTime ticks one
        // second before now.
        Boot.Restart();
        Assert.True(Host.Tap("btnPlayGame"));
        Boot.Wait(2f);
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        row = PageManager.Instance.DailyQuestPage.Items[0];
        // After this restart the row holds an Active quest and shows its active group, and three
        // quests are still in use.
        Assert.Equal((int)QuestState.Active, row.Infor.State);
        Assert.True(row.ActiveGroup.activeSelf);
        Assert.Equal(3, DailyQuestStatitic.Instance.DailyQuestData.UsedQuest.Count);
        NoErrors();
    }

    [Fact]
    public void ANewDayBringsFreshQuestsFromZeroAndFiftyRefreshesWhileUsedUpRefreshesChargeNothing()
    {
        Returning();
        Complete(0);
        PrefData.UpdateGem(10);
        // A count of 0 means the day's refreshes are used up. The refresh then charges nothing,
        // and gems stay at the 10 just added.
        DataBanHao.Instance.DailyQuestCount = 0;
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        Assert.True(Host.Tap("BtnRefresh"));
        Assert.Equal(10, PrefData.NumGem);

        // Both the quest day key and CheckWhichDayQuest are set to yesterday, so the restart
        // begins a new day. Every used quest is Active and every kill count is 0. A refresh costs
        // 5 of 10 gems again and leaves 49.
        PlayerPrefs.SetString(DailyQuestStatitic.QuestDay, DateTime.Now.AddDays(-1).ToShortDateString());
        DataBanHao.Instance.CheckWhichDayQuest = DateTime.Today.AddDays(-1).ToString();
        Boot.Restart();
        Assert.True(Host.Tap("btnPlayGame"));
        Boot.Wait(2f);
        var stats = DailyQuestStatitic.Instance;
        Assert.All(stats.DailyQuestData.UsedQuest, q => Assert.Equal((int)QuestState.Active, q.State));
        Assert.All(stats.QuestDataCount.QuestCountData, c => Assert.Equal(0, c));
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        Assert.True(Host.Tap("BtnRefresh"));
        Assert.Equal(5, PrefData.NumGem);
        Assert.Equal(49, DataBanHao.Instance.DailyQuestCount);
        NoErrors();
    }

    [Fact]
    public void ANewWeekDrawsItsMissionsFromZero()
    {
        Returning();
        var mission = GameData.Instance.MissionWeek[0];
        // One mission is reached and claimed first, so the new week has progress to clear.
        GameData.Instance.AddEventRotationProgress(mission.ID, mission.Count);
        Assert.True(Host.Tap("btnEvent"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("btnClaim"));

        // FirstDayKey eight days back makes the restart a new week. Each mission's progress and
        // claim are cleared, seven missions are drawn, and the event's first stage is back at 0.
        SecurePlayerPrefs.SetDateTime(GameData.Instance.FirstDayKey, DateTime.Now.AddDays(-8));
        Boot.Restart();
        Assert.All(GameData.Instance.Mission.Datas, m => Assert.Equal((0, false), (m.Progress, m.Claimed)));
        Assert.Equal(7, GameData.Instance.MissionWeek.Count);
        Assert.Equal(0, Resources.Load<EventBigData>("Datas/EventRotion/EventBigData").QuestBigInfo[0].Progress);
        NoErrors();
    }

    [Fact]
    public void TheEventsStagesAreClaimedInTurnAndTheLastGrantsAHeroAndStartsItOver()
    {
        Returning();
        var stages = Resources.Load<EventBigData>("Datas/EventRotion/EventBigData").QuestBigInfo;
        Assert.True(Host.Tap("btnEvent"));
        Boot.Wait(1f);
        // As many ClaimMissionMember events are dispatched as the last stage needs.
        for (int i = 0; i < stages.Last().Needed; i++) EventDispatcher.Dispatch(EventKey.ClaimMissionMember);
        // The first hero not yet unlocked is the one the last stage is expected to grant.
        var hero = GameResources.Instance.PlayerDatas.Players.First(p => !p.Unlocked).ID;
        int gem = PrefData.NumGem, soul = PrefData.NumSoul;
        // The same button claims each stage in turn, and one more tap fails. Together they pay 20
        // gems and 2000 souls and unlock that hero. Every stage is then back at 0 and unclaimed,
        // and btnReward2 can still be tapped.
        for (int i = 0; i < stages.Count; i++) Assert.True(Host.Tap("btnprogress"));
        Assert.False(Host.Tap("btnprogress"));
        Assert.Equal((gem + 20, soul + 2000), (PrefData.NumGem, PrefData.NumSoul));
        Assert.True(GameData.Instance.IsUnlockedPlayer(hero));
        Assert.All(stages, s => Assert.Equal((0, false), (s.Progress, s.Claimed)));
        Assert.True(Host.Tap("btnReward2"));
        NoErrors();
    }

    [Fact]
    public void AStagesRewardPreviewListsItsRewardsWithTheirAmounts()
    {
        Returning();
        var stage = Resources.Load<EventBigData>("Datas/EventRotion/EventBigData").QuestBigInfo[1];
        Assert.True(Host.Tap("btnEvent"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("btnReward1"));
        // Exactly one RewardView opens. Each item's text is its reward's value, in the stage's
        // order.
        var preview = EventPage.Instance.GetComponentsInChildren<RewardView>().Single();
        Assert.Equal(stage.rewardInfo.rewardEventDatas.Select(r => r.value.ToString()),
            preview.Items.Select(i => i.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        NoErrors();
    }

    [Fact]
    public void OnceTheFreeSpinIsUsedASpinCostsFiftyGemsUntilTheNextDay()
    {
        // The extra JSON member saves today as UseSpinDay, so the free spin counts as used. With
        // 49 gems the spin button can't be tapped.
        Returning(", \"UseSpinDay\": \"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"");
        var wheel = PageManager.Instance.SpinPage;
        PrefData.UpdateGem(49);
        Assert.True(Host.Tap("btnSpin"));
        Boot.Wait(1f);
        Assert.False(Host.Tap("ButtonSpin"));

        // At 49 gems UseGemSpin opens the buy-gem popup and takes nothing. At 50 it spends all of
        // them, leaving 0.
        wheel.UseGemSpin();
        Assert.True(wheel.PopupBuyGem.activeSelf);
        Assert.Equal(49, PrefData.NumGem);
        wheel.ButtonCancleClick();
        PrefData.UpdateGem(1);
        wheel.UseGemSpin();
        Assert.Equal(0, PrefData.NumGem);
        Boot.Wait(8f);
        Assert.True(Host.Tap("BtnClaim"));
        Assert.True(Host.Tap("ButtonClose"));
        Boot.Wait(1f);

        // UseSpinDay set to yesterday, in the same format, makes the free spin tappable again.
        PlayerPrefs.SetString("UseSpinDay", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        Assert.True(Host.Tap("btnSpin"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("ButtonSpin"));
        NoErrors();
    }

    [Fact]
    public void ACountPastSeveralTiersClaimsThemOneByOneAndTheRowEndsAtItsMax()
    {
        Returning();
        var row = PageManager.Instance.AchievementPage.ContentAchievement.GetChild(0).GetComponent<ItemAchievement>();
        var tiers = row.Data.AchiSetting;
        // The count is set to the last tier's request, past every tier. Each tap claims one tier,
        // so the taps equal the tier count, and gems rise by the sum of Numbers.
        GameData.SaveAchievement.Gosugamer = tiers.TotalRequest.Last();
        Assert.True(Host.Tap("btnAchievement"));
        Boot.Wait(0.1f);
        int gem = PrefData.NumGem;
        for (int i = 0; i < tiers.TotalRequest.Count; i++) Assert.True(Host.Tap("BtnClamp"));
        // After the last tier the claim button hides and the row shows its max text.
        Assert.False(row.BtnClamp.gameObject.activeSelf);
        Assert.Equal(gem + tiers.Numbers.Sum(), PrefData.NumGem);
        Assert.Equal("最大", row.TxtCurrent.text);

        // Closing and reopening the page keeps that state.
        PageManager.Instance.AchievementPage.ButtonBackClick();
        Assert.True(Host.Tap("btnAchievement"));
        Assert.False(row.BtnClamp.gameObject.activeSelf);
        Assert.Equal("最大", row.TxtCurrent.text);
        NoErrors();
    }

    [Fact]
    public void EquippingAnotherTitleTakesTheFirstOffWithItsBonusAndTakingItOffLeavesNone()
    {
        Returning();
        var titles = PublicUiConfig.Instance.achievedata.AchivementDatas;
        // The first title giving bonus souls and the first giving crit damage are both unlocked.
        var first = titles.First(t => t.titleInfo.TitleFunction == TitleFunctionType.CountBonusSoul);
        var second = titles.First(t => t.titleInfo.TitleFunction == TitleFunctionType.PercentCritDamage);
        first.titleInfo.Unlock();
        second.titleInfo.Unlock();
        Assert.True(Host.Tap("btnAvatarProfile"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("titlesButton"));
        Boot.Wait(0.1f);
        // Each title's entity is taken at the title's index in the list. Equip reads a named
        // private Button field by reflection.
        var entities = UIManager.Instance.GetComponentsInChildren<TitleEntity>().ToList();
        Button Equip(AchievementInfo info, string button) => (Button)typeof(TitleEntity).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(entities[titles.IndexOf(info)]);

        Equip(first, "Equipment_Btn").onClick.Invoke();
        Equip(second, "Equipment_Btn").onClick.Invoke();
        // Equipping the second unequips the first: its soul bonus goes back to 0, crit damage
        // takes the second's value, and the first's equip button shows again.
        Assert.Equal((false, true), (first.titleInfo.Selected, second.titleInfo.Selected));
        Assert.Equal((0, second.titleInfo.value), (PrefData.CountBonusSoul, PrefData.PercentCritDamage));
        Assert.True(Equip(first, "Equipment_Btn").gameObject.activeSelf);

        Equip(second, "TakeOff").onClick.Invoke();
        Assert.False(second.titleInfo.Selected);
        // With the second taken off, no title is selected. PercentCritDamage then reads -1 while
        // CountBonusSoul stays 0.
        Assert.Equal((0, -1), (PrefData.CountBonusSoul, PrefData.PercentCritDamage));
        NoErrors();
    }

    [Fact]
    public void EachClonedQuestRowsClaimButtonClaimsItsOwnQuest()
    {
        Returning();
        var page = PageManager.Instance.DailyQuestPage;
        Assert.True(Host.Tap("btnMission"));
        Boot.Wait(0.1f);
        Complete(1);
        // The second row's reward button claims it while the first row stays unclaimed, so each
        // row's button acts on its own quest.
        page.Items[1].BgRewardButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal((int)QuestState.Claimed, page.Items[1].Infor.State);
        Assert.NotEqual((int)QuestState.Claimed, page.Items[0].Infor.State);
    }

    [Fact]
    public void TheDailyLoginsVideoButtonGrantsTheDaysRewardTwiceOver()
    {
        Returning();
        var days = PageManager.Instance.DailyLoginPage.DailyDatas.ListDailyDays;
        PlayerPrefs.SetInt("Day", DateTime.Now.AddDays(1).Day);
        Assert.True(Host.Tap("btnDailyLogin"));
        int soul = PrefData.NumSoul;
        Assert.True(Host.Tap("BtnVideo"));
        // The video button pays twice the first slot's souls and then can't be tapped again.
        Assert.Equal(soul + 2 * days[0].Number, PrefData.NumSoul);
        Assert.False(Host.Tap("BtnVideo"));
        NoErrors();
    }

    [Fact]
    public void TheZonePagesVideoButtonPaysTheNextRewardOfItsCountAndThenWaitsItsCooldown()
    {
        Returning();
        var cooldown = PageManager.Instance.ZonePage.GetComponentInChildren<BtnVideoController>().CountDown;
        int gem = PrefData.NumGem, soul = PrefData.NumSoul;
        Assert.True(Host.Tap("BtnVideoReward"));   // a first launch's count is past the souls: 10 to 19 gems
        Assert.InRange(PrefData.NumGem - gem, 10, 19);
        Assert.Contains(UI_PanelReward.Instance.GetComponentsInChildren<Text>(), t => t.text == (PrefData.NumGem - gem).ToString());
        gem = PrefData.NumGem;
        Boot.Wait(3f);
        Assert.False(Host.Tap("BtnVideoReward"));   // during the cooldown
        cooldown._timeCount = TimeSpan.FromSeconds(1);   // an hour later
        // The cooldown set to one second runs out within the 2 s wait.
        Boot.Wait(2f);
        Assert.True(Host.Tap("BtnVideoReward"));   // the count starts over: 100 souls
        Assert.Equal((gem, soul + 100), (PrefData.NumGem, PrefData.NumSoul));
        Assert.Contains(UI_PanelReward.Instance.GetComponentsInChildren<Text>(), t => t.text == "100");
        NoErrors();
    }

    [Fact]
    public void TheWheelsMemorySlotGrantsTheMemoryShown()
    {
        Returning();
        var wheel = PageManager.Instance.SpinPage;
        Assert.True(Host.Tap("btnSpin"));
        Boot.Wait(1f);
        var before = Enumerable.Range(0, 7).Select(PrefData.GetMemory).ToArray();
        UnityEngine.Random.InitState(15);   // a run whose spin stops on the memory slot
        Assert.True(Host.Tap("ButtonSpin"));
        Boot.Wait(8f);
        var slot = wheel.LuckyData.SpinDatas[7];
        // Slot 7 is the RandomMemory slot, and the panel shows its value. The claim raises exactly
        // one of the seven memories, by that value.
        Assert.Equal((TypeItemSpin.RandomMemory, slot.Value.ToString()), (slot.Type, wheel.TxtValueReward.text));
        Assert.True(Host.Tap("BtnClaim"));
        Assert.Equal(new[] { slot.Value }, Enumerable.Range(0, 7).Select(i => PrefData.GetMemory(i) - before[i]).Where(g => g != 0));
        NoErrors();
    }

    [Fact]
    public void ThePlayersLevelStaysOverARestart()
    {
        Returning();
        GameData.Instance.AddPlayerExpLvProgress(125);   // the exp of levels 1 and 2
        Assert.True(Host.Tap("btnAvatarProfile"));
        Boot.Wait(1f);
        Assert.Equal(2, GameData.Instance.GetCurrentLevel());
        Boot.Restart();
        // The restart reads level 2 from saved data.
        Assert.Equal(2, GameData.Instance.GetCurrentLevel());
        NoErrors();
    }

    [Fact]
    public void ALevelsBorderRewardUnlocksItsRowOnTheAvatarPageAlsoAfterARestart()
    {
        Returning();
        GameData.Instance.AddPlayerExpLvProgress(9625);   // the exp of levels 1 to 10
        Assert.True(Host.Tap("btnAvatarProfile"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("BtnAvatar"));
        Boot.Wait(0.1f);
        Assert.True(Host.Tap("borderTab"));
        int soul = PrefData.NumSoul;
        Assert.True(Host.Tap("btnClaim#2"));   // level 10: border 1 and 2000 souls
        Assert.Equal(soul + 2000, PrefData.NumSoul);
        Assert.False(Host.Tap("btnClaim#2"));
        Assert.True(Host.Tap("BtnBorder1"));
        Assert.False(Host.Tap("Ok"));   // no lock warning
        // Border 1 is chosen without a lock warning and becomes the current border.
        Assert.Equal(1, GameData.Instance.GetCurrentBorder());

        Boot.Restart();
        Assert.True(Host.Tap("btnPlayGame"));
        Boot.Wait(2f);
        Assert.True(Host.Tap("btnAvatarProfile"));
        Boot.Wait(1f);
        Assert.True(Host.Tap("BtnAvatar"));
        Boot.Wait(0.1f);
        // After a restart border 2, never unlocked, shows the Ok warning, while border 1 still
        // does not.
        Assert.True(Host.Tap("BtnBorder2"));
        Assert.True(Host.Tap("Ok"));   // a border not owned stays locked
        Assert.True(Host.Tap("BtnBorder1"));
        Assert.False(Host.Tap("Ok"));
        NoErrors();
    }

    /// <summary>A player who has played the tutorials and claimed today's login reward (with more saved preferences, as
    /// JSON members) launches the game and taps play: the zone page shows.</summary>
    static void Returning(string morePrefs = "")
    {
        // The prefs file is written before the game loads: tutorials are done and Day holds
        // today's day of the month, so today's login counts as claimed. morePrefs is appended as
        // further members and must begin with a comma.
        Boot.Start(path => File.WriteAllText(path, "{\"FinishTutorial\": 1, \"PlayStoryTutorial\": 1, \"Day\": " + DateTime.Now.Day + morePrefs + "}"));
        Assert.True(Host.Tap("btnPlayGame"));
        Boot.Wait(2f);
        // Two seconds after tapping play, the zone page is open.
        Assert.True(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);
    }

    /// <summary>A run kills what the used quest in this slot asks for, and its counts are folded in.</summary>
    static void Complete(int slot)
    {
        var stats = DailyQuestStatitic.Instance;
        // The used quest's Index selects its definition in DailyQuest. Its Target is added to the
        // boss or enemy kill count for its EnemyType, and StatiticData then folds the counts into
        // quest states.
        var quest = GameData.Instance.QuestData.DailyQuest[stats.DailyQuestData.UsedQuest[slot].Index];
        (quest.IsBoss ? stats.NumBossKilled : stats.NumEnemiesKilled)[(int)quest.EnemyType] += quest.Target;
        stats.StatiticData();
    }

    static void NoErrors()
    {
        // The message lists every logged error on its own line.
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }
}
