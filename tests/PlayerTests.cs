// The player in a fight: move, jump and dash; attack and chain combos; the ultimate and the special
// attack; take damage, die, revive; the slow-motion and shakes attacks ask for. Keys as PlayerInput reads them:
// A/D move, Space jump, V dash, B attack (acts on release), N ultimate, M special; a held attack is the touch button.
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PlayerTests : System.IDisposable
{
    /// <summary>Nothing the fight ran logged an exception or an error.</summary>
    public void Dispose()
    {
        // xUnit disposes the test class after each test, so any exception or error logged during a
        // test fails it even when every assertion passed. The message lists each logged error on
        // its own line.
        Assert.True(Boot.Errors.Count == 0, string.Join("\n", Boot.Errors));
    }

    /// <summary>Starts the tutorial fight as the first intro does, the hero owning every combo, on the ground.</summary>
    static PlayerController Fight(int hero = 0, System.Action before = null)
    {
        Boot.Start();
        // The before hook runs after Boot.Start but ahead of unlocking the hero and starting the
        // game. A test can use it to change the hero's saved level data, such as its armor, so the
        // fight is started with that value.
        before?.Invoke();
        GameData.Instance.UnlockPlayer(hero);
        PrefData.CurrentPlayerID = hero;
        GameData.Instance.CurrentPlayer.OwnedInfo.UpgradeCombo();
        // Story mode, zone 1 and level -1 are the settings this helper starts. Tests that check
        // mode-dependent effects switch PlayMode later on the running fight.
        GameController.PlayMode = PlayMode.Story;
        GameController.Zone = 1;
        GameController.Level = -1;
        GameController.Instance.StartGame();
        // One second of game time passes before PlayerController.Instance is read, so the started
        // fight has a hero to return.
        Boot.Wait(1f);
        var player = PlayerController.Instance;
        // The hero starts grounded through a faked collision, so jump and ground-attack tests
        // begin from a landed state.
        Ground(player, "OnCollisionEnter2D");
        // Errors logged while the fight loaded are dropped here. Dispose then judges only what the
        // test's own steps logged.
        Boot.Errors.Clear();
        return player;
    }

    /// <summary>The physics' part: the hero touches or leaves the ground.</summary>
    static void Ground(PlayerController player, string message)
    {
        // The collider is put on the Ground layer so the faked contact reads as ground. The object
        // stays in the scene after the message.
        var ground = new GameObject("Ground", typeof(BoxCollider2D)) { layer = LayerMask.NameToLayer("Ground") };
        // SendMessage calls the named handler on the hero directly: "OnCollisionEnter2D" lands it
        // and "OnCollisionExit2D" lifts it, with no physics step in between.
        player.SendMessage(message, new Collision2D(ground.GetComponent<BoxCollider2D>()));
    }

    /// <summary>Presses a key for a frame, then a frame with it let go.</summary>
    static void Press(KeyCode key)
    {
        Input.PressKey(key);
        // The first frame sees the key down and the second sees it let go. This matters for B,
        // which acts only on release.
        EngineLoop.Step(2);
    }

    /// <summary>Puts a finger on the attack button of the fight's controls, or lifts it, and runs a frame.</summary>
    static void TouchAttack(bool down)
    {
        // The button is driven through its EventTrigger pointer handlers, the touch path, instead
        // of the B key. Only a held touch charges an attack.
        var button = PageManager.Instance.ControlPage.AttackButton.GetComponent<EventTrigger>();
        if (down) button.OnPointerDown(new PointerEventData(EventSystem.current));
        else button.OnPointerUp(new PointerEventData(EventSystem.current));
        EngineLoop.Step(1);
    }

    /// <summary>Gives the hero's skeleton an animation of that length with one event.</summary>
    static void Animate(PlayerController player, string animation, float duration, string e, float time, string s = null)
    {
        // The added animation has a known length and one event at a chosen time, so a test can
        // time presses around it. For example, a Cancel at 0.2 s of a 0.6 s hit. The optional s
        // fills the event's string, which the Rung event carries.
        var info = new SkeletonDataAsset.AnimationInfo { name = animation, duration = duration };
        info.events.Add(new SkeletonDataAsset.EventInfo { name = e, time = time, @string = s });
        player.Attack.Ani.skeletonDataAsset.animations.Add(info);
    }

    /// <summary>
    /// Every animation assertion compares this name to a PlayerAnimationName constant.
    /// </summary>
    static string Animation(PlayerController player) => player.Attack.Ani.AnimationName;

    [Fact]
    public void MoveKeysRunAndTurnTheHeroAndLettingGoStopsIt()
    {
        var player = Fight();
        // D is pressed on each of three frames so it is still held when velocity is read; a single
        // Press would have already released it.
        for (int i = 0; i < 3; i++)
        {
            Input.PressKey(KeyCode.D);
            EngineLoop.Step(1);
        }
        Assert.True(player.Rigid.velocity.x > 0);
        // Held, the hero runs at exactly the Speed from GameData, not at a partly reached value.
        Assert.Equal(GameData.Instance.CurrentPlayer.Speed, player.Rigid.velocity.x);
        Assert.Equal(PlayerAnimationName.Run, Animation(player));

        // A single A press turns the hero, and the turn makes the attack object's x scale
        // negative.
        Press(KeyCode.A);
        Assert.True(player.IsFacingLeft);
        Assert.True(player.Attack.transform.localScale.x < 0);

        // Two frames with no key pressed are enough for the hero to stand still at x velocity 0
        // and go back to Idle.
        EngineLoop.Step(2);
        Assert.Equal(0f, player.Rigid.velocity.x);
        Assert.Equal(PlayerAnimationName.Idle, Animation(player));
    }

    [Fact]
    public void JumpLeavesTheGroundAndJumpsAgainInTheAirUpToTheHerosMaxUntilItLands()
    {
        var player = Fight();
        Press(KeyCode.Space);
        Assert.True(player.Rigid.velocity.y > 0);
        // The exit is faked after the jump, as leaving the ground would report it.
        Ground(player, "OnCollisionExit2D");
        EngineLoop.Step(1);
        Assert.Equal(PlayerAnimationName.Jump, Animation(player));

        // Velocity is zeroed before each air press, so a positive y can only come from that press.
        // The third press leaves y at 0, so this hero gets two jumps before landing.
        player.Rigid.velocity = Vector2.zero;
        Press(KeyCode.Space);
        Assert.True(player.Rigid.velocity.y > 0, "the second jump, in the air");
        player.Rigid.velocity = Vector2.zero;
        Press(KeyCode.Space);
        Assert.Equal(0f, player.Rigid.velocity.y);

        // Landed, the hero walks off a ledge: it has its jumps back.
        Ground(player, "OnCollisionEnter2D");
        EngineLoop.Step(1);
        Ground(player, "OnCollisionExit2D");
        Press(KeyCode.Space);
        Assert.True(player.Rigid.velocity.y > 0, "a jump after landing");

        // Attack pressed while airborne plays the jump attack instead of GroundAttack1.
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.JumpAttack1, Animation(player));
    }

    [Fact]
    public void DashRushesAheadDodgingEnemyHitsThenEnds()
    {
        var player = Fight();
        Press(KeyCode.V);
        Assert.True(player.State.IsDashing);
        Assert.True(player.Rigid.velocity.x > GameData.Instance.CurrentPlayer.Speed);
        Assert.Equal(PlayerAnimationName.Dash, Animation(player));
        // A 10000 blow during the dash leaves the hero alive. The same blow after the 0.5 s dash
        // has ended kills it, so the dodge lasts only as long as the dash.
        player.TakeDamFromEnemy(null, 10000f, true);
        Assert.True(player.IsLive);

        Boot.Wait(0.5f);
        Assert.False(player.State.IsDashing);
        Assert.Equal(0f, player.Rigid.velocity.x);
        player.TakeDamFromEnemy(null, 10000f, true);
        Assert.False(player.IsLive);
    }

    [Fact]
    public void AttackPressesChainTheComboAndTheFinisherClosesIt()
    {
        var player = Fight();
        // Each press follows a second after the last, so the previous hit has finished and the
        // next press chains instead of being dropped.
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.GroundAttack1, Animation(player));
        Boot.Wait(1f);
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.GroundAttack2, Animation(player));
        Boot.Wait(1f);
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.GroundAttack3, Animation(player));
        // Attacks lists the types of the current chain in order: three presses give the three
        // ground attacks.
        Assert.Equal(new[] { AttackType.GroundAttack1, AttackType.GroundAttack2, AttackType.GroundAttack3 }, player.Attacks);

        // 1.1 s after the third hit the chain is over, with the count at 0 and the hero idle, so
        // the third hit closes the combo.
        Boot.Wait(1.1f);
        Assert.False(player.State.IsAttacking);
        Assert.Equal(0, player.CountAttack);
        Assert.Equal(PlayerAnimationName.Idle, Animation(player));
    }

    [Fact]
    public void APressDuringAHitWaitsForItsCancelEventAndAComboLeftAloneStartsOver()
    {
        var player = Fight();
        Animate(player, PlayerAnimationName.GroundAttack1, 0.6f, "Cancel", 0.2f);
        Press(KeyCode.B);
        // This second press comes before the Cancel event at 0.2 s, so GroundAttack1 keeps
        // playing. After the wait, the next press chains into GroundAttack2.
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.GroundAttack1, Animation(player));
        Boot.Wait(0.2f);
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.GroundAttack2, Animation(player));

        // After 1.7 s without a press, the next press starts a fresh chain, so Attacks holds only
        // GroundAttack1.
        Boot.Wait(1.7f);
        Press(KeyCode.B);
        Assert.Equal(new[] { AttackType.GroundAttack1 }, player.Attacks);
    }

    [Fact]
    public void DashThenAttackIsTheDashAttackAndTwoHitsThenDashTheXXDUnlessLeftAlone()
    {
        var player = Fight();
        Press(KeyCode.V);
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.DX, Animation(player));
        Assert.Contains(AttackType.DashAttack, player.Attacks);
        // 1.2 s after DX the dash attack's dash is over.
        Boot.Wait(1.2f);
        Assert.False(player.State.IsDashing);

        // Two hits followed by V, each a second apart, make the XXD step: V here is a combo move
        // instead of a plain dash.
        Press(KeyCode.B);
        Boot.Wait(1f);
        Press(KeyCode.B);
        Boot.Wait(1f);
        Press(KeyCode.V);
        Assert.Equal(PlayerAnimationName.XXD, Animation(player));
        Assert.Contains(AttackType.XXDAttack, player.Attacks);

        Boot.Wait(1f);
        Press(KeyCode.B);
        Boot.Wait(1f);
        Press(KeyCode.B);
        // The same two hits with a 2 s pause before V let the chain lapse. V is then a plain dash
        // that starts a new chain holding only Dash.
        Boot.Wait(2f);
        Press(KeyCode.V);
        Assert.Equal(PlayerAnimationName.Dash, Animation(player));
        Assert.Equal(new[] { AttackType.Dash }, player.Attacks);
    }

    [Fact]
    public void HoldingAttackChargesTheBarAndLettingGoStrikes()
    {
        var player = Fight();
        TouchAttack(true);
        Boot.Wait(0.4f);
        Assert.Equal(PlayerAnimationName.XHLoop, Animation(player));
        Assert.True(player.IndicatorBar.Active);
        // At 0.4 s of holding, progress is between 0.6 and 0.9, so the bar is partly filled rather
        // than empty or full.
        Assert.InRange(player.IndicatorBar.Progress, 0.6f, 0.9f);
        Boot.Wait(0.2f);
        // Released after 0.6 s of holding, the charge strikes with XHEnd, records HoldRelease and
        // hides the bar.
        TouchAttack(false);
        Assert.Equal(PlayerAnimationName.XHEnd, Animation(player));
        Assert.Contains(AttackType.HoldRelease, player.Attacks);
        Assert.False(player.IndicatorBar.Active);
    }

    [Fact]
    public void HoldingAfterTwoHitsChargesTheXXHAndTheNextPressEndsIt()
    {
        var player = Fight();
        Press(KeyCode.B);
        Boot.Wait(1f);
        TouchAttack(true);
        // After one hit, the held touch first chains GroundAttack2. Only after it ends, 1.1 s
        // later, does the XXH charge loop begin.
        Assert.Equal(PlayerAnimationName.GroundAttack2, Animation(player));
        Boot.Wait(1.1f);
        Assert.Equal(PlayerAnimationName.XXHXLoop, Animation(player));
        Assert.True(player.IndicatorBar.Active);
        TouchAttack(false);
        Assert.False(player.IndicatorBar.Active);

        // With the touch already lifted, the charge waits for this B press, which plays its end
        // and resets the count to 0.
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.XXHXEnd, Animation(player));
        Assert.Equal(0, player.CountAttack);
    }

    [Fact]
    public void TheUltimateTakesOverInSlowMotionUnhurtByHitsAndEnds()
    {
        var player = Fight();
        Press(KeyCode.N);
        Assert.True(player.IsUlti);
        Assert.Equal(PlayerAnimationName.Ulti, Animation(player));
        // 0.1 s into the ultimate, time scale is below 1. A 10 damage hit during it does not put
        // the hero in the take-hit state.
        Boot.Wait(0.1f);
        Assert.True(Time.timeScale < 1f);
        player.TakeDam(null, 10f);
        Assert.False(player.State.IsTakeHit);

        // Two seconds later the ultimate is over and time scale is back to exactly 1.
        Boot.Wait(2f);
        Assert.False(player.IsUlti);
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.N);
        // A second ultimate does not stop a 1000 damage blow taken at its start from ending in Die
        // 1.5 s later.
        player.TakeDam(null, 1000f);
        Boot.Wait(1.5f);
        Assert.Equal(PlayerAnimationName.Die, Animation(player));
    }

    [Fact]
    public void TheSpecialButtonPlaysTheAttackSetOnIt()
    {
        var player = Fight();
        // Slot 0 of the special attack is set to GroundAttack3, and M plays it directly without
        // the two hits before it.
        PrefData.SetSpecialAttackAssigned(0, AttackType.GroundAttack3);
        Press(KeyCode.M);
        Assert.Equal(PlayerAnimationName.GroundAttack3, Animation(player));
    }

    [Fact]
    public void TheChosenHeroFightsAndShakesTheCameraOnItsRungEventsAndItsUltimate()
    {
        var player = Fight(1);
        Assert.IsType<Player2Attack>(player.Attack);
        // Hero 1 carries Player2Attack, and it is the only PlayerAttackBase among the hero's
        // children.
        Assert.Single(player.GetComponentsInChildren<PlayerAttackBase>());
        var shake = SingletonBind<CameraController>.Instance.ShakeCamera;
        // A Rung event at 0.2 s carrying GameConfig.Vua is given to GroundAttack1. At 0.3 s after
        // the press it has fired, and the last shake preset is 1.
        Animate(player, PlayerAnimationName.GroundAttack1, 0.5f, "Rung", 0.2f, GameConfig.Vua);
        Press(KeyCode.B);
        Boot.Wait(0.3f);
        Assert.Equal(1, shake.LastPreset);

        Boot.Wait(1f);
        Press(KeyCode.N);
        Boot.Wait(0.5f);
        // The last preset is still 1 at 0.5 s into the ultimate and 0 a second later, so the
        // ultimate asks for preset 0 in between.
        Assert.Equal(1, shake.LastPreset);
        Boot.Wait(1f);
        Assert.Equal(0, shake.LastPreset);
    }

    [Fact]
    public void HitsStopTheHeroAndTheLastKillsItForGood()
    {
        var player = Fight();
        // 150 damage leaves the hero alive but in the take-hit state, during which B does not
        // start an attack.
        player.TakeDam(null, 150f);
        Assert.True(player.State.IsTakeHit);
        Assert.Equal(PlayerAnimationName.TakeHit, Animation(player));
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.TakeHit, Animation(player));

        // Another 60 kills the hero: GameController.IsPlaying is already false right away, and Die
        // plays 1.5 s later.
        player.TakeDam(null, 60f);
        Assert.False(player.IsLive);
        Assert.False(GameController.IsPlaying);
        Boot.Wait(1.5f);
        Assert.Equal(PlayerAnimationName.Die, Animation(player));
    }

    [Fact]
    public void ABlowDuringTheDashAttackEndsItsDashSoTheHeroMovesAgain()
    {
        var player = Fight();
        Press(KeyCode.V);
        Press(KeyCode.B);
        Assert.True(player.State.IsDashing);
        // The 10 damage hit lands while the dash attack is still dashing. Two seconds later the
        // dash has ended and D moves the hero again.
        player.TakeDam(null, 10f);
        Boot.Wait(2f);

        Assert.False(player.State.IsDashing);
        for (int i = 0; i < 3; i++)
        {
            Input.PressKey(KeyCode.D);
            EngineLoop.Step(1);
        }
        Assert.True(player.Rigid.velocity.x > 0);
    }

    [Fact]
    public void ArmorTakesItsPercentUnlessIgnoredAndTheImmortalSwitchTakesNothing()
    {
        var player = Fight(before: () => GameData.Instance.CurrentPlayer.GetCurrentLevel(false).Armor = 50);
        // The current level's armor was set to 50 before the fight started. With that percent
        // taken off, the 300 and 90 blows count as 150 and 45, 195 in all, and the hero lives.
        player.TakeDam(null, 300f);
        player.TakeDam(null, 90f);
        Assert.True(player.IsLive);
        PlayerController.Immortal = true;
        // With Immortal on, even 10000 damage passed with both flags true takes nothing. With it
        // off, 8 damage passed the same way kills.
        player.TakeDam(null, 10000f, true, true);
        Assert.True(player.IsLive);
        PlayerController.Immortal = false;
        player.TakeDam(null, 8f, true, true);
        Assert.False(player.IsLive);
    }

    [Fact]
    public void TheSlotMachinesArmorAndFrenzyHelpTheHeroInAdventureOnlyAndFrenzyBelowHalfHealth()
    {
        // The level's armor is 0, so only the items added below reduce damage.
        var player = Fight(before: () => GameData.Instance.CurrentPlayer.GetCurrentLevel(false).Armor = 0);
        float health = GameData.Instance.GetPlayerCurrentHP(), damage = player.PlayerDam;
        PlayerController.AddItemEffector(ItemKey.Armor, ValueUnit.Percent, 50);
        PlayerController.AddItemEffector(ItemKey.Frenzy, ValueUnit.Percent, 20);
        // The items are added while in Story, and the mode is then switched to Adventure on the
        // running fight.
        GameController.PlayMode = PlayMode.Adventure;
        // The 80 percent blow is halved to 40, leaving 60 percent health, so damage is unchanged.
        // The 40 percent blow is halved to 20, leaving 40 percent, below half, so frenzy raises
        // PlayerDam by 20 percent, checked to 3 decimals.
        player.TakeDam(null, health * 0.8f, false);
        Assert.Equal(damage, player.PlayerDam);
        player.TakeDam(null, health * 0.4f, false);
        Assert.Equal(damage * 1.2f, player.PlayerDam, 3);

        // Back in Story neither item applies: damage returns to base, and a 50 percent blow taken
        // in full finishes the remaining 40 percent.
        GameController.PlayMode = PlayMode.Story;
        Assert.Equal(damage, player.PlayerDam);
        player.TakeDam(null, health * 0.5f, false);
        Assert.False(player.IsLive);
    }

    [Fact]
    public void AStairTheHeroLandsOnFlashesIsGoneAndComesBackThreeSecondsLater()
    {
        var player = Fight();
        var stair = Object.Instantiate(Resources.Load<GameObject>("MapObjects/TempStair"));
        // The hero's own collider is used, with a BoxCollider2D added if it has none, so the
        // stair's contact comes from the hero.
        var hero = player.GetComponent<Collider2D>() ?? player.gameObject.AddComponent<BoxCollider2D>();
        // One frame lets the new stair run its Start before the landing is sent.
        EngineLoop.Step(1);
        stair.SendMessage("OnCollisionEnter2D", new Collision2D(hero));

        // 2.6 s after the landing the stair's collider and renderer are off. Three seconds later
        // both are on again at full alpha.
        Boot.Wait(2.6f);
        Assert.False(stair.GetComponent<BoxCollider2D>().enabled);
        Assert.False(stair.GetComponent<SpriteRenderer>().enabled);
        Boot.Wait(3f);
        Assert.True(stair.GetComponent<BoxCollider2D>().enabled);
        Assert.True(stair.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1f, stair.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void AKnockdownHoldsTheHeroThenLetsItGo()
    {
        var player = Fight();
        // Both static switches are set before the hit, so the 10 damage blow becomes a knockdown
        // pushing the hero left, during which B does nothing.
        PlayerController.Knowndown = true;
        PlayerController.KnockdownToLeft = true;
        player.TakeDam(null, 10f);
        Assert.True(player.State.IsKnowndown);
        Assert.True(player.Rigid.velocity.x < 0);
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.Knockdown, Animation(player));

        // 1.1 s later the knockdown is over and B starts GroundAttack1 again.
        Boot.Wait(1.1f);
        Assert.False(player.State.IsKnowndown);
        Press(KeyCode.B);
        Assert.Equal(PlayerAnimationName.GroundAttack1, Animation(player));
    }

    [Fact]
    public void ADeathInTheTutorialRevivesOnTheLastCheckpoint()
    {
        var player = Fight();
        var checkpoint = new GameObject("CheckPoint", typeof(Animator), typeof(BoxCollider2D), typeof(CheckPoint));
        checkpoint.transform.position = new Vector3(4f, 0f, 0f);
        EngineLoop.Step(1);
        // The trigger is sent with the checkpoint's own collider as the other collider. One frame
        // before it, the new object ran its Start.
        checkpoint.SendMessage("OnTriggerEnter2D", checkpoint.GetComponent<Collider2D>());
        // The hero is moved to x = 9, past the checkpoint at 4, so a revive at x = 4 can only come
        // from the checkpoint.
        player.transform.position = new Vector3(9f, 0f, 0f);

        player.PlayerHitObstacle(true);
        Assert.False(player.IsLive);
        // After 2.5 s the tutorial has revived the dead hero at the checkpoint's x, playing and
        // idle.
        Boot.Wait(2.5f);
        Assert.True(player.IsLive);
        Assert.True(GameController.IsPlaying);
        Assert.Equal(4f, player.transform.position.x);
        Assert.Equal(PlayerAnimationName.Idle, Animation(player));
    }
}
