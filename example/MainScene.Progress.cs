// The progression pages' part of the scene: daily login, daily quests, the event page and weekly missions,
// the lucky wheel, achievements, the profile (level rewards, avatar and border, name, titles) and their reward
// popups. Only what no type can tell: names, list counts of blank art, which component a template carries, which
// pages start hidden.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public static partial class MainScene
{
    static partial void SetUpProgress(GameObject[] roots)
    {
        var pages = Find<PageManager>(roots);

        // The heroes' upgrade portraits, by hero id (an event stage's hero reward shows the next one).
        var portraits = Find<GameData>(roots).PlayerUpgradeIcons;
        for (int i = portraits.Count; i < Heroes.Length; i++)
            portraits.Add(new Sprite { name = "PlayerUpgrade" + (i + 1) });

        // The ten achievement rows' data and current values, as the statistics' inspector button loads them.
        Find<DailyQuestStatitic>(roots).LoadDataAchievement();

        // Daily quests: one row under Center/Group (the page clones two more), the memory reward popup, the
        // enemy demos (ten enemies, then the four bosses) and their names, the refresh and back buttons.
        var quests = pages.DailyQuestPage;
        var row = Child(quests.transform, "Center/Group/DailyQuest", typeof(DailyQuestItem));
        var quest = row.GetComponent<DailyQuestItem>();
        quest.CountDown = null;   // the row adds its own in Start
        // The claim button is the reward button's backing; the detail button shows the quest's enemy and the hide
        // button closes it; the waiting group's unlock button plays a video. The page's clones of the row carry
        // their click entries.
        var claim = quest.BgRewardButton.gameObject.AddComponent<Button>();
        claim.onClick.AddPersistentListener(quest.ButtonClaimClick);
        WiredButton(row.transform, "BtnDetail", quest.ViewDetail);
        WiredButton(row.transform, "BtnHideDetail", quest.HideDetail);
        WiredButton(quest.WatingGroup.transform, "BtnUnlock", quest.ButtonUnlockClick);
        var questReward = Child(quests.transform, "PopupRewardailymision", typeof(PopupRewardailymision));
        RewardTemplate(questReward.GetComponent<PopupRewardailymision>().prefab);
        for (int i = 0; i < 14; i++)
        {
            quests.Demos.Add(Child(quests.GroupDemo.transform, "Demo" + i));
            quests.Names.Add(i < 10 ? ((EnemyType)i).ToString() : "Boss" + (i - 9));
        }
        WiredButton(quests.transform, "BtnRefresh", quests.ButtonRefresh);
        WiredButton(quests.transform, "BtnQuestBack", quests.ButtonBackClick);
        quests.gameObject.SetActive(false);

        // Daily login: the 28 slots are made from a slot template; the page keeps its own countdown; the reward
        // popup sits on the page.
        var login = pages.DailyLoginPage;
        login.ItemDaily = Prefab<ItemDailyLogin>();
        login.CountDown = Child(login.transform, "CountDown", typeof(LocalCountDown)).GetComponent<LocalCountDown>();
        RewardTemplate(Child(login.transform, "RewardPopup", typeof(RewardPopup)).GetComponent<RewardPopup>().prefab);

        // The event page: three stage buttons with their two sprite lists, and the weekly missions' list.
        var events = Find<ZonePage>(roots).EventPage;
        var stages = new List<Button>();
        var claimed = new List<Sprite>();
        var unclaimed = new List<Sprite>();
        for (int i = 0; i < 3; i++)
        {
            stages.Add(Child(events.transform, "btnReward" + i, typeof(Button), typeof(Image)).GetComponent<Button>());
            claimed.Add(new Sprite { name = "Rewarded" + i });
            unclaimed.Add(new Sprite { name = "Reward" + i });
        }
        Set(events, "btnReward", stages);
        Set(events, "imgBtnRewarded", claimed);
        Set(events, "imgbtnRewardefaul", unclaimed);
        var missions = Child(events.transform, "MissionWeek", typeof(QuestView)).GetComponent<QuestView>();
        missions.itemPrefab = Prefab<QuestItem>();
        // The stage preview and the claim popup list their rewards from a row template (icon, amount); they start
        // hidden, as the page shows them once it has listed the rewards.
        foreach (var popup in new[] { "rewardPopUp", "claimPopup" })
        {
            var view = Child(events.transform, popup, typeof(RewardView)).GetComponent<RewardView>();
            Replace(view, "itemPrefab", Prefab<RewardItem>());
            view.gameObject.SetActive(false);
        }
        events.gameObject.SetActive(false);

        // The wheels' free, 50-gem and video spin, claim and close buttons, and the buy-gem popup's cancel and gem
        // shop; the second wheel starts hidden like the first.
        foreach (var wheel in new[] { pages.SpinPage, pages.LuckySpin })
        {
            wheel.ButtonSpin.onClick.AddListener(wheel.FreeSpinClick);
            wheel.ButtonClose.onClick.AddListener(wheel.ButtonBackClick);
            WiredButton(wheel.PanelReward.transform, "BtnClaim", wheel.ClampReward);
            WiredButton(wheel.transform, "BtnGemSpin", wheel.UseGemSpin);
            WiredButton(wheel.transform, "BtnSpinVideo", wheel.SpinVideo);
            WiredButton(wheel.PopupBuyGem.transform, "BtnCancle", wheel.ButtonCancleClick);
            Child(wheel.PopupBuyGem.transform, "ButtonShopClick", typeof(Button), typeof(Image)).GetComponent<Button>()
                .onClick.AddPersistentListener<int>(wheel.ButtonShopClick, (int)ShopItemType.Gem);
        }
        pages.LuckySpin.gameObject.SetActive(false);

        // The achievement page starts hidden; its ten rows are built into the scene; its back button.
        var achievements = pages.AchievementPage;
        achievements.ItemAchi = Prefab<ItemAchievement>();
        achievements.CreateItem();
        WiredButton(achievements.transform, "BtnAchievementBack", achievements.ButtonBackClick);
        achievements.gameObject.SetActive(false);

        // The zone page's buttons to these pages (the mode list's mission button opens the quests; the achievement
        // one carries its red dot).
        var zone = pages.ZonePage;
        var mission = zone.ModeGroupObj.btnMission;
        mission.onClick.AddListener(() => zone.ButtonQuestClick(mission.gameObject));
        zone.btnDailyLogin.onClick.AddListener(zone.ButtonDailyLoginClick);
        WiredButton(zone.transform, "btnAchievement", zone.ButtonAchievementClick, typeof(ButtonNotify));
        WiredButton(zone.transform, "btnSpin", zone.ButtonSpinClick);

        // The profile: its statistics panel is a button, the avatar and name dialogs are prefabs (the avatar one's
        // tabs are buttons), its achievement and title pages start hidden, the level bar sits in its frame and the
        // title label on its backing.
        var profile = pages.PlayerProfilePrefab.GetComponent<PlayerProfile>();
        Child(profile.transform, "StatisticsPanel", typeof(Button), typeof(Image));
        Object.DestroyImmediate(profile.AvatarChangePrefab.gameObject);
        Object.DestroyImmediate(profile.ChangePlayerNamePrefab.gameObject);
        profile.AvatarChangePrefab = Prefab<ChangeAvatar>().GetComponent<ChangeAvatar>();
        profile.ChangePlayerNamePrefab = Prefab<ChangePlayerName>().GetComponent<ChangePlayerName>();
        foreach (var tab in new[] { "avatarTab", "borderTab" })
            Child(profile.AvatarChangePrefab.transform, tab, typeof(Button), typeof(Image));
        profile.transform.Find("Achievement2019Page").gameObject.SetActive(false);
        profile.transform.Find("TitlePage").gameObject.SetActive(false);
        // The profile's avatar, name, augments, tutorial and achievement buttons (the tutorial starts hidden, its own
        // button closes it), and the border rows' notice icons.
        PrefabButton(profile.transform, "BtnAvatar", profile.OnClickAvatar);
        PrefabButton(profile.transform, "BtnEditName", profile.OnClickChangeName);
        PrefabButton(profile.transform, "BtnAugments", profile.BtnAugmentsClick);
        PrefabButton(profile.transform, "BtnTutorial", profile.OnOpenTutorial);
        PrefabButton(profile.transform, "ButtonAchievementClick", profile.ButtonAchievementClick);
        var tutorial = profile.transform.Find("tutorial");
        PrefabButton(tutorial, "BtnCloseTutorial", profile.OnCloseTutorial);
        tutorial.gameObject.SetActive(false);
        for (int i = 0; i < 5; i++) profile.iconNotifyBorder.Add(PrefabChild(profile.transform, "NotifyBorder" + i));

        // The avatar page's border rows under its border panel (a row's sibling index is its border's index), sharing
        // one selection frame, scan bar and lock warning; its close button.
        var avatarPage = profile.AvatarChangePrefab.transform;
        var shared = new Dictionary<string, object>
        {
            { "frame", PrefabChild(avatarPage, "SelectedFrame") },
            { "scanProcessBar", PrefabChild(avatarPage, "ScanProcessBar", typeof(Image), typeof(Animator)).GetComponent<Image>() },
            { "warning", PrefabChild(avatarPage, "LockWarning", typeof(ChangeAvatarWarning)).GetComponent<ChangeAvatarWarning>() },
        };
        avatarPage.Find("SelectedFrame").gameObject.SetActive(false);
        avatarPage.Find("ScanProcessBar").gameObject.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            var border = PrefabChild(avatarPage.Find("borderPanel"), "Border" + i, typeof(BorderItem)).GetComponent<BorderItem>();
            border.transform.Find("OnClickBorder").name = "BtnBorder" + i;
            foreach (var part in shared)
            {
                Object.DestroyImmediate(border.transform.Find(part.Key).gameObject);
                Set(border, part.Key, part.Value);
            }
        }
        PrefabButton(avatarPage, "BtnCloseAvatar", profile.AvatarChangePrefab.Close);

        // The change-name dialog's input field shows what is typed in the text the dialog reads.
        var rename = profile.ChangePlayerNamePrefab;
        Set(rename.input, "m_TextComponent", rename.transform.Find("inputName").GetComponent<Text>());

        // The level rewards: a row for each fifth level (the container clones the first), each with its claim
        // button; the claim panel is the profile's placed one, holding the rewards shown, with its close button.
        Object.DestroyImmediate(profile.ClaimPrefab.gameObject);
        profile.ClaimPrefab = Prefab<ClaimRewardLevelProgression>().GetComponent<ClaimRewardLevelProgression>();
        var rewards = PrefabChild(profile.transform, "LevelRewards", typeof(RewardPlayerProgressContainer)).GetComponent<RewardPlayerProgressContainer>();
        Object.DestroyImmediate(rewards.claimPanelPrefab);
        rewards.claimPanelPrefab = profile.claim.gameObject;
        var display = rewards.transform.Find("rewardDisplayPrefab");
        foreach (var part in new[] { "imgRewardDisplay1", "imgRewardDisplay2", "txtRewardDisplay1", "txtRewardDisplay2" })
            rewards.transform.Find(part).SetParent(display, false);
        display.SetParent(rewards.transform.Find("containerRewardDisplayOnPanel"), false);
        display.gameObject.SetActive(false);   // the panel's last entry, shown when the last row is claimed
        rewards.transform.Find("containerRewardDisplayOnPanel").SetParent(profile.claim.transform, false);
        PrefabButton(profile.claim.transform, "BtnCloseClaim", profile.claim.Close);
        profile.claim.gameObject.SetActive(false);
        foreach (var (field, holder) in new[] { ("progressionSlider", "ProgressionBar"), ("txtTitle", "TitleBg") })
        {
            var part = (Component)typeof(PlayerProfile).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(profile);
            part.transform.SetParent(PrefabChild(profile.transform, holder).transform, false);
        }

        // The titles window (Resources/UI/UI_Titles): the two tabs, each list's kind, the reward popup.
        var titles = Resources.Load<AUIBase>("UI/UI_Titles").gameObject;
        var content = titles.GetComponentInChildren<TitlesContent>(true);
        var tabs = new List<TitleTypeToggle>();
        foreach (TitleToggleType type in Enum.GetValues(typeof(TitleToggleType)))
        {
            var tab = PrefabChild(content.transform, type.ToString(), typeof(TitleTypeToggle)).GetComponent<TitleTypeToggle>();
            Set(tab, "type", type);
            tabs.Add(tab);
        }
        Set(content, "togs", tabs);
        Set(content, "defaultType", TitleToggleType.AllToggle);
        foreach (var list in content.GetComponentsInChildren<TitleDifferentContents>(true))
            Set(list, "type", list.name == "OwnTitleTrs" ? TitleToggleType.OwnToggle : TitleToggleType.AllToggle);
        PrefabChild(titles.transform, "RewardAchievement2019Popup", typeof(RewardAchievement2019Popup));
    }

    /// <summary>A child object of a prefab, itself part of the prefab (it does not wake), its references filled.</summary>
    static GameObject PrefabChild(Transform parent, string name, params Type[] components)
    {
        var child = EngineLoop.Prefab(name, components);
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>A reward popup's entry template: an icon, then the count text as its second child.</summary>
    static void RewardTemplate(GameObject template)
    {
        Child(template.transform, "Icon", typeof(Image));
        Child(template.transform, "Number", typeof(TextMeshProUGUI));
    }
}
