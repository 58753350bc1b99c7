// Game flow and modes: a story level from the level select to its result, endless and defense runs,
// the souls and experience enemies drop, the hit counter, and the revive at a checkpoint. No physics runs: where
// the game waits on a trigger or a collision, the test sends the message as Unity would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test boots the game afresh through Boot.Start, which resets the game's statics and saved
/// preferences. Tests do not run in parallel, so the static singletons used below belong to the
/// current test alone.
/// </summary>
public class FlowTests
{
    /// <summary>
    /// Finds private instance fields by reflection, as EndlessWaves, Defense, the hit text and the
    /// TV's gift below need.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static GamePopup Popup => PageManager.Instance.GamePopup;
    static PlayerController Player => PlayerController.Instance;

    /// <summary>A player back after the tutorials, at the title; the waves' enemy in EnemyManager's list.</summary>
    static void Title()
    {
        // Boot.Start calls this with the preference file's path before PlayerPrefs points at it.
        // Writing both flags as 1 makes the run look like a player who has finished both
        // tutorials.
        Boot.Start(path => File.WriteAllText(path, "{\"FinishTutorial\":1,\"PlayStoryTutorial\":1}"));
        // An Enemy10 is built here with exactly these components, so wave entries of
        // EnemyType.Enemy10 have something to spawn from.
        var enemy = EngineLoop.Prefab("Enemy10", typeof(Enemy10Controller), typeof(EnemyMove), typeof(Rigidbody2D), typeof(BoxCollider2D));
        enemy.tag = "E";
        enemy.GetComponent<Enemy>().EType = EnemyType.Enemy10;
        while (EnemyManager.Instance.Enemies.Count < (int)EnemyType.Enemy10) EnemyManager.Instance.Enemies.Add(null);
        EnemyManager.Instance.Enemies.Add(enemy.transform);
        // Blow, Fall and the trigger messages all pass the player's Collider2D. This makes sure
        // one exists, so none of them gets null.
        if (Player.GetComponent<Collider2D>() == null) Player.gameObject.AddComponent<BoxCollider2D>();
    }

    static void Tap(string button, float seconds = 1f)
    {
        // Host.Tap returns false when the named button cannot be tapped. The button's name becomes
        // the failure message, and the wait lets the tap's effects run.
        Assert.True(Host.Tap(button), button);
        Boot.Wait(seconds);
    }

    /// <summary>From the title: story, the level's gate in zone 1 (a second tap plays it), the start button. A
    /// gate past the first is opened as winning the level before it does; beforeStart runs on the start page.</summary>
    static void PlayStory(int level, System.Action beforeStart = null)
    {
        Title();
        // Gates are indexed from 0 in zone index 0, so PlayStory(9) opens the tenth gate of the
        // first zone.
        if (level > 0) GameData.Instance.ZonePageDt.UnlockGate(0, level);
        Tap("btnPlayGame");
        Tap("BtnStory");
        var gate = PageManager.Instance.ZonePage.LevelGroupObj.Items[level].GetComponent<Button>();
        gate.onClick.Invoke();
        // The half-second between the two invokes lets the first click select the gate before the
        // second plays it.
        Boot.Wait(0.5f);
        gate.onClick.Invoke();
        Boot.Wait(1f);
        beforeStart?.Invoke();
        // Two seconds let the level load before the test looks at its arena or player.
        Tap("BtnStart", 2f);
    }

    /// <summary>From the title: survival or defense on the mode list, its play button, the start button. Each
    /// number is a wave of that many enemies, the mode's list of waves.</summary>
    static void PlayRun(string mode, params int[] waves)
    {
        Title();
        RunFromTitle(mode, waves);
    }

