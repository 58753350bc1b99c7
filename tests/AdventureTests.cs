// Adventure mode: a chapter is a row of levels, each on a freshly generated map, each a row of waves of
// the chapter's enemies; beating the last wave of the last level completes the chapter. No physics runs: the
// player's strikes are the hits they would land.
using System.Linq;
using UnityEngine;
using Xunit;

public class AdventureTests
{
    /// <summary>A returning player's run of the first chapter, started as its menu starts it: the adventure menu's
    /// play button, then the start page's; a seed given, the maps are generated from it.</summary>
    static AdventureModeController Play(int? seed = null)
    {
        Boot.Start();
        if (seed != null) Random.InitState(seed.Value);
        PrefData.FinishPlayStoryTutorial = true;
        var menu = PageManager.Instance.ZonePage.AdventureGroup;
        menu.gameObject.SetActive(true);
        menu.ButtonPlayClick();
        Boot.Wait(1f);
        PageManager.Instance.StartPage.OnButtonStartClick();
        Boot.Wait(1f);
        return AdventureModeController.Instance;
    }

    /// <summary>Waits for the wave's enemies to come, each 0.1 to 0.5 s after the one before: as many of the
    /// chapter's enemies as the wave asks for, alive, and all of them counted in the wave.</summary>
    static void Spawned(AdventureModeController adventure)
    {
        var data = adventure.Data.GetEnemyCountOfWave(adventure.CurrentChapter, adventure.CurrentLevel, adventure.CurrentWave);
        Boot.Wait(data.y * 0.5f);
        Assert.InRange(adventure.Enemies.Count, data.x, data.y);
        Assert.All(adventure.Enemies, e => Assert.Contains(e.EType, new[] { EnemyType.Enemy1, EnemyType.Enemy3 }));
        Assert.All(adventure.Enemies, e => Assert.True(e.IsLive && e.gameObject.activeInHierarchy));
        Assert.Equal(adventure.Enemies.Count, GameController.NumberOfEnermyOfWave);
    }

    /// <summary>The player's ultimate lands on every enemy of the wave, a blow none of them survives.</summary>
    static void Clear(AdventureModeController adventure)
    {
        foreach (var enemy in adventure.Enemies.ToArray()) enemy.HitDam(100000f, false, true);
        Assert.Equal(0, GameController.NumberOfEnermyOfWave);
    }

