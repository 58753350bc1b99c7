// The menus as a player goes through them: the walk from the title to a fight, the shop, the gift
// packs through billing, and the back key on the title, the wheel and the popups.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// A new player's route through the menus: the story mode, the first zone's first level (Zone
    /// 1, Level 0), then the start button into a fight. Three D inputs afterwards must give the
    /// hero a positive horizontal velocity.
    /// </summary>
    [Fact]
    public void TypedInputWalksFromTheTitleThroughZoneLevelAndHeroChoiceToAFightTheKeysPlay()
    {
        Start(true);
        var pages = PageManager.Instance;
        Run("btnPlayGame", "50");
        Assert.True(pages.ZonePage.gameObject.activeInHierarchy);
        Assert.False(pages.MainMenuPage.gameObject.activeInHierarchy);

        Run("BtnStory", "50");
        Assert.True(pages.ZonePage.LevelGroupObj.gameObject.activeInHierarchy);
        Run("Gate", "30", "Gate", "50");
        Assert.True(pages.StartPage.gameObject.activeInHierarchy);
        Assert.Equal(1, GameController.Zone);
        Assert.Equal(0, GameController.Level);

        Run("BtnStart", "50");
        Assert.True(GameController.IsPlaying);
        Assert.True(pages.GamePage.gameObject.activeInHierarchy);
        Assert.False(pages.StartPage.gameObject.activeInHierarchy);
        var player = PlayerController.Instance;
        Run("D", "D", "D");
        Assert.True(player.Rigid.velocity.x > 0);
        // The game's logged errors are joined one per line as the failure message, so a failing
        // run lists every one of them. Each test below ends with the same check.
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void TheShopSellsAHeroForGemsAndAnItemForSoulsAndAsksForMoreWhenShort()
    {
        // OpenShop leaves the player past the tutorial with the shop page already showing.
        var shop = OpenShop();
        var heroes = shop.GetComponentInChildren<WeaponsGroup>().Items;
        // With 400 gems, hero 1 is bought and 150 remain, so it costs 250. Hero 2 is then tried
        // with those 150 and must fail, leaving the balance and the lock unchanged.
        PrefData.UpdateGem(400);
        heroes[1].ButtonBuyGemClick();
        Assert.Equal(150, PrefData.NumGem);
        Assert.True(GameData.Instance.IsUnlockedPlayer(1));
        // An owned hero's buy button is turned off, so it cannot be bought a second time.
        Assert.False(heroes[1].transform.Find("BtnBuy").GetComponent<Button>().interactable);

        heroes[2].ButtonBuyGemClick();
        Assert.Equal(150, PrefData.NumGem);
        Assert.False(GameData.Instance.IsUnlockedPlayer(2));
        Assert.True(PageManager.Instance.NotEnoughCoin.gameObject.activeInHierarchy);
        // The not-enough popup is dismissed here, before the tab switch, so it does not stay over
        // the items tab.
        PageManager.Instance.NotEnoughCoin.OnButtonNoClick();

        // Tab 4 holds the items. One engine step lets the tab build its ItemGroup before the test
        // looks for it.
        shop.OnSelectTab(shop.Tabs[4]);
        EngineLoop.Step(1);
        var armor = shop.GetComponentInChildren<ItemGroup>().Items[0];
        Assert.True(armor.m_btn.interactable);
        // The soul balance is brought to exactly the armour's price, so the first purchase ends at
        // 0 and the second click finds too little. That second click must leave the count at 1 and
        // show the popup instead.
        PrefData.UpdateSoul(armor.Data.SoulPrice);
        armor.ButtonClick();
        Assert.Equal(0, PrefData.NumSoul);
        Assert.Equal(1, GameData.GetNumberItem(armor.Data.Type));
        armor.ButtonClick();
        Assert.Equal(1, GameData.GetNumberItem(armor.Data.Type));
        Assert.True(PopupNotEnoughCoin.IsShowing);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void ATowerIsPaidAndUnlockedOnlyOnTheConfirmPopupsYes()
    {
        var shop = OpenShop();
        // Tab 1 holds the towers, and Items[1] is the tower with ID 1, which the unlock checks
        // below test.
        shop.OnSelectTab(shop.Tabs[1]);
        EngineLoop.Step(1);
        var laser = shop.GetComponentInChildren<TowerGroup>().Items[1];
        Assert.True(laser.BtnBuy.interactable);
        PrefData.UpdateSoul(laser.Data.Price);
        // Each buy click only opens the confirm popup. Answering No leaves the full price in souls
        // and the tower locked, and only Yes takes the souls and turns the button off.
        laser.ButtonBuyClick();
        PageManager.Instance.BuyConfirm.OnButtonNoClick();
        EngineLoop.Step(1);
        Assert.Equal(laser.Data.Price, PrefData.NumSoul);
        Assert.False(GameData.Instance.IsUnlockedTower(1));

        laser.ButtonBuyClick();
        PageManager.Instance.BuyConfirm.OnButtonYesClick();
        Assert.Equal(0, PrefData.NumSoul);
        Assert.True(GameData.Instance.IsUnlockedTower(1));
        Assert.False(laser.BtnBuy.interactable);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void AGiftPackGrantsNothingWhileBillingAnswersUnpaidAndItsRewardsOncePaid()
    {
        // The pack is opened straight from the zone page, without the title walk.
        Start(false);
        PageManager.Instance.ZonePage.ButtonPackClick();
        EngineLoop.Step(1);
        // Billing answers unpaid by default, so this press must leave hero 2 locked and both
        // currencies at 0.
        Run("BtnBuyLeft");
        Assert.False(GameData.Instance.IsUnlockedPlayer(2));
        Assert.Equal(0, PrefData.NumSoul);
        Assert.Equal(0, PrefData.NumGem);

        // The approval is put back in finally, so the tests after this one see unpaid billing
        // again even if the press throws. A paid press grants hero 2, 6000 souls and 150 gems.
        UnityIap.SetPaymentsApprovedForTest(true);
        try { Run("BtnBuyLeft"); }
        finally { UnityIap.SetPaymentsApprovedForTest(false); }
        Assert.True(GameData.Instance.IsUnlockedPlayer(2));
        Assert.Equal(6000, PrefData.NumSoul);
        Assert.Equal(150, PrefData.NumGem);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void EscapeClosesThePopupOnTopThenTheShopAndTheWheel()
    {
        var shop = OpenShop();
        // No gems are added first, so buying hero 1 fails and shows the not-enough popup over the
        // shop.
        shop.GetComponentInChildren<WeaponsGroup>().Items[1].ButtonBuyGemClick();
        Assert.True(PopupNotEnoughCoin.IsShowing);
        // The first Escape closes only the popup and leaves the shop open. The second closes the
        // shop and brings back the zone page's mode group.
        Run("Escape", "1");
        Assert.False(PopupNotEnoughCoin.IsShowing);
        Assert.True(shop.gameObject.activeInHierarchy);
        Run("Escape", "50");
        Assert.False(shop.gameObject.activeInHierarchy);
        Assert.True(PageManager.Instance.ZonePage.ModeGroupObj.gameObject.activeInHierarchy);

        var wheel = PageManager.Instance.LuckySpin;
        // The wheel is opened from the zone page and given a second to show before Escape is
        // tested on it.
        PageManager.Instance.ZonePage.ButtonSpinNewClick();
        Boot.Wait(1f);
        Assert.True(wheel.gameObject.activeInHierarchy);
        Run("Escape", "50");
        Assert.False(wheel.gameObject.activeInHierarchy);
        Assert.True(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void ASpecialPackOpenedFromItsZoneButtonBeforeThePackPageClosesOnTheBackKeyFirst()
    {
        Start(true);
        // The special pack's own zone button opens that pack. Escape must close the pack itself
        // and leave the zone page showing.
        Run("btnPlayGame", "50", "shadowLadyPackBtn", "30");
        var pack = PageManager.Instance.ZonePage.SpecialPackManager.GetComponentInChildren<HeroPackItem>();
        Assert.Equal("shadowLadyPack", pack.name);
        Run("Escape", "30");
        Assert.False(pack.gameObject.activeInHierarchy);
        Assert.True(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void ANewPlayersFirstIntroSkipsIntoTheTutorialFight()
    {
        // A player who has not finished the tutorial gets the first intro instead of the zone
        // page.
        Start(false);
        Run("btnPlayGame", "30");
        var intro = PageManager.Instance.Intro1;
        Assert.True(intro.gameObject.activeInHierarchy);
        intro.OnButtonSkipClick();
        Boot.Wait(1f);
        // A destroyed UnityEngine.Object compares equal to null, so this checks that skipping
        // destroyed the intro. The tutorial fight runs as Level -1.
        Assert.True(intro == null);
        Assert.True(GameController.IsPlaying);
        Assert.Equal(-1, GameController.Level);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void TheTutorialFightsResultShowsWithNoLevelRecordToKeep()
    {
        Start(false);
        Run("btnPlayGame", "30");
        PageManager.Instance.Intro1.OnButtonSkipClick();
        Boot.Wait(1f);
        // The tutorial fight is ended as won. The result popup must show and the screen text must
        // contain the given word, since Level -1 has no level record to keep.
        PageManager.Instance.GamePopup.SetComplete();
        Assert.True(PageManager.Instance.GamePopup.PopupGameComplete.activeInHierarchy);
        Assert.Contains("教程", Host.Screen());
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void AnHpUpgradeIsFreeUntilTheFirstHeroTakesItsFreeDashAndCostsItsPriceAfter()
    {
        Start(true);
        // With this flag set, the first HP upgrade costs nothing, so the 1000 souls stay.
        PrefData.FinisUpgradeHp = true;
        PrefData.UpdateSoul(1000);
        Run("btnPlayGame", "50", "BtnUpgrade", "50", "btnUpgradeHp", "5");
        Assert.Equal(1000, PrefData.NumSoul);

        // The first hero's combo is bought and the combo view closed, and then the HP upgrade is
        // pressed again. This time the balance must drop by the price of hero 0's level at its
        // current HP level, as read after the upgrade.
        Run("BtnViewCombo", "5", "BtnBuy1", "5", "BtnCloseCombo", "5", "btnUpgradeHp", "5");
        var hero = SingletonFree<GameResources>.Instance.PlayerDatas.GetPlayer(0);
        Assert.Equal(1000 - hero.GetLevel(hero.CurrentHPLevel).Price, PrefData.NumSoul);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void OnceTheTutorialFightIsWonTheZonePageLeadsTheNewPlayerToTheFirstLevel()
    {
        Start(false);
        // Level -1 is the tutorial fight, so unlocking from it stands for winning that fight.
        GameController.Level = -1;
        GameController.UnlockLevel();
        var zone = PageManager.Instance.ZonePage;
        zone.Show();
        Boot.Wait(1f);
        // After the zone page shows, the tutorial step must be 1 and the panel pointing to the
        // first level must be on.
        Assert.Equal(1, zone.numberTutorial);
        Assert.True(zone.PanelPlayGameTutorial.activeInHierarchy);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void TheHeroCarouselWrapsRoundAndSelectsOnlyOwnedHeroesForTheStart()
    {
        // A second hero owned: the next one that is not on the free trial the game drew.
        int hero = 0;
        var start = OpenHeroChoice(() =>
        {
            // Hero 1 is chosen unless the game drew hero 1 as the free trial, in which case hero 2
            // is chosen. The unlock runs before the title walk, so the carousel is built with the
            // hero already owned.
            hero = PrefData.TryingPlayerID == 1 ? 2 : 1;
            GameData.Instance.UnlockPlayer(hero);
        });
        // From index 0, Previous wraps to 6. That slot's hero is not owned, so Start stays off and
        // the chosen hero stays 0.
        Run("BtnPreviousHero", "30");
        Assert.Equal(6, start.ScrollLoop.CurIndex);
        Assert.False(start.BtnStart.interactable);
        Assert.Equal(0, PrefData.CurrentPlayerID);

        // hero + 1 presses are needed: the first wraps 6 to 0 and each further press moves one
        // slot. With hero 1 the path is 6, 0, 1. An owned slot turns Start on and becomes the
        // current player.
        for (int i = 0; i <= hero; i++) Run("BtnNextHero", "30");
        Assert.Equal(hero, start.ScrollLoop.CurIndex);
        Assert.True(start.BtnStart.interactable);
        Assert.Equal(hero, PrefData.CurrentPlayerID);
        Assert.Equal(hero, GameData.Instance.CurrentPlayer.ID);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void TheHeroChosenBeforeARestartIsStillChosenWhenTheHeroChoiceOpensAgain()
    {
        int hero = 0;
        OpenHeroChoice(() =>
        {
            hero = PrefData.TryingPlayerID == 1 ? 2 : 1;
            GameData.Instance.UnlockPlayer(hero);
        });
        // Starting from index 0, hero presses reach the owned hero, which is chosen as the
        // carousel lands on it.
        for (int i = 0; i < hero; i++) Run("BtnNextHero", "30");
        Assert.Equal(hero, PrefData.CurrentPlayerID);

        // After the restart, the same walk back to the hero choice must find the same hero still
        // chosen.
        Boot.Restart();
        Run("btnPlayGame", "50", "BtnStory", "50", "Gate", "30", "Gate", "50");
        Assert.Equal(hero, PrefData.CurrentPlayerID);
        Assert.Equal(hero, GameData.Instance.CurrentPlayer.ID);
    }

    [Fact]
    public void AHeroCardsStoryButtonShowsThatHerosStory()
    {
        OpenHeroChoice();
        // The screen must then contain the story text of hero 2.
        Run("OnStoryClick#3");
        Assert.Contains(GameResources.Instance.GetPlayer(2).Story, Host.Screen());
    }

    [Fact]
    public void TheShopOpenedFromTheHeroChoiceOnAnItemNoneOwnedOpensOnItemsAndGoesBackThere()
    {
        var start = OpenHeroChoice();
        // The HP item is one the player owns none of, so clicking it opens the shop instead of
        // using an item.
        var item = start.ItemContainer.GetComponentsInChildren<ItemGameItem>().First(i => i.Data.Type == ItemGameType.Hp);
        item.OnClick();
        Boot.Wait(1f);
        var shop = PageManager.Instance.ShopPage;
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.False(start.gameObject.activeInHierarchy);
        // Only the items tab is built, with no hero list. The shop's back button then returns to
        // the hero choice, not to the zone page.
        Assert.True(shop.GetComponentInChildren<ItemGroup>() != null);
        Assert.Null(shop.GetComponentInChildren<WeaponsGroup>());

        shop.ButtonBackClick();
        Boot.Wait(1f);
        Assert.False(shop.gameObject.activeInHierarchy);
        Assert.True(start.gameObject.activeInHierarchy);
        Assert.False(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void ALockedGateOrZoneCannotBeChosenNorStartedAndTheNextZoneShowsItsStarsToGo()
    {
        Start(true);
        Run("btnPlayGame", "50", "BtnStory", "50");
        var levels = PageManager.Instance.ZonePage.LevelGroupObj;
        // The cloned gate is the second level, which is still locked. Pressing it must leave the
        // hero choice closed and Level at 0.
        Run("Gate(Clone)", "30", "Gate(Clone)", "50");   // the second level, not open yet
        Assert.False(PageManager.Instance.StartPage.gameObject.activeInHierarchy);
        Assert.Equal(0, GameController.Level);

        // The next zone is still locked. Its star requirement of 20 shows, and pressing its gate
        // must not open the hero choice.
        Run("BtnNextZone", "30");
        Assert.Equal(1, StoryModeGroup.CurZoneIndex);
        Assert.True(levels.unlockRequire.transform.parent.gameObject.activeInHierarchy);
        Assert.Equal("20", levels.unlockRequire.text);
        Run("Gate", "30", "Gate", "50");
        Assert.False(PageManager.Instance.StartPage.gameObject.activeInHierarchy);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void TheBackKeyOnTheTitleOffersMoreGamesUntilItsDownloadIsClickedAndThenTheExitPage()
    {
        Start(false);
        // On the title, Escape first offers the more-games page. A second Escape must not open
        // another copy of it.
        Run("Escape", "1");
        var moreGames = Object.FindObjectOfType<MoreGamePage>();
        Assert.True(moreGames != null);
        Assert.True(BackButtonController.Instance.MoreGame);
        Run("Escape", "1");
        Assert.Single(Object.FindObjectsOfType<MoreGamePage>());
        // Closing the page destroys it, so the earlier reference compares equal to null, and the
        // back controller's flag clears.
        Run("BtnCloseMoreGames", "1");
        Assert.True(moreGames == null);
        Assert.False(BackButtonController.Instance.MoreGame);

        PrefData.MoreGameClicked = true;   // as its download sets it (the stand-in has no internet)
        // With the download marked as clicked, Escape skips the more-games page and opens the exit
        // page, whose exit button asks the engine to quit.
        Run("Escape", "1");
        Assert.Null(Object.FindObjectOfType<MoreGamePage>());
        Assert.True(Object.FindObjectOfType<ExitPage>() != null);
        Run("BtnExit");
        Assert.True(EngineLoop.QuitRequested);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    /// <summary>A player past the tutorial at the hero choice for the first level; before the title, what the test needs.</summary>
    static StartPage OpenHeroChoice(System.Action before = null)
    {
        // The before action runs after the game starts but before the title is left, so any state
        // it sets is in place when the hero choice builds.
        Start(true);
        before?.Invoke();
        Run("btnPlayGame", "50", "BtnStory", "50", "Gate", "30", "Gate", "50");
        var start = PageManager.Instance.StartPage;
        Assert.True(start.gameObject.activeInHierarchy);
        return start;
    }

    /// <summary>A player past the tutorial on the zone page, the shop opened from its shop button.</summary>
    static ShopPage OpenShop()
    {
        Start(true);
        Run("btnPlayGame", "50", "BtnShop", "50");
        var shop = PageManager.Instance.ShopPage;
        Assert.True(shop.gameObject.activeInHierarchy);
        return shop;
    }

    /// <summary>Starts the game; a player past the tutorial goes from the title to the zone page.</summary>
    static void Start(bool finishedTutorial)
    {
        // The tutorial flag is set after the boot and before any input. The first button press
        // reads it to choose between the intro and the zone page.
        Boot.Start();
        PrefData.FinishTutorial = finishedTutorial;
    }


    /// <summary>
    /// Sends each line to the host in order. Each must answer with an empty string, so any text the
    /// host returns fails the test at the line that produced it, and the lines after it are not
    /// run.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines) Assert.Equal("", Host.Run(line));
    }
}