    static void RunFromTitle(string mode, params int[] waves)
    {
        // Any mode other than "BtnSurvival" fills the defense list. The list is cleared and
        // refilled in place, so the controller that owns the field sees the new waves.
        var list = mode == "BtnSurvival" ? EndlessWaves : Defense.Waves;
        list.Clear();
        foreach (var count in waves)
        {
            var wave = new SceneInfor.Wave();
            // Each count becomes that many Enemy10 entries. For example, PlayRun("BtnSurvival", 1,
            // 1) gives two waves of one enemy each.
            for (int i = 0; i < count; i++) wave.Enemies.Add(new SceneInfor.EnemyInfor { Type = EnemyType.Enemy10 });
            list.Add(wave);
        }
        GameData.NumLevelOpened = 5;   // survival opens after five levels, defense at twenty stars
        GameData.NumStars = 20;
        Tap("btnPlayGame");
        Tap(mode);
        // The survival page's button is BtnPlay, the defense page's BtnNext. Both lead to the
        // start page's BtnStart.
        Tap(mode == "BtnSurvival" ? "BtnPlay" : "BtnNext");
        Tap("BtnStart", 1.5f);
    }

    static List<SceneInfor.Wave> EndlessWaves => (List<SceneInfor.Wave>)typeof(GameController).GetField("_endlessWaves", Any).GetValue(GameController.Instance);
    static DefenseModeController Defense => (DefenseModeController)typeof(GameController).GetField("_defenseMode", Any).GetValue(GameController.Instance);
    /// <summary>
    /// Only live enemies under EnemyManager count, so dead ones still in the scene are left out.
    /// </summary>
    static List<Enemy> Standing => EnemyManager.Instance.GetComponentsInChildren<Enemy>().Where(e => e.IsLive).ToList();

    /// <summary>The level's arena, where the player starts: its first wave beaten, the boss comes; its bar fills before
    /// it takes hits.</summary>
    static BossController MeetTheBoss()
    {
        var arena = MapManager.Instance.SceneInforObjs[0];
        Boot.Wait(1.5f);
        // Loops over a copy, so the loop holds even if a death changes arena.Enemies. 1e6 damage
        // is far past any enemy's health here.
        foreach (var enemy in arena.Enemies.ToArray()) enemy.HitDam(1e6f);
        Boot.Wait(6f);
        // Single fails the test unless exactly one enemy, the boss, is left in the arena. The cast
        // fails if it is not a BossController.
        return (BossController)arena.Enemies.Single();
    }

    /// <summary>The hero's blow on an enemy, as its dash attack's trigger lands it: the health it takes.</summary>
    internal static float Blow(Enemy enemy)
    {
        // A new strike is built for each blow and given the player's current damage, so buffs in
        // PlayerDam show up in the result.
        var strike = new GameObject("Strike", typeof(PlayerAttackTriggerFollowEffect)).GetComponent<PlayerAttackTriggerFollowEffect>();
        strike.Init(Player.PlayerDam);
        float health = enemy.CurrentHp;
        strike.OnTriggerEnter2D(enemy.GetComponent<Collider2D>());
        // For example, an enemy at 100 health left at 80 gives 20. An enemy that takes no harm
        // gives 0.
        return health - enemy.CurrentHp;
    }

    /// <summary>The player falls into a hole: the kill zone's collision.</summary>
    static void Fall()
    {
        var hole = new GameObject("BottomCheck", typeof(BoxCollider2D), typeof(BottomCheck));
        // The kill zone's collision with the player's collider is what kills the player, with no
        // physics step involved.
        hole.GetComponent<BottomCheck>().SendMessage("OnCollisionEnter2D", new Collision2D(Player.GetComponent<Collider2D>()));
    }

    [Fact]
    public void AStoryLevelPickedOnItsGateIsWonWhenItsBossDiesAndItsResultOpensTheNextGate()
    {
        PlayStory(0);
        Assert.True(GameController.IsPlaying);
        // Zone is counted from 1 while ZoneData is indexed from 0, so zone 1, level 0 is
        // ZoneData[0].Gates[0]. The result screen shows it as 1 - 1.
        Assert.Equal(1, GameController.Zone);
        Assert.Equal(0, GameController.Level);

        MeetTheBoss().HitDam(1e6f, false);
        Boot.Wait(12f);

        Assert.True(Popup.PopupGameComplete.activeInHierarchy);
        Assert.Contains("关卡 1 - 1", Host.Screen());
        var gates = GameData.Instance.ZonePageDt.ZoneData[0].Gates;
        // The won gate moves to state 2 and the next gate to state 1, and the win adds exactly one
        // star.
        Assert.Equal(2, gates[0].GateState);
        Assert.Equal(1, gates[1].GateState);
        Assert.Equal(1, GameData.NumStars);
    }

