// The packs as a returning player meets them on the zone page: the special packs, shown once the
// tutorials are done, and the daily hero pack; each sold only through billing.
using System;
using System.IO;
using Xunit;

public class ShopTests
{
    [Fact]
    public void PastTheTutorialsTheZonePageShowsTheSpecialPacksDownToTheStarterPackWhichBillingSells()
    {
        // Extra keys are spliced into the prefs JSON right after the Day value, so the string must
        // start with a comma.
        Returning(", \"FinishUpgradeHp\": 1, \"FinisUpgradeDamage\": 1");
        Run("closeButton", "50", "closeButton", "50", "closeButton", "50");
        var starter = PageManager.Instance.ZonePage.SpecialPackManager.GetComponentInChildren<StarterPackItem>();
        Assert.True(starter.gameObject.activeInHierarchy);

        // Approval is switched off in finally even when the tap fails, so no later test inherits
        // approved payments.
        UnityIap.SetPaymentsApprovedForTest(true);
        try { Run("buyButton"); }
        finally { UnityIap.SetPaymentsApprovedForTest(false); }
        Assert.Equal(100, PrefData.NumGem);
        Assert.Equal(5000, PrefData.NumSoul);
        Assert.False(PageManager.Instance.ZonePage.SpecialPackManager.IsStarterPackAvailable);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void TheDailyHeroPackOpensFromItsZoneButtonWithItsPricesAndBillingSellsItsHero()
    {
        Returning();
        Run("BtnHeroPack", "30");
        var panel = PageManager.Instance.ZonePage.GetComponentInChildren<HeroPackPanel>();
        // The expected price follows the day's parity: on day 14 the label must read $11.99, and
        // on day 15 it must read $15.99.
        Assert.Equal(DateTime.Now.Day % 2 == 0 ? "$11.99" : "$15.99", panel.transform.Find("price").GetComponent<UnityEngine.UI.Text>().text);

        UnityIap.SetPaymentsApprovedForTest(true);
        try { Run("BtnHeroPackBuy"); }
        finally { UnityIap.SetPaymentsApprovedForTest(false); }
        // The hero checked follows the same parity as the price, index 6 on even days and 4 on odd
        // ones.
        Assert.True(GameData.Instance.IsUnlockedPlayer(DateTime.Now.Day % 2 == 0 ? 6 : 4));
        Assert.Equal(200, PrefData.NumGem);
        Assert.Equal(10000, PrefData.NumSoul);
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    [Fact]
    public void ASoulGiftPackBoughtOnYesPaysItsContents()
    {
        Returning();
        // The 2000 souls added here are all expected to be spent, leaving 0 after the purchase.
        PrefData.UpdateSoul(2000);
        Run("btnStartPack", "50", "BtnBuyPack0", "BtnYes", "5");
        Assert.Equal(0, PrefData.NumSoul);
        Assert.Equal(50, PrefData.NumGem);
        Assert.Equal(2, GameData.GetNumberItem(ItemGameType.Hp));
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    /// <summary>A returning player (past the first fight and the story tutorial, today's login claimed) on the zone page.</summary>
    static void Returning(string morePrefs = "")
    {
        // Boot.Start hands the callback the prefs path; with no extras on day 7 it writes
        // {"FinishTutorial": 1, "PlayStoryTutorial": 1, "Day": 7}.
        Boot.Start(path => File.WriteAllText(path, "{\"FinishTutorial\": 1, \"PlayStoryTutorial\": 1, \"Day\": " + DateTime.Now.Day + morePrefs + "}"));
        Run("btnPlayGame", "100");
        Assert.True(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);
    }

    static void Run(params string[] lines)
    {
        // Host.Run returns an empty string on success; anything else fails the assertion with that
        // text shown, ending the run at that line.
        foreach (var line in lines) Assert.Equal("", Host.Run(line));
    }
}