    [Fact]
    public void TheDamageBuffChosenAtTheSlotMachineTVMakesTheHerosBlowTakeMoreHealth()
    {
        var adventure = Play();
        Spawned(adventure);
        var enemy = adventure.Enemies[0];
        float before = FlowTests.Blow(enemy);

        // The hero walks up to the TV and taps it; the machine rolls, and the damage buff's slot is tapped twice.
        var tv = adventure.GetComponentInChildren<TVRNGOB>();
        tv.SendMessage("OnTriggerEnter2D", PlayerController.Instance.GetComponent<Collider2D>());
        tv.SendMessage("OnMouseDown");
        Boot.Wait(2f);
        var slot = PageManager.Instance.ChooseItemPopup.Items.Find(s => s.TxtIconName.text == "Damage");
        slot.BtnSelect.onClick.Invoke();
        slot.BtnSelect.onClick.Invoke();

        Assert.Equal(before * 1.2f, FlowTests.Blow(enemy), 3);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void AnEnemyOfTheImmortalRollTakesNoHarmForItsFirstFiveSeconds()
    {
        var adventure = Play();
        Spawned(adventure);
        // The TV's enemy roll left the immortal debuff: the next wave's enemies come with it.
        PlayerController.EnemyAddEffector(ItemKey.Immortal, ValueUnit.Percent, 0);
        Clear(adventure);
        Boot.Wait(2.5f);
        Spawned(adventure);
        var enemy = adventure.Enemies[0];

        Assert.Equal(0f, FlowTests.Blow(enemy));
        Boot.Wait(5f);
        Assert.True(FlowTests.Blow(enemy) > 0f);
    }

    [Fact]
    public void AGeneratedMapHoldsItsTrapsAndSawWhereItsGroundDips()
    {
        // A trap goes in a low run of two to four columns, a saw in a one-column dip: the first map of seed 20 has both.
        var map = Play(20).MapGenerator;
        Assert.NotEmpty(map.GetComponentsInChildren<TrapObj>());
        Assert.NotEmpty(map.GetComponentsInChildren<SawControl>());
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void EachHoleOfAGeneratedMapStaysAHoleOfItsGround()
    {
        // The first map of seed 2 has two holes apart from each other.
        var gen = Play(2).MapGenerator.gen;
        Assert.Equal(2, gen.holesIndex.Count);
        Assert.All(gen.holesIndex, hole => Assert.Contains(gen.mapData.holesIndex, ground => ground.Item1.x <= hole.Item1.x && hole.Item2.x <= ground.Item2.x));
    }

    [Fact]
    public void AGeneratedMapWithGroundUnderAnOverhangDrawsItsTilesWithoutError()
    {
        // The first map of seed 82 has a bottom border under a solid cell of its column, which the tiles' second pass draws.
        Play(82);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void AChapterPlaysItsLevelsOnGeneratedMapsWaveByWaveAndIsCompleteAfterTheLastWave()
    {
        var adventure = Play();
        var popup = PageManager.Instance.GamePopup;
        Assert.True(GameController.IsPlaying);

        GenerateMapController map = null;
        for (int level = 0; level < 2; level++)
        {
            // Each level is a new map: its ground is the generator's colliders, the player starts on its first cell.
            Assert.Equal(level, adventure.CurrentLevel);
            Assert.NotSame(map, adventure.MapGenerator.gen);
            map = adventure.MapGenerator.gen;
            Assert.NotEmpty(adventure.MapGenerator.GetComponents<EdgeCollider2D>());
            var start = adventure.MapGenerator.transform.position + new Vector3(1, -map.mapData.startIndex.y + 1);
            Assert.Equal(start, PlayerController.Instance.transform.position);

            int waves = adventure.Data.GetWaveCount(0, level);
            for (int wave = 0; wave < waves; wave++)
            {
                Assert.Equal(wave, adventure.CurrentWave);
                Spawned(adventure);
                Assert.All(adventure.Enemies, e => Assert.InRange(e.transform.position.x, PlayerController.LimitLeftPos, PlayerController.LimitRightPos));
                Assert.False(popup.PopupGameComplete.activeInHierarchy);
                Clear(adventure);
                Boot.Wait(2.5f);
            }
        }

        Assert.False(GameController.IsPlaying);
        Assert.True(popup.PopupGameComplete.activeInHierarchy);
        Assert.True(popup.ChapterComplete.activeSelf);
        Assert.False(popup.LevelComplete.activeSelf);
        Assert.Equal(2, PrefData.GetAdventureTopStage(0));
        Assert.Equal(GameController.NumEnemiesKilled, PrefData.GetAdventureBestKill(0));
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void ATimedWaveMovesOnWhenItsTimeIsUpAndTheNextLevelStartsWithOnlyItsOwnEnemies()
    {
        var adventure = Play();
        Spawned(adventure);
        Clear(adventure);
        Boot.Wait(2.5f);

        // The first level's last wave lasts 30 s: left alone, it gives way to the next level, whose wave is its own.
        Spawned(adventure);
        Boot.Wait(25f);
        Assert.Equal(0, adventure.CurrentLevel);
        Boot.Wait(7.5f);
        Assert.Equal(1, adventure.CurrentLevel);
        Spawned(adventure);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void DeathInAChapterSpendsItsRevivesThenEndsTheRunWhichGoesNoFurtherUntilReplayedFromTheStart()
    {
        var adventure = Play();
        var popup = PageManager.Instance.GamePopup;
        var player = PlayerController.Instance;
        Spawned(adventure);

        // While the chapter's two revives last, death offers one, and taking it spends one; the wave goes on.
        for (int revives = 2; revives > 0; revives--)
        {
            player.SetPlayerDie();
            Boot.Wait(2.5f);
            Assert.True(popup.PopupRevive.activeInHierarchy);
            popup.ButtonWatchVideoClick();
            Assert.Equal(revives - 1, PrefData.NumberReviveLeftInAdventureMode);
            Assert.True(GameController.IsPlaying);
            Assert.True(player.IsLive);
            Assert.Equal(0, adventure.CurrentWave);
            Assert.True(GameController.NumberOfEnermyOfWave > 0);
        }

        // With none left, death ends the run; the timed wave's time running out behind the result moves nothing on.
        Clear(adventure);
        Boot.Wait(2.5f);
        Spawned(adventure);
        player.SetPlayerDie();
        Boot.Wait(2.5f);
        Assert.False(popup.PopupRevive.activeInHierarchy);
        Assert.True(popup.PopupGameover.activeInHierarchy);
        Boot.Wait(35f);
        Assert.Equal(0, adventure.CurrentLevel);
        Assert.Equal(1, adventure.CurrentWave);
        Assert.True(popup.PopupGameover.activeInHierarchy);
        Assert.False(popup.PopupGameComplete.activeInHierarchy);

        // Replay starts the chapter over from its first level, with its revives back.
        popup.ButtonReplayClick();
        Boot.Wait(1f);
        adventure = AdventureModeController.Instance;
        Assert.Equal(0, adventure.CurrentLevel);
        Assert.Equal(0, adventure.CurrentWave);
        Assert.Equal(2, PrefData.NumberReviveLeftInAdventureMode);
        Assert.True(GameController.IsPlaying);
        Spawned(adventure);
        Assert.Empty(Boot.Errors);
    }
}