    [Fact]
    public void AWonStoryLevelKeepsItsScoreAndBestComboOnItsGate()
    {
        PlayStory(0);
        var arena = MapManager.Instance.SceneInforObjs[0];
        Boot.Wait(1.5f);
        var enemy = arena.Enemies[0];
        // Three landed blows on the same enemy make a combo of three, which the gate keeps as its
        // best.
        for (int i = 0; i < 3; i++) Blow(enemy);

        MeetTheBoss().HitDam(1e6f, false);
        Boot.Wait(12f);

        var gate = GameData.Instance.ZonePageDt.ZoneData[0].Gates[0];
        Assert.True(GameController.Score > 0);
        Assert.Equal(GameController.Score, gate.BestScore);
        Assert.Equal(3, gate.BestCombo);
    }

    [Fact]
    public void ARunStartedWithTheBladeChosenDealsMorePerBlowAndSpendsItAndTheReplayWithoutItDealsThePlainBlow()
    {
        PlayStory(0, () =>
        {
            // One blade is added to the stock and its button tapped on the start page. Starting
            // the level spends it, leaving 0.
            GameData.AddNumberItem(ItemGameType.Dam, 1);
            Tap("Dam", 0.1f);
        });
        Assert.Equal(0, GameData.GetNumberItem(ItemGameType.Dam));
        Boot.Wait(1.5f);
        float withBlade = Blow(MapManager.Instance.SceneInforObjs[0].Enemies[0]);

        // Dying and replaying gives a run without the blade, since the stock is empty.
        Fall();
        Boot.Wait(3f);
        Tap("btnReplay", 3f);
        // The blade's blow is 1.2 times the plain one, compared to three decimals. For example, a
        // plain 50 against 60 with the blade.
        Assert.Equal(withBlade, Blow(MapManager.Instance.SceneInforObjs[0].Enemies[0]) * 1.2f, 3);
    }

    [Fact]
    public void TheHealthKitButtonFillsAHurtHerosHealthSpendingOneKitAndHidesWhenNoneIsLeft()
    {
        // Two kits are in stock. Two hits of 0.6 of full health would total 1.2 and kill the hero,
        // unless the kit tapped between them heals.
        PlayStory(0, () => GameData.AddNumberItem(ItemGameType.Hp, 2));
        float health = GameData.Instance.GetPlayerCurrentHP();
        Player.TakeDam(null, health * 0.6f, false, true);
        Tap("ButtonHpInGame");
        Player.TakeDam(null, health * 0.6f, false, true);
        Assert.True(Player.IsLive);
        Assert.Equal(1, GameData.GetNumberItem(ItemGameType.Hp));

        Tap("ButtonHpInGame");
        // The second kit empties the stock, and the button hides.
        Assert.False(PageManager.Instance.GamePage.ButtonHpInGame.gameObject.activeSelf);
    }

