// The core framework pieces (singletons, events, sound, saving, countdowns, the back key, shuffle bag,
// JSON lists) doing their jobs through the game code that uses them.
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test begins with Boot.Start or Boot.Fresh, so it runs on a fresh engine, reset statics and
/// an empty preferences file; Boot.Restart then starts again on whatever the last quit wrote.
/// </summary>
public class CoreTests
{
    [Fact]
    public void BothSingletonNamesReachTheSceneObjectsAndTheAliveGameDataOutlivesANewScene()
    {
        Boot.Start();
        var data = GameData.Instance;
        Assert.Same(data, SingletonBind<GameData>.Instance);
        Assert.Same(GameResources.Instance, SingletonFree<GameResources>.Instance);

        // A new scene brings its own GameData: the kept one stays and the copy destroys itself.
        var copy = EngineLoop.LoadScene(typeof(GameData))[0];
        // One frame lets the copy's own startup run, after which the destroyed copy compares equal
        // to null while the kept GameData does not.
        EngineLoop.Step(1);
        Assert.True(copy == null);
        Assert.True(data != null);
        Assert.Same(data, SingletonBind<GameData>.Instance);
        // A single GameData found in the scene confirms the copy really left, not just lost the
        // singleton slot.
        Assert.Single(Object.FindObjectsOfType<GameData>());
        // GameResources is reached by either name in the new scene too, with its data.
        Assert.Same(GameResources.Instance, SingletonFree<GameResources>.Instance);
        Assert.NotEmpty(GameResources.Instance.PlayerDatas.Players);
    }

    [Fact]
    public void ASoulChangeReachesTheTopTextAndTheWeeksSoulMission()
    {
        Boot.Start();
        var soulMission = GameData.Instance.Mission.Datas.Find(m => m.ID == QuestID.AddSoul);
        int before = soulMission.Progress;

        PrefData.UpdateSoul(250);
        // The asserts follow a 1.1 s wait rather than the call itself, so the top text and the
        // mission may take the change on a later frame.
        Boot.Wait(1.1f);

        Assert.Equal("250", PageManager.Instance.TxtNumCoin.text);
        Assert.Equal(before + 250, soulMission.Progress);
    }

    [Fact]
    public void TheSettingSlidersSetVolumesThatAreKeptAndAppliedToTheMusic()
    {
        Boot.Start();
        // The music is picked as the only looping AudioSource on the SoundController; Single
        // throws if there are none or several.
        var music = SoundController.Instance.GetComponents<AudioSource>().Single(s => s.loop);
        float menu = SoundController.Instance.Menu.Volume;
        Assert.Equal(menu, music.volume);

        var settings = OpenSettings();
        Slider(settings, "musicSlider").value = 0.25f;
        Slider(settings, "soundSlider").value = 0f;
        // Music volume is the menu track's volume scaled by the slider: with a menu volume of 0.8
        // and the slider at 0.25 it would be 0.2, compared to four decimal places.
        Assert.Equal(menu * 0.25f, music.volume, 4);
        Assert.False(SoundController.Instance.OnSound);

        // Restart quits first, which writes the preferences, so the volumes checked below come
        // from the saved file and not from memory.
        Boot.Restart();
        music = SoundController.Instance.GetComponents<AudioSource>().Single(s => s.loop);
        Assert.Equal(menu * 0.25f, music.volume, 4);
        Assert.False(SoundController.Instance.OnSound);
        settings = OpenSettings();
        Assert.Equal(0.25f, Slider(settings, "musicSlider").value, 4);
        Assert.Equal(0f, Slider(settings, "soundSlider").value);
    }

    [Fact]
    public void SavedProgressOutlivesARestartUntilAllDataIsDeleted()
    {
        Boot.Start();
        GameData.Instance.UnlockPlayer(2);
        var week = GameData.Instance.MissionWeek.Select(m => m.ID).ToList();
        var wheel = PageManager.Instance.SpinPage;
        PageManager.Instance.ZonePage.ButtonSpinClick();
        Boot.Wait(1f);
        Assert.True(wheel.ButtonSpin.interactable);
        wheel.FreeSpinClick();

        Boot.Restart();
        // The owned heroes (a string), the week's first day (a date) and today's free spin (a counter).
        Assert.True(GameData.Instance.IsUnlockedPlayer(2));
        Assert.Equal(week.OrderBy(w => w), GameData.Instance.MissionWeek.Select(m => m.ID).OrderBy(w => w));
        // The span must be between 6.99 and 7 days, which leaves room for the moments that pass
        // between setting it and reading it back.
        Assert.InRange(GameData.Instance.timeSpanData.TotalDays, 6.99, 7);
        PageManager.Instance.ZonePage.ButtonSpinClick();
        Boot.Wait(1f);
        // The free spin was used before the restart, so the saved counter must keep the spin
        // button disabled.
        Assert.False(PageManager.Instance.SpinPage.ButtonSpin.interactable);

        PrefData.DeleteAllData();
        // The restart skips Quit, so nothing still in memory writes the progress back before the
        // next start.
        Boot.Restart(save: false);
        Assert.False(GameData.Instance.IsUnlockedPlayer(2));
    }

