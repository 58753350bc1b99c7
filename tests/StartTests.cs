/*
 * Boots with default prefs, checks that player data is loaded and the title page is up, then taps
 * play and, after a two-second wait, expects the first intro page in place of the title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheTitlePageShowsAndPlayLeadsANewPlayerToTheFirstIntro()
    {
        Boot.Start();
        Assert.NotEmpty(GameResources.Instance.PlayerDatas.Players);
        Assert.NotNull(GameData.Instance.CurrentPlayer);
        Assert.True(PageManager.Instance.MainMenuPage.gameObject.activeInHierarchy);
        Assert.False(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);

        Assert.True(Host.Tap("btnPlayGame"));
        Boot.Wait(2f);

        Assert.False(PageManager.Instance.MainMenuPage.gameObject.activeInHierarchy);
        Assert.True(PageManager.Instance.Intro1.gameObject.activeInHierarchy);
    }
}