    [Fact]
    public void TheTutorialsBossDyingOnItsShippedMapEndsTheTutorialKeepsThePlayerInTheArenaAndTheNextStartGoesToTheZones()
    {
        // No saved preferences, so play leads into the tutorial. Skipping the intro loads the
        // tutorial's own map.
        Boot.Start();
        Tap("btnPlayGame");
        PageManager.Instance.Intro1.OnButtonSkipClick();
        Boot.Wait(1f);
        var arena = MapManager.Instance.SceneInforObjs[0];
        Assert.IsType<Boss2Controller>(MeetTheBoss());

        arena.Enemies.Single().HitDam(1e6f, false);
        Boot.Wait(12f);
        Assert.True(PrefData.FinishTutorial);
        Assert.True(Popup.PopupGameComplete.activeInHierarchy);
        // The limits are checked against the arena's edges, given relative to its x position.
        Assert.InRange(PlayerController.LimitLeftPos, arena.transform.position.x + arena.SceneInfor.Left, 0f);
        Assert.InRange(PlayerController.LimitRightPos, 0f, arena.transform.position.x + arena.SceneInfor.Right);
        // Once the arena is over the player's limits stand half a unit inside the camera's edges.
        var bounds = CameraController.Instance.ProCamBounds;
        Assert.Equal(bounds.LeftBoundary + 0.5f, PlayerController.LimitLeftPos);
        Assert.Equal(bounds.RightBoundary - 0.5f, PlayerController.LimitRightPos);
        Assert.Empty(Boot.Errors);

        // Restart quits, which writes the preferences, and boots again on them. Because the
        // finished tutorial was saved, play now opens the zone page.
        Boot.Restart();
        Tap("btnPlayGame");
        Assert.True(PageManager.Instance.ZonePage.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WithNoCheckpointPassedADeathInAStoryLevelEndsItWithGameOver()
    {
        PlayStory(0);
        Fall();
        Boot.Wait(3f);

        Assert.False(Player.IsLive);
        Assert.False(Popup.PopupRevive.activeInHierarchy);
        Assert.True(Popup.PopupGameover.activeInHierarchy);
    }

    [Fact]
    public void AfterACheckpointADeathOffersARevivePaidInGemsThatPutsThePlayerBackOnIt()
    {
        PlayStory(0);
        var checkpoint = MapManager.Instance.GetComponentInChildren<CheckPoint>();
        // The checkpoint must lie between the player's start and the right limit, or a real run
        // could never reach it.
        Assert.InRange(checkpoint.transform.position.x, Player.transform.position.x, PlayerController.LimitRightPos);
        checkpoint.OnTriggerEnter2D(Player.GetComponent<Collider2D>());
        // Moving the player one unit past the checkpoint means the final position check proves the
        // revive moved them back.
        Player.transform.position = checkpoint.transform.position + new Vector3(1, 0, 0);
        PrefData.UpdateGem(15);

        Fall();
        Boot.Wait(3f);
        Assert.True(Popup.PopupRevive.activeInHierarchy);
        Popup.ButtonContinueWithSoul();
        Boot.Wait(0.5f);

        Assert.True(Player.IsLive);
        Assert.True(GameController.IsPlaying);
        Assert.Equal(checkpoint.transform.position, Player.transform.position);
        // 15 gems before and 5 after: the revive cost 10 gems.
        Assert.Equal(5, PrefData.NumGem);
        Assert.False(Popup.gameObject.activeInHierarchy);
        // One gem revive counts once toward the three a level allows.
        Assert.Equal(1, GamePopup.CountReviveByGem);
    }

    [Fact]
    public void TheStoryMapsRewardTVTappedByTheHeroInItsReachGrantsTheRewardItShows()
    {
        PlayStory(0);
        var tv = MapManager.Instance.GetComponentInChildren<TVRewardOB>();
        Assert.InRange(tv.transform.position.x, PlayerController.LimitLeftPos, Player.transform.position.x);

        // The reward the TV rolled and shows: its gift, and its count as the player reads it.
        var gift = (RewardInGameData.GiftType)typeof(TVRewardOB).GetField("GiftType", Any).GetValue(tv);
        // The count the TV shows is the amount the tap should add.
        int shown = int.Parse(tv.transform.Find("count").GetComponent<TMPro.TextMeshPro>().text);
        // Any gift not listed maps to null, so calling owned() throws and fails the test.
        System.Func<int> owned = gift switch
        {
            RewardInGameData.GiftType.Soul => () => PrefData.NumSoul,
            RewardInGameData.GiftType.Gem => () => PrefData.NumGem,
            RewardInGameData.GiftType.UsingHeroFragment => () => PrefData.GetMemory(GameData.Instance.CurrentPlayer.ID),
            RewardInGameData.GiftType.HealthKit => () => GameData.GetNumberItem(ItemGameType.Hp),
            _ => null,
        };
        int before = owned();

        // The hero walks into the TV's reach and taps it; the video is reported watched at once.
        tv.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
        tv.SendMessage("OnMouseDown");
        Boot.Wait(0.5f);

        Assert.Equal(before + shown, owned());
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void EndlessModePlaysItsWavesOverOneLoopHigherWithTougherEnemiesOnceTheLastIsBeaten()
    {
        // A single wave of two enemies. Beating it starts the list over as loop 2.
        PlayRun("BtnSurvival", 2);
        Assert.Equal(PlayMode.Endless, GameController.PlayMode);
        Assert.Equal(1, EndlessModeGroup.Loop);
        var first = Standing;
        Assert.Equal(2, first.Count);
        float hp = first[0].CurrentHp;

        foreach (var enemy in first) enemy.HitDam(1e6f);
        Boot.Wait(3f);

        Assert.Equal(2, EndlessModeGroup.Loop);
        Assert.Equal(2, Standing.Count);
        // For example, 40 health in loop 1 becomes 80 in loop 2, compared exactly.
        Assert.Equal(hp * 2, Standing[0].CurrentHp);
        Assert.Equal(2, GameController.NumEnemiesKilled);
    }

    [Fact]
    public void DefenseModeEndsOnceInGameOverWhenTheEnemiesBringTheTowerDownThoughTheyFightOn()
    {
        PlayRun("BtnDefense", 2);
        Assert.Equal(PlayMode.Defence, GameController.PlayMode);
        // Both shipped towers are out: no card on the carousel shows "coming soon".
        Assert.All(PageManager.Instance.ZonePage.DefenseModeGroup.GetComponentsInChildren<TowerStartItem>(true),
            card => Assert.False(card.transform.Find("ComSoon").gameObject.activeSelf));
        Defense.EnemiesInWave[0].HitDam(1e6f);
        // 1.6 s lets the drops settle; drops collected earlier give nothing, as the drop test
        // below shows.
        Boot.Wait(1.6f);
        foreach (var drop in ItemManager.Instance.GetComponentsInChildren<Coin>()) { drop.TriggerWithPlayerRegion(); drop.CollectCoin(); }
        Assert.True(GameController.Instance.NumSoul > 0);
        // The souls held before the run ends plus those collected in it are what the result should
        // bank, once.
        int souls = PrefData.NumSoul + GameController.Instance.NumSoul;
        var enemy = (EnemyController)Defense.EnemiesInWave[1];
        var tower = Defense.CurTower;

        // Hits the tower until the run stops, up to 100 times. The second loop keeps the enemy
        // fighting, so a second game over would show in _numberGamePlay.
        for (int i = 0; i < 100 && GameController.IsPlaying; i++) enemy.TriggerEnter(0, tower.transform);
        for (int i = 0; i < 100; i++) { enemy.TriggerEnter(0, tower.transform); enemy.TriggerEnter(0, Player.transform); }
        Boot.Wait(2.5f);

        Assert.False(GameController.IsPlaying);
        Assert.True(Popup.PopupGameover.activeInHierarchy);
        Assert.Equal(1, ZonePage._numberGamePlay);
        Assert.Equal(souls, PrefData.NumSoul);
    }

    [Fact]
    public void EscapePausesTheRunASecondEscapeLeavesItPausedAndTheResumeButtonGoesOn()
    {
        PlayRun("BtnSurvival", 1);
        // Host.Run gives an empty string when the key is handled without output.
        Assert.Equal("", Host.Run("Escape"));
        Boot.Wait(0.5f);
        Assert.True(Popup.PopupPause.activeInHierarchy);

        // A second Escape does not unpause. The run stays stopped with time frozen at scale 0.
        Assert.Equal("", Host.Run("Escape"));
        Boot.Wait(0.5f);
        Assert.True(Popup.PopupPause.activeInHierarchy);
        Assert.False(GameController.IsPlaying);
        Assert.Equal(0f, Time.timeScale);

        Tap("ButtonContinue");
        Assert.True(GameController.IsPlaying);
        Assert.False(Popup.gameObject.activeInHierarchy);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AHitsNumberStillRisingWhenThePausedRunIsLeftForTheMenuIsTakenBackOnlyWithTheRun()
    {
        PlayRun("BtnSurvival", 1);
        // A hit of 10 starts the hits counter. Leaving through the pause menu must raise no engine
        // errors while it is still counting.
        Standing.Single().HitDam(10f);
        PageManager.Instance.GamePage.OnButtonPauseClick();
        Tap("btnMenuLose", 2f);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void AGemReviveShortOfGemsOpensTheNotEnoughPopupWhoseOkHandsBackToTheReviveWithItsCountdownStartedOver()
    {
        PlayStory(0);
        // A checkpoint is set so the death offers a revive. The fresh player has too few gems to
        // pay for it.
        Player.SetCheckPointPosition(new Vector3(5, 0, 0));
        Fall();
        Boot.Wait(2.5f);
        Tap("BtnContinueWithSoul", 2f);
        Assert.True(Object.FindObjectOfType<PopupNotEnoughCoin2>() != null);

        // After OK, the revive popup is back, and 2.5 s later it has ended in game over.
        Tap("BtnOk", 4f);
        Assert.Null(Object.FindObjectOfType<PopupNotEnoughCoin2>());
        Assert.True(Popup.PopupRevive.activeInHierarchy);
        Boot.Wait(2.5f);
        Assert.True(Popup.PopupGameover.activeInHierarchy);
        Assert.False(Player.IsLive);
    }

    [Fact]
    public void AVideoReviveWatchedPutsThePlayerBackBeforeTheCountdownEndsTheRun()
    {
        PlayStory(0);
        Player.SetCheckPointPosition(new Vector3(5, 0, 0));
        Fall();
        Boot.Wait(2.5f);
        // Four seconds cover the video being reported watched and the revive that follows.
        Tap("BtnContinueWithRewardVideo", 4f);

        Assert.True(Player.IsLive);
        Assert.True(GameController.IsPlaying);
        Assert.False(Popup.gameObject.activeInHierarchy);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void AKilledEnemyDropsSoulsAndExperienceThePlayerPicksUpOnceTheyHaveSettledAndTheResultPaysTheSouls()
    {
        PlayRun("BtnSurvival", 1, 1);
        Standing.Single().HitDam(1e6f);
        var drops = ItemManager.Instance.GetComponentsInChildren<Coin>().ToList();
        int soulDrops = drops.Count(d => !(d is Exp));
        // 2 to 4 soul drops are allowed, because the soul booster may double them.
        Assert.InRange(soulDrops, 2, 4);   // Enemy10's two souls, doubled while the soul booster runs
        Assert.Single(drops.OfType<Exp>());

        // The player's item detection: the big circle pulls, the small one collects.
        foreach (var drop in drops) { drop.TriggerWithPlayerRegion(); drop.CollectCoin(); }
        // The first pass collects nothing, because the drops have not settled.
        Assert.Equal(0, GameController.Instance.NumSoul);
        Boot.Wait(1.6f);
        foreach (var drop in drops) { drop.TriggerWithPlayerRegion(); drop.CollectCoin(); }

        Assert.Equal(soulDrops, GameController.Instance.NumSoul);
        Assert.Equal(1, GameController.Instance.Exp);
        Assert.Equal(soulDrops.ToString(), PageManager.Instance.GamePage.TxtSoul.text);
        // The text shows "+1" with the word for experience, and hides within 0.6 s.
        var expText = PageManager.Instance.GamePage.GetComponentInChildren<DisplayExpCollected>().GetComponentInChildren<TMPro.TextMeshProUGUI>();   // shown for half a second
        Assert.Equal("+1 经验", expText.text);
        Boot.Wait(0.6f);
        Assert.False(expText.gameObject.activeInHierarchy);
        int souls = PrefData.NumSoul;
        Fall();
        Boot.Wait(3f);
        Assert.True(Popup.PopupGameover.activeInHierarchy);
        // The game over result adds the run's souls to the saved total.
        Assert.Equal(souls + soulDrops, PrefData.NumSoul);
    }

    [Fact]
    public void TheHitCounterCountsLandedHitsDropsBackAfterAPauseAndTheResultShowsTheBestRun()
    {
        PlayRun("BtnSurvival", 1);
        var enemy = Standing.Single();
        var strike = new GameObject("Strike", typeof(PlayerAttackTriggerFollowEffect)).GetComponent<PlayerAttackTriggerFollowEffect>();
        // A strike of 1 damage leaves the enemy alive through all four hits.
        strike.Init(1f);
        var text = (Text)typeof(HitControl).GetField("_txtHit", Any).GetValue(PageManager.Instance.HitControl);

        for (int i = 0; i < 3; i++) strike.OnTriggerEnter2D(enemy.GetComponent<Collider2D>());
        Assert.Equal("3 HITS", text.text);
        Boot.Wait(2.5f);
        // After 2.5 s without a hit the counter hides, and the next hit starts again at 1.
        Assert.False(text.gameObject.activeInHierarchy);
        strike.OnTriggerEnter2D(enemy.GetComponent<Collider2D>());
        Assert.Equal("1 HITS", text.text);

        Fall();
        Boot.Wait(3f);
        // The result shows the best run, 3, not the last, 1.
        Assert.Equal("3", ((Text)typeof(GamePopup).GetField("_txtMaxCombo", Any).GetValue(Popup)).text);
    }

    [Fact]
    public void AWonLevelCompletesItsGateAndOpensTheNextOnceOnlyTheLastOfAZoneOpensTheNextZoneAtItsStarsAndTheTutorialOnlyEndsTheFirstTutorial()
    {
        Title();
        var zones = GameData.Instance.ZonePageDt.ZoneData;
        GameController.Zone = 1;

        PrefData.FinishTutorial = false;
        PrefData.FinishPlayStoryTutorial = false;
        // Level -1 is the tutorial's level. Winning it opens gate 0 and finishes the first
        // tutorial, with no star and no change to the story tutorial's flag.
        GameController.Level = -1;
        GameController.UnlockLevel();
        Assert.Equal(0, GameData.NumStars);
        Assert.Equal(new[] { 1, 0 }, zones[0].Gates.Take(2).Select(g => g.GateState));
        Assert.True(PrefData.FinishTutorial);
        Assert.False(PrefData.FinishPlayStoryTutorial);

        GameController.Level = 0;
        GameController.UnlockLevel();
        Assert.True(PrefData.FinishPlayStoryTutorial);
        int opened = GameData.NumLevelOpened;
        // Winning the same level again neither opens another level nor adds a second star.
        GameController.UnlockLevel();   // the same level won again
        Assert.Equal(new[] { 2, 1, 0 }, zones[0].Gates.Take(3).Select(g => g.GateState));
        Assert.Equal(opened, GameData.NumLevelOpened);
        Assert.Equal(1, GameData.NumStars);

        // Level 9 is the zone's last. Only its win can open zone 2, and only at twenty stars.
        GameController.Level = 9;
        GameData.NumStars = 18;   // 19 with this level's star: one short of zone 2's twenty
        GameController.UnlockLevel();
        Assert.False(zones[1].IsOpen);
        GameData.NumStars = 20;
        GameController.UnlockLevel();
        Assert.True(zones[1].IsOpen);
        Assert.Equal(1, zones[1].Gates[0].GateState);
    }

    [Fact]
    public void InSurvivalADeathEndsTheRunAtOnceEvenPastACheckpointAndInAStoryLevelAReviveNotTakenEndsInGameOver()
    {
        PlayRun("BtnSurvival", 1);
        Standing.Single().HitDam(1e6f);
        Boot.Wait(2f);
        Player.SetCheckPointPosition(new Vector3(5, 0, 0));
        PrefData.UpdateGem(50);
        Fall();
        Boot.Wait(2.5f);
        Assert.False(Popup.PopupRevive.activeInHierarchy);
        Assert.True(Popup.PopupGameover.activeInHierarchy);
        // The run's score is added to the achievements' total once.
        Assert.True(GameController.Score > 0);
        Assert.Equal(GameController.Score, GameData.SaveAchievement.Zenlevior);

        // PlayStory boots the game afresh, so the story part starts from a new player, not from
        // the survival run.
        PlayStory(0);
        Player.SetCheckPointPosition(new Vector3(5, 0, 0));
        Fall();
        Boot.Wait(2.5f);
        Assert.True(Popup.PopupRevive.activeInHierarchy);
        // 6.5 s more with the revive untouched: its countdown runs out and ends in game over.
        Boot.Wait(6.5f);
        Assert.False(Popup.PopupRevive.activeInHierarchy);
        Assert.True(Popup.PopupGameover.activeInHierarchy);
        Assert.False(Player.IsLive);
    }

    [Fact]
    public void ReplayAndNextStartAFreshRunNextAfterAZonesLastLevelOnTheNextZonesFirstMap()
    {
        PlayRun("BtnSurvival", 1, 1);
        Standing.Single().HitDam(1e6f);
        // Updates the hit text at once, so a replay starts with the hits counter at zero.
        PageManager.Instance.HitControl.UpdateText();
        Boot.Wait(3f);
        Fall();
        Boot.Wait(3f);
        Tap("btnReplay", 2f);
        Assert.True(GameController.IsPlaying);
        Assert.True(Player.IsLive);
        Assert.Equal(1, EndlessModeGroup.Loop);
        // Replay zeroes the score, kills, best combo and the run's souls.
        Assert.Equal((0, 0, 0, 0), (GameController.Score, GameController.NumEnemiesKilled, HitControl.MaxHit, GameController.Instance.NumSoul));
        Assert.Single(Standing);
        Assert.Equal(1, GameController.NumberOfEnermyOfWave);

        PlayStory(9);
        // 19 plus this level's star reaches zone 2's twenty, so Next goes on to zone 2.
        GameData.NumStars = 19;   // twenty with this level's star: zone 2 opens
        PrefData.FinisUpgradeHp = true;   // past the HP upgrade's tutorial, Next shows on the win panel
        Player.SetCheckPointPosition(new Vector3(5, 0, 0));
        MeetTheBoss().HitDam(1e6f, false);
        Boot.Wait(12f);
        Tap("btnNext", 2f);

        Assert.Equal((2, 0), (GameController.Zone, GameController.Level));
        Assert.True(GameController.IsPlaying);
        Assert.Equal("Map11(Clone)", MapManager.Instance.SceneInforObjs.Single().transform.parent.name);
        // Only one map object stays under MapManager: the old zone's map is gone.
        Assert.Single(MapManager.Instance.transform.Cast<Transform>().Where(t => t.name.StartsWith("Map")));
        Assert.Equal(1, Player.CountCheckPoint);
    }

    [Fact]
    public void AZonesLastLevelWonShortOfTheNextZonesStarsLeavesNextRefused()
    {
        // A fresh player plus this level's one star is well short of twenty, so zone 2 stays shut.
        PlayStory(9);
        PrefData.FinisUpgradeHp = true;
        Player.SetCheckPointPosition(new Vector3(5, 0, 0));
        MeetTheBoss().HitDam(1e6f, false);
        Boot.Wait(12f);

        Assert.True(Popup.PopupGameComplete.activeInHierarchy);
        Assert.False(GameData.Instance.ZonePageDt.ZoneData[1].IsOpen);
        // Host.Tap returns false here: Next cannot be tapped, and zone and level stay 1 and 9.
        Assert.False(Host.Tap("btnNext"));
        Assert.Equal((1, 9), (GameController.Zone, GameController.Level));
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void EachFireRateUpgradeMakesTheTowerShootMoreOften()
    {
        Title();
        // Five fire-rate upgrades on tower 0, made before the run starts.
        for (int i = 0; i < 5; i++) GameData.Instance.UpgradeTowerFirerate(0);
        RunFromTitle("BtnDefense", 1);
        var enemy = Defense.EnemiesInWave.Single();
        float hp = enemy.CurrentHp;

        Boot.Wait(6.1f);

        // A new tower shoots 20 once a second: six or seven shots in this time.
        Assert.True(hp - enemy.CurrentHp > 140, "damage " + (hp - enemy.CurrentHp));
    }
}