    [Fact]
    public void TheSpinButtonsCountdownTicksEndsAndGoesOnAfterARestart()
    {
        Boot.Start();
        var countDown = BtnSpinController.Ins.CountDown;
        // MaxTime counts seconds and the text shows hours, minutes and seconds, so 3 shows as
        // 00:00:03.
        countDown.MaxTime = 3;
        countDown.StartCountDown(true);
        Assert.Equal("00:00:03", BtnSpinController.Ins.TxtTime.text);
        Boot.Wait(1.1f);
        Assert.Equal("00:00:02", BtnSpinController.Ins.TxtTime.text);
        Boot.Wait(2.1f);
        Assert.True(countDown.Done);
        // Once the countdown is done, its text is emptied rather than left at zero.
        Assert.Equal("", BtnSpinController.Ins.TxtTime.text);

        countDown.MaxTime = 3600;
        countDown.StartCountDown(true);
        Boot.Wait(1.1f);
        // After 1.1 s of a 3600 s countdown and a restart, a text starting with 00:59:5 shows the
        // elapsed time was kept instead of the countdown starting over.
        Boot.Restart();
        Assert.False(BtnSpinController.Ins.CountDown.Done);
        Assert.StartsWith("00:59:5", BtnSpinController.Ins.TxtTime.text);
    }

    [Fact]
    public void EscapeRunsTheBackOfTheLastShownPageButNothingWhileTheWheelSpins()
    {
        Boot.Start();
        var zone = PageManager.Instance.ZonePage;
        var achievements = PageManager.Instance.AchievementPage;
        zone.ButtonAchievementClick();
        var settings = OpenSettings();

        // The settings page was shown last, so Escape closes it and leaves the zone and
        // achievement pages open.
        Escape();
        Assert.True(settings == null);
        Assert.True(zone.gameObject.activeInHierarchy);
        Assert.True(achievements.gameObject.activeInHierarchy);

        zone.ButtonSpinClick();
        Boot.Wait(1f);
        var wheel = PageManager.Instance.SpinPage;
        wheel.FreeSpinClick();
        // While the wheel spins, Escape does nothing and the wheel page stays open.
        Escape();
        Assert.True(wheel.gameObject.activeInHierarchy);

        // Eight seconds lets the spin finish; after that Escape closes the wheel and the
        // achievement page below it is still there.
        Boot.Wait(8f);
        Escape();
        Assert.False(wheel.gameObject.activeInHierarchy);
        Assert.True(achievements.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TipsComeInShuffledRoundsEachTipOnceARound()
    {
        Boot.Start();
        var tips = Resources.Load<TipAndTrickData>("Datas/TipAndTrickData");
        var all = tips.GetContents().OrderBy(t => t).ToList();
        Assert.True(all.Count > 1);
        for (int round = 0; round < 3; round++)
        {
            // Drawing as many tips as there are and sorting them must give the whole sorted list,
            // so any repeat or miss within a round makes the lists differ.
            var drawn = Enumerable.Range(0, all.Count).Select(_ => tips.GetRandomContent()).OrderBy(t => t);
            Assert.Equal(all, drawn);
        }
    }

    [Fact]
    public void DailyQuestCountsAreSavedAsAListAndReadBackAfterARestart()
    {
        Boot.Start();
        var stats = DailyQuestStatitic.Instance;
        // The first used quest's Index picks its definition, whose boss flag and enemy type choose
        // which counter array and slot gets the three kills.
        var quest = GameData.Instance.QuestData.DailyQuest[stats.DailyQuestData.UsedQuest[0].Index];
        (quest.IsBoss ? stats.NumBossKilled : stats.NumEnemiesKilled)[(int)quest.EnemyType] += 3;
        // StatiticData folds the kill counters into QuestDataCount, so the three added kills must
        // show up in its sum.
        stats.StatiticData();
        var counts = stats.QuestDataCount.QuestCountData.ToList();
        Assert.True(counts.Sum() >= 3);

        Boot.Restart();
        Assert.Equal(counts, DailyQuestStatitic.Instance.QuestDataCount.QuestCountData);

        // A list saved short of three quests is filled up at the run's end, each new quest taking one slot.
        stats = DailyQuestStatitic.Instance;
        // Removing the third used quest leaves two, which StatiticData must top up to three
        // distinct indexes.
        stats.DailyQuestData.UsedQuest.RemoveAt(2);
        stats.StatiticData();
        Assert.Equal(3, stats.DailyQuestData.UsedQuest.Count);
        Assert.Equal(3, stats.DailyQuestData.UsedQuest.Select(q => q.Index).Distinct().Count());
    }

    static SettingPage OpenSettings()
    {
        PageManager.Instance.ZonePage.ButtonSettingClick();
        Boot.Wait(1f);
        var settings = PageManager.Instance.SettingPage;
        Assert.True(settings.gameObject.activeInHierarchy);
        return settings;
    }

    static Slider Slider(SettingPage settings, string name)
    {
        // Find looks among the settings page's direct children by name, and GetComponent gives
        // null if that child has no Slider.
        return settings.transform.Find(name).GetComponent<Slider>();
    }

    static void Escape()
    {
        // The key press is handled during the following frames, which is why the helper waits a
        // second after it.
        Input.PressKey(KeyCode.Escape);
        Boot.Wait(1f);
    }

    [Fact]
    public void ProgressEarnedInARunIsThereAtTheNextStartOnceTheTypedInputEnds()
    {
        // The preset preferences mark the tutorials finished before the scene loads, so the typed
        // run is not held up by them.
        Boot.Fresh(path => File.WriteAllText(path, "{\"FinishTutorial\": 1, \"PlayStoryTutorial\": 1, \"Day\": 0}"));
        var input = System.Console.In;
        // Program.Main reads its steps from standard input, and the run ends once this reader is
        // exhausted.
        System.Console.SetIn(new StringReader("btnPlayGame\n100\nbtnDailyLogin\nBtnClamp\n"));
        try { Program.Main(); }
        finally { System.Console.SetIn(input); }
        int souls = PrefData.NumSoul;
        Assert.True(souls > 0);

        // Restart without saving skips Quit, so the souls found after it must have been written
        // during the run itself.
        Boot.Restart(save: false);
        Assert.Equal(souls, PrefData.NumSoul);
    }
}
