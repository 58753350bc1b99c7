// The menu pages' scene content: the title with its exit and more-games pages, the zone page and its top bar, the
// settings, the level select, the hero choice, the fight's popup, the shop, the upgrade page and the gift packs.
// Only what no type can tell: named children, the counts of blank art, which component a template or a
// prefab carries, which object a reference points at, and the buttons' click entries of the scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class MainScene
{
    static partial void SetUpMenus(GameObject[] roots)
    {
        var pages = Find<PageManager>(roots);
        // The heroes' portraits on the hero choice and the shop, by hero id.
        var icons = Find<GameData>(roots).PlayerSelectIcons;
        for (int i = 0; i < Heroes.Length; i++) icons.Add(new Sprite { name = "PlayerSelect" + (i + 1) });
        SetUpTitle(pages.MainMenuPage);
        SetUpZonePage(pages.ZonePage);
        SetUpSettings(pages.SettingPrefab.GetComponent<SettingPage>());
        // Bloom is the main camera's effect; the account switch opens the login of the object tagged SwitchAccount.
        Find<Camera>(roots).gameObject.AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
        var account = Child(pages.transform, "Account");
        account.tag = "SwitchAccount";
        Child(account.transform, "SwitchAccount").SetActive(false);
        // The top bar's plus buttons open the soul and gem shops.
        var top = Find<TopMenu>(roots);
        foreach (var name in new[] { "_buttonSoul", "_buttonGem" })
        {
            var plus = (GameObject)SceneField(top, name);
            plus.AddComponent<Image>();
            var button = plus.AddComponent<Button>();
            if (name == "_buttonSoul") button.onClick.AddListener(top.ButtonPlusSoulClick);
            else button.onClick.AddListener(top.ButtonPlusGemClick);
        }
        SetUpLevelSelect(pages.ZonePage, pages.ZonePage.LevelGroupObj);
        SetUpStartPage(pages.StartPage);
        SetUpGamePopup(pages.GamePopup, pages.ZonePage.LevelGroupObj);
        // The title, the wheels and the fight's popup carry their back key's event in the scene (their Awake adds none).
        foreach (PageBase page in new PageBase[] { pages.MainMenuPage, pages.SpinPage, pages.LuckySpin, pages.GamePopup })
        {
            var back = page.gameObject.AddComponent<BackButtonEvent>();
            back.BackEvent = new UnityEngine.Events.UnityEvent();
            back.BackEvent.AddListener(page.OnBackButtonClick);
        }
        SetUpShop(pages.ShopPrefab.GetComponent<ShopPage>());
        SetUpUpgradePage(pages.UpgradePrefab.GetComponent<UpgradePage>());
        SetUpPacks(pages);
        // The zone page opens on its mode list; PageManager hides it when the title shows.
        var zone = pages.ZonePage;
        foreach (var group in new[] { zone.LevelGroupObj.gameObject, zone.EndlessOptionObj, zone.DefenseModeGroup.gameObject, zone.AdventureGroup.gameObject })
            group.SetActive(false);
        pages.StartPage.gameObject.SetActive(false);
        pages.SpinPage.gameObject.SetActive(false);
        pages.ChooseItemPopup.gameObject.SetActive(false);
    }

    /// <summary>The mode list (story, survival, defense) and the zone page's tutorial marks.</summary>
    static void SetUpZonePage(ZonePage zone)
    {
        var modes = zone.ModeGroupObj.transform;
        // The story button sits first under ModePlay; the play tutorial gives it its own canvas.
        zone.ModePlay.transform.SetParent(modes, false);
        var story = Child(zone.ModePlay.transform, "BtnStory", typeof(Button), typeof(Image), typeof(Canvas), typeof(GraphicRaycaster));
        story.GetComponent<Canvas>().enabled = false;
        story.GetComponent<GraphicRaycaster>().enabled = false;
        story.GetComponent<Button>().onClick.AddListener(zone.ButtonStoryClick);
        // Each requirement text sits on its mode's button, which turns grey while it is locked.
        zone.TxtSurvivalRequire.transform.SetParent(Child(modes, "BtnSurvival", typeof(Button), typeof(Image)).transform, false);
        zone.TxtDefenseRequire.transform.SetParent(Child(modes, "BtnDefense", typeof(Button), typeof(Image)).transform, false);
        modes.Find("BtnSurvival").GetComponent<Button>().onClick.AddListener(zone.ButtonSurvivalClick);
        modes.Find("BtnDefense").GetComponent<Button>().onClick.AddListener(zone.ButtonDefenseClick);
        // Survival's options (difficulty, best score) are the object the survival button opens.
        zone.EndlessOptionObj.AddComponent<EndlessModeGroup>();
        EngineLoop.FillReferences(zone.EndlessOptionObj);

        foreach (var focus in new[] { zone.FocusPlayGameTutorial, zone.FocusTutorialQuestMission, zone.FocusEventRotation })
        {
            Child(focus.transform, "Panel");
            Child(focus.transform, "Hand", typeof(Animation));
        }
        Child(zone.BtnUpgrade.transform, "Tutorial");
        Child(zone.btnDailyLogin.transform, "Tutorial");
        Child(zone.btnStartPack.transform, "Icon");
        Child(zone.btnStartPack.transform, "Notify");

        Child(zone.transform, "BtnBack", typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(zone.ButtonBackClick);
        Child(zone.transform, "BtnShop", typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(() => zone.ButtonShopClick());
        zone.btnStartPack.onClick.AddListener(zone.OnClickPackGroup);
        zone.BtnUpgrade.AddComponent<Image>();
        zone.BtnUpgrade.AddComponent<Button>().onClick.AddPersistentListener(zone.ButtonUpgradeClick);
        WiredButton(zone.transform, "BtnUpgradeTower", zone.ButtonUpgradeTower);
        WiredButton(zone.transform, "BtnSetting", zone.ButtonSettingClick);
        WiredButton(zone.transform, "BtnPack", zone.ButtonPackClick);
        WiredButton(zone.transform, "BtnNoelOffer", zone.ButtonNoelOffterClick);
        WiredButton(zone.transform, "BtnSpinNew", zone.ButtonSpinNewClick);
        WiredButton(zone.transform, "BtnBox", zone.ButtonBoxClick);
        WiredButton(zone.transform, "BtnChest", zone.ButtonChestClick);
        // The video reward button, with its cooldown and animator beside it as the wheel's button has them, and its two
        // video images; the reward shows in the reward popup (two icons: soul, gem).
        var video = Child(zone.transform, "BtnVideoReward", typeof(BtnVideoController), typeof(BtnVideoControllerDifferentSystemDeal),
            typeof(LocalCountDown), typeof(Animator), typeof(Button), typeof(Image)).GetComponent<BtnVideoController>();
        video.CountDown.MaxTime = 60 * 60;   // the designer's cooldown is not known: an hour
        Set(video, "imgVideo", new List<Image> { Child(video.transform, "ImgVideo0", typeof(Image)).GetComponent<Image>(), Child(video.transform, "ImgVideo1", typeof(Image)).GetComponent<Image>() });
        Set(Child(zone.transform, "UI_PanelReward", typeof(UI_PanelReward)).GetComponent<UI_PanelReward>(), "icons", new[] { new Sprite { name = "Soul" }, new Sprite { name = "Gem" } });
    }

    /// <summary>The title's rate and second start buttons, the exit page its back key opens once the more-games
    /// download was clicked, and the more-games page's prefab (the page destroys itself on closing).</summary>
    static void SetUpTitle(MainMenuPage title)
    {
        WiredButton(title.transform, "BtnStart2", title.OnButtonStart2Click);
        WiredButton(title.transform, "BtnRate", title.OnButtonRateClick);
        var exit = (ExitPage)SceneField(title, "exitPage");
        exit._isUseNormalBackground = false;   // the title shows no menu background
        WiredButton(exit.transform, "BtnExit", exit.ButtonExit);
        WiredButton(exit.transform, "BtnCancel", exit.ButtonCancel);
        exit.gameObject.SetActive(false);
        var moreGames = Prefab<MoreGamePage>();
        var page = moreGames.GetComponent<MoreGamePage>();
        PrefabButton(moreGames.transform, "BtnDownload", page.OnClickSwordmanDownloadButton);
        PrefabButton(moreGames.transform, "BtnCloseMoreGames", page.Hide);
        Set(title, "moreGamePrefab", moreGames);
    }

    /// <summary>The settings prefab: its buttons and the bloom toggle (the page's Start wires its sliders).</summary>
    static void SetUpSettings(SettingPage settings)
    {
        var bloom = PrefabPart(settings.transform, "ToggleBloom", typeof(Toggle), typeof(Image)).GetComponent<Toggle>();
        bloom.isOn = true;
        bloom.onValueChanged.AddPersistentListener(settings.OnOffBloom);
        var restore = (GameObject)SceneField(settings, "_buttonRestore");
        restore.AddComponent<Image>();
        restore.AddComponent<Button>().onClick.AddPersistentListener(settings.ButtonRestoreClick);
        foreach (var click in new UnityEngine.Events.UnityAction[] { settings.ButtonCreditClick, settings.ButtonGiftCodeClick, settings.ButtonPolicy,
                     settings.ButtonDiscord, settings.ButtonSaveClick, settings.ButtonLeaderboardClick, settings.ButtonAchivementClick, settings.OnButtonCloseClick })
            PrefabButton(settings.transform, click.Method.Name, click);
    }

    /// <summary>The story level select: ten gates on each zone's path, the zone arrows and the difficulty choice.</summary>
    static void SetUpLevelSelect(ZonePage zone, StoryModeGroup levels)
    {
        // The gate template carries its gate; the connector to the previous gate is its child.
        Object.DestroyImmediate(levels.GateTemplate);
        var gate = Child(levels.transform, "Gates/Gate", typeof(GateItem));
        Set(gate.GetComponent<GateItem>(), "Connect", Child(gate.transform, "Connect").transform);
        levels.GateTemplate = gate;

        // A path a zone: ten points in a zigzag, one a gate.
        levels.Paths = new List<RectTransform>();
        for (int z = 0; z < GameConfig.NumZone; z++)
        {
            var path = Child(levels.transform, "Path" + z).transform;
            for (int i = 0; i < 10; i++)
                ((RectTransform)Child(path, "Point" + i).transform).anchoredPosition = new Vector2(-675 + 150 * i, i % 2 == 0 ? -60 : 60);
            levels.Paths.Add((RectTransform)path);
            var title = Child(levels.transform, "Titles/Title" + z);
            levels.TitlesSprite.Add(title);
            levels.TilesBgSprite.Add(new Sprite { name = "TitleBg" + z });
            levels.LevelBgSprite.Add(new Sprite { name = "LevelBg" + z });
        }

        // The level's play button is the right arrow the tutorials point at.
        Object.DestroyImmediate(((Button)SceneField(levels, "btnNext")).gameObject);
        Set(levels, "btnNext", levels.ButtonNext);
        levels.ButtonNext.onClick.AddListener(levels.ButtonNextInStoryModeClick);
        ((Button)SceneField(levels, "btnBack")).onClick.AddListener(zone.ButtonBackClick);
        foreach (var arrow in new[] { levels.BtnPreviousZone, levels.BtnNextZone })
        {
            arrow.AddComponent<Image>();
            arrow.AddComponent<Button>();
        }
        levels.BtnPreviousZone.GetComponent<Button>().onClick.AddListener(levels.OnButtonPreviousClick);
        levels.BtnNextZone.GetComponent<Button>().onClick.AddListener(levels.OnButtonNextClick);
        var focusRight = (GameObject)SceneField(levels, "focusRight");
        Child(focusRight.transform, "Panel");
        Child(focusRight.transform, "Hand", typeof(Animation));
        var require = Child(levels.transform, "UnlockRequire");
        levels.unlockRequire.transform.SetParent(require.transform, false);
        require.SetActive(false);

        Child(levels.transform, "SelectMode", typeof(SelectMode));
        Child(levels.transform, "ModeColor", typeof(ChangeColorFoMode));
    }

    /// <summary>The hero choice: a card a hero in the carousel, with its story button, the item row and the start
    /// button.</summary>
    static void SetUpStartPage(StartPage start)
    {
        // The carousel is the hero scroll itself; its first child is the card template.
        Object.DestroyImmediate(start.ScrollLoop.gameObject);
        var scroll = Child(start.transform, "WeaponsScroll", typeof(ScrollLoop));
        start.ScrollLoop = scroll.GetComponent<ScrollLoop>();
        Replace(start.ScrollLoop, "CurChoose", null);   // the carousel points it at the focused card
        start.WeaponsScroll = scroll.transform;
        var card = Child(scroll.transform, "StartItem", typeof(Button));
        var item = card.AddComponent<StartItem>();
        Set(item, "page", start);
        item.info = start.info;
        EngineLoop.FillReferences(card);
        item.Icon.gameObject.AddComponent<_2dxFX_ColorChange>();
        Child(card.transform, "Name", typeof(Text));
        Child(card.transform, "Buy");
        Child(card.transform, "SaleOffBg/SaleOffPrice", typeof(Text));
        Child(card.transform, "ComSoon");
        WiredButton(card.transform, "OnStoryClick", item.OnStoryClick);

        // The item row: its first child is the template the page clones once an item.
        Object.DestroyImmediate(start.ItemPrefab);
        var container = Child(start.transform, "ItemContainer");
        start.ItemContainer = container.transform;
        start.ItemPrefab = Child(container.transform, "ItemGameItem", typeof(ItemGameItem), typeof(Button), typeof(Image));
        start.ItemPrefab.GetComponent<Button>().onClick.AddPersistentListener(start.ItemPrefab.GetComponent<ItemGameItem>().OnClick);

        Child(start.BtnStart.transform, "Text", typeof(Text));
        start.BtnStart.onClick.AddListener(start.OnButtonStartClick);
        Set(start, "startGameIcons", new[] { new Sprite { name = "StartGame" } });
        var focus = (GameObject)SceneField(start, "focusTutorial");
        Child(focus.transform, "Panel");
        Child(focus.transform, "Hand", typeof(Animation));
        Child(start.transform, "BtnBack", typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(start.OnButtonBackClick);
        Child(start.transform, "BtnNextHero", typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(start.NextCharacterClick);
        Child(start.transform, "BtnPreviousHero", typeof(Button), typeof(Image)).GetComponent<Button>().onClick.AddListener(start.BackCharaterClick);
        ((Button)SceneField(start, "viewComboButton")).onClick.AddListener(start.OnViewButtonClicked);
        SetUpComboView((ViewComboControl)SceneField(start, "viewComboControl"));
    }

    /// <summary>The fight's popups: the next button's icon and label, on the win panel only, the results' double souls,
    /// the revive panel's revives and exit, the pause panel's combo hints switch, resume and combo list, the lose
    /// panel's upgrades, and the story map they advance.</summary>
    static void SetUpGamePopup(GamePopup popup, StoryModeGroup levels)
    {
        Object.DestroyImmediate(popup.gameMap.gameObject);
        popup.gameMap = levels;
        var next = (Button)SceneField(popup, "btnNext");
        Child(next.transform, "Icon", typeof(Image));
        Child(next.transform, "Text", typeof(Text));
        SetUpComboView((ViewComboControl)SceneField(popup, "viewComboControl"));
        var nextOnWin = ((GameObject)SceneField(popup, "btnNextOnWin")).transform;
        nextOnWin.SetParent(popup.PopupGameComplete.transform, false);
        next.transform.SetParent(nextOnWin, false);
        popup.btnContinue.transform.SetParent(nextOnWin, false);
        WiredButton(popup.GameFinish.transform, "BtnX2Coin", popup.OnButtonX2CoinClick);
        // The results' own controller: Next as the zones allow it, the exp bar, the soul bonus title, and the memory
        // items cloned from the template that heads their container.
        var finish = popup.GameFinish.AddComponent<FinishController>();
        finish.btnNext = next;
        var memories = Child(popup.GameFinish.transform, "MemoryContainer").transform;
        Set(finish, "container", memories);
        Set(finish, "memmoryItemPrefab", Child(memories, "MemoryShowItem", typeof(MemoryShowItem)));
        EngineLoop.FillReferences(popup.GameFinish);
        var revive = popup.PopupRevive.transform;
        WiredButton(revive, "BtnContinueWithSoul", popup.ButtonContinueWithSoul);
        WiredButton(revive, "BtnContinueWithRewardVideo", popup.ButtonContinueWithRewardVideo);
        WiredButton(revive, "BtnWatchVideo", popup.ButtonWatchVideoClick);
        WiredButton(revive, "BtnExitOnRevive", popup.ButtonExitOnReviveClick);
        var combo = (Slider)SceneField(popup, "trainingSlider");
        combo.transform.SetParent(popup.PopupPause.transform, false);
        combo.onValueChanged.AddPersistentListener(popup.OnSliderRecommendComboValueChanged);
        WiredButton(popup.PopupPause.transform, "BtnRecommendCombo", popup.OnButtonRecommendComboChanged);
        WiredButton(popup.PopupPause.transform, "ButtonContinue", popup.ButtonContinueClick);
        WiredButton(popup.PopupPause.transform, "OnViewButtonClicked", popup.OnViewButtonClicked);
        // The lose panel's way to the upgrades.
        var upgradeOnLose = (GameObject)SceneField(popup, "btnUpgradeOnLose");
        upgradeOnLose.transform.SetParent(popup.PopupGameover.transform, false);
        upgradeOnLose.AddComponent<Image>();
        upgradeOnLose.AddComponent<Button>().onClick.AddPersistentListener(popup.ButtonUpgradeClick);
    }

    /// <summary>A combo list: six combos (the base one, then dash, XXHX, XXD, hold-release, ultimate), a buy button each but
    /// the base, the buy panel's and the list's close buttons; hidden, in the scene or in a prefab.</summary>
    static void SetUpComboView(ViewComboControl view, bool inPrefab = false)
    {
        Func<Transform, string, Type[], GameObject> part = inPrefab ? (Func<Transform, string, Type[], GameObject>)PrefabPart : Child;
        var types = new[] { AttackType.GroundAttack3, AttackType.DashAttack, AttackType.XXHXAttack, AttackType.XXDAttack, AttackType.HoldRelease, AttackType.Ultimate };
        var items = new List<ViewComboItem>();
        var names = new List<Text>();
        var buys = (GameObject)SceneField(view, "BtnBuys");
        for (int i = 0; i < types.Length; i++)
        {
            var combo = part(view.transform, "Combos/Combo" + i, new[] { typeof(ViewComboItem) }).GetComponent<ViewComboItem>();
            combo.comboType = types[i];
            part(combo._objCombo.transform, "Icon", new[] { typeof(Image) });
            var toggle = (Toggle)SceneField(combo, "toggle");
            toggle.graphic = part(toggle.transform, "Checkmark", new[] { typeof(Image) }).GetComponent<Image>();
            items.Add(combo);
            names.Add(combo._txtName);
            if (i > 0)
            {
                var buy = part(buys.transform, "BtnBuy" + i, new[] { typeof(Button), typeof(Image) });
                buy.GetComponent<Button>().onClick.AddPersistentListener<Transform>(view.OnButtonBuy, buy.transform);
            }
        }
        part(buys.transform, "TxtBuy", new[] { typeof(Text) });
        // The buy panel (gems or memories) opens from a buy button; its close, and the list's close.
        var buyPanel = (GameObject)SceneField(view, "buySkillPanel");
        buyPanel.SetActive(false);
        foreach (var field in new[] { "buyByGem", "buyByMemmory", "iconBuy", "iconBuyMemory", "txtCountGem", "txtCountMemory" })
            ((Component)SceneField(view, field)).transform.SetParent(buyPanel.transform, false);
        part(buyPanel.transform, "BtnCloseBuySkill", new[] { typeof(Button), typeof(Image) }).GetComponent<Button>().onClick.AddPersistentListener(view.ClosePanelBuySkill);
        part(view.transform, "BtnCloseCombo", new[] { typeof(Button), typeof(Image) }).GetComponent<Button>().onClick.AddPersistentListener(view.ButtonCloseClick);
        view.gameObject.SetActive(false);   // its page opens it for a hero
        Set(view, "_items", items);
        Set(view, "comboName", names);
        var icons = new Sprite[Heroes.Length];
        for (int i = 0; i < icons.Length; i++) icons[i] = new Sprite { name = "Ulti" + i };
        Set(view, "ultiIcons", icons);
    }

    /// <summary>The upgrade prefab: a tab each for the heroes and the towers, the back button, the hero row and its marker,
    /// the memory conversion, the level bars (ten steps, five tiers of ten levels), the tower list, its upgrade buttons and
    /// level pips.</summary>
    static void SetUpUpgradePage(UpgradePage upgrade)
    {
        var heroes = upgrade.upgradePlayerPanel;
        var towers = upgrade.UpgradeTowerGroup;
        var contents = new[] { heroes.gameObject, towers.gameObject };
        for (int i = 0; i < contents.Length; i++)
        {
            var tab = PrefabPart(upgrade.transform, "Tabs/Tab" + i, typeof(ShopTabButton), typeof(Button), typeof(Image)).GetComponent<ShopTabButton>();
            tab.TabIndex = i;
            tab.GetComponent<Button>().onClick.AddPersistentListener<ShopTabButton>(upgrade.OnSelectTab, tab);
            upgrade.Tabs.Add(tab);
            upgrade.Contents.Add(contents[i]);
        }
        var back = ((RectTransform)SceneField(upgrade, "_btnBack")).gameObject;
        back.AddComponent<Image>();
        back.AddComponent<Button>().onClick.AddPersistentListener(upgrade.ButtonBackClick);
        upgrade.ContainerItems = (RectTransform)PrefabPart(heroes.transform, "ContainerItems").transform;
        var hero = PrefabPart(upgrade.ContainerItems, "Hero", typeof(UpgradeItem), typeof(Image), typeof(Button));
        hero.GetComponent<Button>().onClick.AddPersistentListener(hero.GetComponent<UpgradeItem>().OnClick);
        upgrade._selectTrans = (RectTransform)PrefabPart(upgrade.ContainerItems, "Select").transform;
        // The memory card opens the conversion to souls: the count's arrows, convert and close.
        ((Image)SceneField(heroes, "memmoryCard")).gameObject.AddComponent<Button>().onClick.AddPersistentListener(heroes.OnButtonMemmoryCard);
        PrefabButton(heroes.transform, "BtnViewCombo", heroes.OnButtonViewComboClick);
        var convert = (GameObject)SceneField(heroes, "ConvertMemmory");
        convert.SetActive(false);
        PrefabButton(convert.transform, "BtnArrowUp", heroes.OnButtonArrowUp);
        PrefabButton(convert.transform, "BtnArrowDown", heroes.OnButtonArrowDown);
        PrefabButton(convert.transform, "BtnConvert").onClick.AddPersistentListener<GameObject>(heroes.Convert, convert);
        PrefabButton(convert.transform, "BtnCloseConvert").onClick.AddPersistentListener<GameObject>(heroes.CloseConvert, convert);

        foreach (var bar in new[] { "HpSteps", "DamageSteps" })
            Set(heroes, bar == "HpSteps" ? "progressHPBar1" : "progressDamageBar1", Images(heroes.transform, bar, 10));
        foreach (var bar in new[] { "HpTiers", "DamageTiers" })
        {
            var tiers = Images(heroes.transform, bar, 5);
            PrefabPart(tiers[0].transform, "Glow", typeof(Image));
            Set(heroes, bar == "HpTiers" ? "progressHPBar2" : "progressDamageBar2", tiers);
        }
        Set(heroes, "levelColors", new[] { Color.white, Color.yellow, Color.blue, Color.grey, Color.red });
        SetUpComboView((ViewComboControl)SceneField(heroes, "_viewComboControl"), true);

        Replace(towers, "ItemPrefab", PrefabPart(towers.transform, "Items/Tower", typeof(UpgradeTowerItem), typeof(Image), typeof(Button)));
        towers.ItemPrefab.GetComponent<Button>().onClick.AddPersistentListener(towers.ItemPrefab.GetComponent<UpgradeTowerItem>().OnClick);
        towers.BtnUpgradeHp.onClick.AddPersistentListener(towers.ButtonUpgradeHpClick);
        towers.BtnUpgradeDam.onClick.AddPersistentListener(towers.ButtonUpgradeDamClick);
        towers.BtnUpgradeFirerate.onClick.AddPersistentListener(towers.ButtonUpgradeFirerateClick);
        Set(towers, "_selectTrans", (RectTransform)PrefabPart(towers.transform, "Items/Select").transform);
        foreach (var progress in new[] { towers.HpProgress, towers.DamProgress, towers.FirerateProgress })
            progress.Items.AddRange(Images(progress.transform, "Pips", 10));
    }

    /// <summary>A row of blank images in a prefab.</summary>
    static Image[] Images(Transform parent, string name, int count)
    {
        var images = new Image[count];
        for (int i = 0; i < count; i++) images[i] = PrefabPart(parent, name + "/" + i, typeof(Image)).GetComponent<Image>();
        return images;
    }

    /// <summary>The shop prefab: a tab and a content each, at the indexes the pages open (2 souls, 3 gems, 4 items), the back
    /// button, and the rows' buy buttons (a tower row wires its own).</summary>
    static void SetUpShop(ShopPage shop)
    {
        var contents = new[]
        {
            PrefabPart(shop.transform, "Contents/Heroes", typeof(WeaponsGroup)),
            PrefabPart(shop.transform, "Contents/Towers", typeof(TowerGroup)),
            PrefabPart(shop.transform, "Contents/Souls", typeof(SaleGroup)),
            PrefabPart(shop.transform, "Contents/Gems"),
            PrefabPart(shop.transform, "Contents/Items", typeof(ItemGroup)),
        };
        for (int i = 0; i < contents.Length; i++)
        {
            var tab = PrefabPart(shop.transform, "Tabs/Tab" + i, typeof(ShopTabButton), typeof(Button), typeof(Image)).GetComponent<ShopTabButton>();
            tab.TabIndex = i;
            tab.GetComponent<Button>().onClick.AddPersistentListener<ShopTabButton>(shop.OnSelectTab, tab);
            shop.Tabs.Add(tab);
            shop.Contents.Add(contents[i]);
        }
        PrefabButton(shop.transform, "BtnShopBack", shop.ButtonBackClick);

        // Heroes: a row template that the group moves into its container and clones once a hero.
        var heroes = contents[0].GetComponent<WeaponsGroup>();
        heroes.Container = (RectTransform)PrefabPart(heroes.transform, "Container").transform;
        Replace(heroes, "Template", PrefabPart(heroes.transform, "Row", typeof(ShopWeaponItem)));
        var hero = heroes.Template.transform;
        PrefabPart(hero, "Name", typeof(Text));
        PrefabPart(hero, "Icon", typeof(Image));
        PrefabButton(hero, "BtnBuy", heroes.Template.GetComponent<ShopWeaponItem>().ButtonBuyGemClick);
        PrefabPart(hero, "BtnBuy/Icon", typeof(Image));
        PrefabPart(hero, "BtnBuy/IconGem", typeof(Image));
        PrefabPart(hero, "BtnBuy/TxtPrice", typeof(Text));
        PrefabPart(hero, "BtnBuy/TxtGemPrice", typeof(Text));
        PrefabPart(hero, "BtnBuyMemory", typeof(Button), typeof(Image));
        PrefabPart(hero, "BtnBuyMemory/TxtMemoryPrice", typeof(Text));
        PrefabPart(hero, "SaleOffBg/SaleOffPrice", typeof(Text));
        PrefabPart(hero, "ComSoon");

        // Towers: the template row sits in the container.
        var towers = contents[1].GetComponent<TowerGroup>();
        towers.Container = (RectTransform)PrefabPart(towers.transform, "Container").transform;
        Replace(towers, "Template", PrefabPart(towers.Container, "Row", typeof(ShopTowerItem)));

        // Souls: a row template (name, dollar price, icon) that the group pages into its container.
        var souls = contents[2].GetComponent<SaleGroup>();
        souls.Container = (RectTransform)PrefabPart(souls.transform, "Container").transform;
        Replace(souls, "Template", PrefabPart(souls.transform, "Row", typeof(ShopSaleItem)));
        PrefabPart(souls.Template.transform, "Name", typeof(Text));
        PrefabPart(souls.Template.transform, "Price", typeof(Text));
        PrefabPart(souls.Template.transform, "Icon", typeof(Image));

        // Gems: a row each pack of the data.
        for (int i = 0; i < Resources.Load<ShopData>("Datas/ShopData").Gems.Count; i++)
        {
            var gems = PrefabPart(contents[3].transform, "Container/Row" + i, typeof(ShopGemItem), typeof(Button), typeof(Image)).GetComponent<ShopGemItem>();
            gems.Index = i;
            gems.GetComponent<Button>().onClick.AddPersistentListener(gems.ButtonBuyClick2);
        }

        // Items: the first child of the list is the row the group clones once an item.
        var items = contents[4].GetComponent<ItemGroup>();
        items.Container = (RectTransform)PrefabPart(items.transform, "Container", typeof(VerticalLayoutGroup)).transform;
        var row = PrefabPart(items.Container, "Row", typeof(ItemShopItem)).GetComponent<ItemShopItem>();
        Replace(row, "group", items);
        row.m_btn.onClick.AddPersistentListener(row.ButtonClick);
    }

    /// <summary>The gift packs: the pack page is a prefab that the zone page makes on first use, a content each group
    /// of the pack data with a row each pack (its name, and its buy button showing the price), the confirm popup's yes
    /// and no; the special pack panel and its packs show only when asked.</summary>
    static void SetUpPacks(PageManager pages)
    {
        Object.DestroyImmediate(pages.PackGroup.gameObject);
        pages.PackGroup = Prefab<PackGroup>().GetComponent<PackGroup>();
        var deal = pages.PackGroup.GetComponent<PackGroupDifferentSystemDeal>();
        var contents = (GameObject)SceneField(deal, "contents");
        Replace(deal, "horiz", contents.AddComponent<HorizontalLayoutGroup>());
        var groups = Resources.Load<PackData>("Datas/PackData").PackDatas;
        for (int g = 0; g < groups.Count; g++)
        {
            var content = PrefabPart(contents.transform, "Group" + g);
            pages.PackGroup.ContentPack.Add(content);
            for (int i = 0; i < groups[g].PackDataInfor.Count; i++)
            {
                var pack = PrefabPart(content.transform, "Pack" + i);
                PrefabPart(pack.transform, "Name", typeof(Text)).GetComponent<Text>().text = groups[g].PackDataInfor[i].PackName;
                var buy = PrefabPart(pack.transform, "Price/BtnBuyPack" + i, typeof(Button), typeof(Image), typeof(OnBtnBuyLoad)).GetComponent<OnBtnBuyLoad>();
                PrefabPart(buy.transform, "Text", typeof(Text));
                Set(buy, "indexGroupPack", g);
                Set(buy, "indexGroup", i);
                buy.GetComponent<Button>().onClick.AddPersistentListener(buy.OnBtnBuy);
            }
        }
        var confirm = pages.PackGroup.ConfirmPack;
        confirm.gameObject.SetActive(false);
        PrefabButton(confirm.transform, "BtnYes").onClick.AddPersistentListener<bool>(confirm.OnConfirm, true);
        PrefabButton(confirm.transform, "BtnNo").onClick.AddPersistentListener<bool>(confirm.OnConfirm, false);
        pages.PackGroup.choosePack.SetActive(false);

        var panel = (SpecialPackPanel)SceneField(pages.ZonePage.SpecialPackManager, "specialPackPanel");
        panel.gameObject.SetActive(false);
        // The starter pack's offer runs a day on its own countdown (not the wheel button's).
        var starter = (StarterPackItem)SceneField(panel, "starterPack");
        var countDown = Child(starter.transform, "StarterPackCountDown", typeof(LocalCountDown)).GetComponent<LocalCountDown>();
        countDown.MaxTime = 24 * 60 * 60;
        Set(starter, "_countDown", countDown);
        foreach (var pack in panel.GetComponentsInChildren<MonoBehaviour>(true))
            if (pack.transform.parent == panel.transform) pack.gameObject.SetActive(false);
    }

    /// <summary>A part of a prefab (it does not wake): the named objects of the path that are not there yet, the
    /// last one new, carrying the components, its references filled.</summary>
    static GameObject PrefabPart(Transform parent, string path, params Type[] components)
    {
        var names = path.Split('/');
        for (int i = 0; i < names.Length - 1; i++)
        {
            var next = parent.Find(names[i]);
            if (next == null)
            {
                next = EngineLoop.Prefab(names[i]).transform;
                next.SetParent(parent, false);
            }
            parent = next;
        }
        var part = EngineLoop.Prefab(names[names.Length - 1], components);
        part.transform.SetParent(parent, false);
        return part;
    }

    /// <summary>Points a reference at another object, dropping the blank object the scene loading made for it.</summary>
    static void Replace(Component owner, string field, Object value)
    {
        var old = SceneField(owner, field) as Object;
        var oldObject = old is Component c ? c.gameObject : old as GameObject;
        Set(owner, field, value);
        if (oldObject != null && oldObject != owner.gameObject && oldObject.transform.IsChildOf(owner.transform)) Object.DestroyImmediate(oldObject);
    }

    /// <summary>Reads a private serialized field, as the scene file would show it.</summary>
    static object SceneField(object target, string field)
    {
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }
}
