// Enemies and bosses: they detect the player, move, attack on their animations' events, take hits and
// die with drops; the story boss and the mini-bosses fight through their attack loops. No physics runs: where the
// game waits on a trigger, the test calls the message as Unity would.
using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests
{
    /// <summary>
    /// Lets reflection reach public and private instance members, so the helpers can set private
    /// fields, read the player's private health and call the private trigger messages.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A story run on the first level, the player standing at the origin, in its arena.</summary>
    static PlayerController Play()
    {
        // The play mode, zone and level are set before StartGame is called, so the run starts in
        // story mode on zone 1, level 0.
        Boot.Start();
        GameController.PlayMode = PlayMode.Story;
        GameController.Zone = 1;
        GameController.Level = 0;
        GameController.Instance.StartGame(false);
        Boot.Wait(0.1f);
        return PlayerController.Instance;
    }

    /// <summary>An enemy prefab as the scene has it: the body, the "E" tag, and the components named.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        // Rigidbody2D and BoxCollider2D are added after the requested components, so every prefab
        // has a body and a collider beside its controller and motor.
        var prefab = EngineLoop.Prefab(name, components.Concat(new[] { typeof(Rigidbody2D), typeof(BoxCollider2D) }).ToArray());
        prefab.tag = "E";
        return prefab;
    }

    /// <summary>Gives the skeleton an animation of the given length, with its event keys.</summary>
    static void Animation(SkeletonAnimation skeleton, string name, float duration, params (string name, float at)[] events)
    {
        // The info is appended to the skeleton's data asset, so a later play of this name has this
        // duration, and each event key fires at its given time.
        var info = new SkeletonDataAsset.AnimationInfo { name = name, duration = duration };
        foreach (var e in events) info.events.Add(new SkeletonDataAsset.EventInfo { name = e.name, time = e.at });
        skeleton.skeletonDataAsset.animations.Add(info);
    }

    /// <summary>A hit box that reports to its owner, off until the attack's event turns it on.</summary>
    static T HitBox<T>(GameObject box) where T : Component
    {
        // The collider is added before the box is deactivated, and the new component is returned
        // so the caller can set its Controller.
        box.AddComponent<BoxCollider2D>();
        box.SetActive(false);
        return box.AddComponent<T>();
    }

    /// <summary>
    /// Sets a field by name on the target or on the nearest base type that declares it, such as
    /// "activeAI" or "tier", which the tests set on Enemy subclasses. If no type in the chain
    /// declares it, the walk reaches object's null base type and throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, Any) == null) type = type.BaseType;
        type.GetField(field, Any).SetValue(target, value);
    }

    /// <summary>Plays the physics' part: a trigger message to the component, as Unity sends it.</summary>
    static void Touch(Component target, Component other)
    {
        // Calls OnTriggerEnter2D by reflection with the other object's Collider2D, which can be a
        // private method. If the other object has no Collider2D, the message receives null.
        target.GetType().GetMethod("OnTriggerEnter2D", Any).Invoke(target, new object[] { other.GetComponent<Collider2D>() });
    }

    static Collider2D Body(PlayerController player)
    {
        // Uses the player's own collider when there is one and otherwise adds a box, so the
        // trigger messages always receive a player collider.
        return player.GetComponent<Collider2D>() ?? player.gameObject.AddComponent<BoxCollider2D>();
    }

    static float Hp(PlayerController player)
    {
        // Reads the private _currentHp; the unboxing cast expects the field to be a float.
        return (float)typeof(PlayerController).GetField("_currentHp", Any).GetValue(player);
    }

    /// <summary>A blow of the player's, as PlayerController.HitTarget deals it.</summary>
    static void Strike(Enemy enemy, float damage, float knockdown = 0f)
    {
        // Damage is applied before knockdown, in the same order as HitTarget; a knockdown of 0
        // adds nothing.
        enemy.HitDam(damage);
        enemy.EnemyKnockdown(knockdown);
    }

    /// <summary>
    /// Checks the condition before each frame and returns at the first frame where it holds,
    /// without stepping further. With a FrameTime of 0.02, a one-second wait allows 50 frames and
    /// checks once more after the last one.
    /// </summary>
    static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds / EngineLoop.FrameTime; i++)
        {
            if (condition()) return true;
            EngineLoop.Step(1);
        }
        return condition();
    }

    /// <summary>Spawns the enemy of this type as a wave does: from EnemyManager's list, placed, turned to its target.</summary>
    static T Spawn<T>(EnemyType type, GameObject prefab, float x) where T : Enemy
    {
        var manager = EnemyManager.Instance;
        while (manager.Enemies.Count <= (int)type) manager.Enemies.Add(null);
        manager.Enemies[(int)type] = prefab.transform;
        var enemy = manager.SpawnEnemy((int)type).GetComponent<T>();
        enemy.transform.position = new Vector3(x, 0);
        // Facing is updated after the move, so the enemy faces its target from x rather than from
        // where it spawned.
        enemy.UpdateFacing();
        // Counts the enemy into the wave as a wave spawn would; a kill brings the count back to 0,
        // as the drop test shows.
        GameController.NumberOfEnermyOfWave++;
        EngineLoop.Step(1);
        return enemy;
    }

    /// <summary>Enemy2, the shield bearer: its strike's hit box turns on at the "EndAttack" event.</summary>
    static GameObject ShieldBearer()
    {
        var prefab = Prefab("Enemy2", typeof(Enemy2Controller), typeof(EnemyMove2));
        var enemy = prefab.GetComponent<Enemy2Controller>();
        enemy.EType = EnemyType.Enemy2;
        HitBox<EnemyAttackTrigger>(enemy.TriggerAttack1).Controller = enemy;
        // The event relay sits on the skeleton's GameObject and is given both the skeleton and the
        // controller. Its EndAttack name matches the key placed 0.4 s into the 0.8 s "Attack_01".
        var events = enemy.Ani.Ani.gameObject.AddComponent<Enemy2AnimationTrigger>();
        events.SpineAni = enemy.Ani.Ani;
        events.E2Controller = enemy;
        events.EndAttack = "EndAttack";
        Animation(enemy.Ani.Ani, "Attack_01", 0.8f, ("EndAttack", 0.4f));
        return prefab;
    }

    /// <summary>Enemy10, the plain swordsman (it strikes from the ground, which no cast finds here): its blade's hit box.</summary>
    static GameObject Swordsman()
    {
        var prefab = Prefab("Enemy10", typeof(Enemy10Controller), typeof(EnemyMove));
        var enemy = prefab.GetComponent<Enemy10Controller>();
        enemy.EType = EnemyType.Enemy10;
        HitBox<Enemy10AttackTrigger>(enemy.TriggerAttack1).Controller = enemy;
        return prefab;
    }

    [Fact]
    public void AnEnemyTurnsToThePlayerLeapsAtHimAndStrikesOnItsAttackEventOnceHeIsInReach()
    {
        var player = Play();
        var enemy = Spawn<Enemy2Controller>(EnemyType.Enemy2, ShieldBearer(), 8f);

        // Starting at x = 8 with the player at the origin, the bearer closes in and halts between
        // 5 and 5.5, still short of reach and not yet attacking.
        Boot.Wait(2.5f);
        Assert.True(enemy.Move.IsFacingLeft);
        Assert.InRange(enemy.transform.position.x, 5f, 5.5f);
        Assert.False(enemy.State.IsNearTarget);
        Assert.NotEqual("Attack_01", enemy.Ani.Ani.AnimationName);

        // Placing the player one unit to its left puts him in reach, so its hit box should switch
        // on within a second.
        player.transform.position = enemy.transform.position + Vector3.left;
        var hp = Hp(player);
        Assert.True(Until(() => enemy.TriggerAttack1.activeSelf, 1f));
        Assert.Equal("Attack_01", enemy.Ani.Ani.AnimationName);
        Touch(enemy.TriggerAttack1.GetComponent<EnemyAttackTrigger>(), Body(player));
        Assert.Equal(hp - enemy.Damage1, Hp(player), 3);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void AKilledEnemyDropsItsSoulsAndExperienceAndLeavesTheWave()
    {
        Play();
        var enemy = Spawn<Enemy10Controller>(EnemyType.Enemy10, Swordsman(), 3f);
        var items = ItemManager.Instance.transform;

        // A 1000 blow far exceeds its health, so one strike kills it.
        Strike(enemy, 1000f);

        Assert.False(enemy.IsLive);
        Assert.False(enemy.gameObject.activeInHierarchy);
        Assert.Contains(items.GetComponentsInChildren<TMPro.TextMeshPro>(), t => t.text == "-1000");
        Assert.Equal(0, GameController.NumberOfEnermyOfWave);
        Assert.Equal(1, GameController.NumEnemiesKilled);
        Assert.Equal(55, GameController.Score);
        var drops = items.GetComponentsInChildren<Coin>();
        Assert.Equal(2, drops.Count(c => !(c is Exp)));
        Assert.Single(drops.OfType<Exp>());
        // Every drop lands at the spot where the enemy died, (3, 0).
        Assert.All(drops, c => Assert.Equal(new Vector3(3, 0), c.transform.position));
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void TheShieldBearerTakesNoHarmFromTheFrontAndABlowFromBehindStrikesOnce()
    {
        var player = Play();
        var enemy = Spawn<Enemy2Controller>(EnemyType.Enemy2, ShieldBearer(), 3f);
        Boot.Wait(1.5f);
        Assert.True(enemy.Move.IsFacingLeft);

        // At x = 3 facing left, the bearer has the player at the origin in front of it, so this
        // blow is blocked.
        Strike(enemy, 10f);
        Assert.Equal(enemy.MaxHP, enemy.CurrentHp);

        // At x = 4 the player stands behind it, and the same blow lands in full once.
        player.transform.position = new Vector3(4, 0);
        Strike(enemy, 10f);
        Assert.Equal(enemy.MaxHP - 10f, enemy.CurrentHp, 3);
        Assert.True(enemy.IsLive);
    }

    [Fact]
    public void TwoShieldBearersApartEachKeepTheAllyBesideThemImmortal()
    {
        Play();
        // One bearer prefab serves both spawns.
        var bearer = ShieldBearer();
        var enemies = new Enemy[]
        {
            Spawn<Enemy2Controller>(EnemyType.Enemy2, bearer, 3f), Spawn<Enemy10Controller>(EnemyType.Enemy10, Swordsman(), 4f),
            Spawn<Enemy2Controller>(EnemyType.Enemy2, bearer, 13f), Spawn<Enemy10Controller>(EnemyType.Enemy10, Swordsman(), 14f),
        };
        // The enemies go into the current scene's list, which is where the bearers look for
        // allies.
        SceneInforObj.CurScene.Enemies.AddRange(enemies);

        // A frame of both bearers' AI: each guards the ally beside it and lets go of those far from it.
        Set(enemies[0], "activeAI", true);
        Set(enemies[2], "activeAI", true);
        EngineLoop.Step(1);
        // Each swordsman is one unit from its own bearer and ten or more from the other one.
        Assert.True(enemies[1].Immortal);
        Assert.True(enemies[3].Immortal);
    }

    [Fact]
    public void TheThrowerThrowsNoMoreWhileItsShotIsOutAndItsCooldownRuns()
    {
        Play();
        var thrower = Spawn<Enemy8Controller>(EnemyType.Enemy8, Resources.Load<GameObject>("Enemies/Enemy8"), 1f);
        int throws = 0;
        // The counter increases on every Spine event the thrower's animation fires, and each throw
        // counts as one.
        thrower.Ani.Ani.state.Event += (track, e) => throws++;

        Assert.True(Until(() => throws == 1, 3f));
        // Three more seconds pass without a second event while the first shot and the cooldown
        // last.
        Boot.Wait(3f);
        Assert.Equal(1, throws);
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void BlowsAddUpToAKnockdownThatTheEnemyGetsUpFrom()
    {
        Play();
        var enemy = Spawn<Enemy10Controller>(EnemyType.Enemy10, Swordsman(), 3f);

        // Two 10-point knockdowns are not enough; the third one reaches the threshold, knocks the
        // enemy down and resets the counter to 0.
        enemy.EnemyKnockdown(10f);
        enemy.EnemyKnockdown(10f);
        Assert.False(enemy.State.IsTakeHit);
        enemy.EnemyKnockdown(10f);
        Assert.True(enemy.State.IsTakeHit);
        Assert.Equal("Knockdown", enemy.Ani.Ani.AnimationName);
        Assert.Equal(0f, enemy.KnockdownPoint);

        // It is still down at 1.2 s and back up by 1.4 s, idle and able to move again.
        Boot.Wait(1.2f);
        Assert.True(enemy.State.IsTakeHit);
        Boot.Wait(0.2f);
        Assert.False(enemy.State.IsTakeHit);
        Assert.Equal("Idle", enemy.Ani.Ani.AnimationName);
        Assert.True(enemy.Move.enabled);
    }

    [Fact]
    public void TheShippedTrapKillsTheEnemyThatRunsIntoItDroppingItsSoulsAtThePlayerAndHurtsThePlayerByAFifth()
    {
        var player = Play();
        var enemy = Spawn<Enemy10Controller>(EnemyType.Enemy10, Swordsman(), 3f);
        var trap = Object.Instantiate(Resources.Load<GameObject>("MapObjects/Trap")).GetComponent<ObstacleDam>();
        Assert.True(trap.GetComponent<BoxCollider2D>().isTrigger);

        // The enemy is passed whole; Touch uses its prefab's BoxCollider2D.
        Touch(trap, enemy);
        Assert.False(enemy.IsLive);
        Assert.All(ItemManager.Instance.GetComponentsInChildren<Coin>(), c => Assert.Equal(player.transform.position, c.transform.position));

        var hp = Hp(player);
        Touch(trap, Body(player));
        // The trap takes a fifth of the player's current health: 100 becomes 80.
        Assert.Equal(hp * 0.8f, Hp(player), 3);
    }

    [Fact]
    public void TheSoulsBoosterDoublesTheSoulsAndAHigherTierDropsMoreExperience()
    {
        Play();
        var prefab = Swordsman();
        // The tier is set on the prefab, so the spawned copy carries it.
        Set(prefab.GetComponent<Enemy>(), "tier", 3);
        GameController.SoulsBooster = true;
        Strike(Spawn<Enemy10Controller>(EnemyType.Enemy10, prefab, 3f), 1000f);
        var drops = ItemManager.Instance.GetComponentsInChildren<Coin>();
        // The booster doubles the two souls of the drop test to 4, and tier 3 drops 5 experience
        // instead of 1.
        Assert.Equal(4, drops.Count(c => !(c is Exp)));
        Assert.Equal(5, drops.OfType<Exp>().Count());
    }

    [Fact]
    public void TheStoryBossSweepsDropsHandsSummonsAndCrossesThenAddsMissilesBelowSevenTenths()
    {
        // The level's arena, where the player starts: its first wave beaten, the boss comes.
        var player = Play();
        var arena = MapManager.Instance.SceneInforObjs[0];
        Boot.Wait(1.5f);
        // Huge blows clear the first wave, and the boss arrives a second later.
        foreach (var enemy in arena.Enemies.ToArray()) Strike(enemy, 1e6f);
        Boot.Wait(1f);
        var boss = (Boss2Controller)arena.Enemies.Single();
        // The boss takes no harm right after it appears.
        boss.HitDam(100f, false);
        Assert.Equal(boss.MaxHP, boss.CurrentHp);

        bool laser = false, missiles = false;
        Boss2Hand hand = null;
        // Until the boss reaches two units inside the left limit, records whether a laser ever
        // appeared under it, keeps the first hand found and notes any missile.
        Assert.True(Until(() =>
        {
            laser |= boss.GetComponentInChildren<Boss2Lazer>() != null;
            hand = hand ?? EnemyManager.Instance.BulletSpawner.GetComponentInChildren<Boss2Hand>();
            missiles |= EnemyManager.Instance.BulletSpawner.GetComponentInChildren<Boss2Missle>() != null;
            return boss.transform.position.x <= PlayerController.LimitLeftPos + 2;
        }, 40f));
        Assert.True(laser);
        Assert.NotNull(hand);
        Assert.False(missiles);
        // Its contact box, back on since its landing, stays on.
        Assert.True(boss.TriggerDam.activeSelf);
        // A wave count above 1 shows that the boss summoned allies.
        Assert.True(GameController.NumberOfEnermyOfWave > 1);
        var hp = Hp(player);
        Touch(hand, Body(player));
        Assert.Equal(hp - Boss2Controller.HandDam, Hp(player), 3);

        // Only nine tenths of the blow land: 2000 removes 1800.
        boss.HitDam(2000f, false);
        Assert.Equal(boss.MaxHP - 1800f, boss.CurrentHp, 3);
        // After that blow, missiles come two at a time.
        Assert.True(Until(() => EnemyManager.Instance.BulletSpawner.GetComponentsInChildren<Boss2Missle>().Length == 2, 40f));
        Assert.Empty(Boot.Errors);
    }

    [Fact]
    public void TheMiniBossSwingsAndSendsTornadoesThenBelowHalfHealthAGroundWaveOfHarderSegments()
    {
        var player = Play();
        var boss = EnemyManager.Instance.SpawnMiniBoss((int)MiniBossType.MiniBoss5).GetComponent<MiniBoss5Controller>();
        boss.transform.position = new Vector3(2, 0);
        boss.UpdateFacing();
        // Damage3 is 48 once StartBoss has run.
        boss.StartBoss(3.3f, 2f);
        Assert.Equal(48f, boss.Damage3);
        // Passing true lets the search find hit boxes that are currently inactive.
        var strike = boss.GetComponentsInChildren<EnemyAttackTrigger>(true).First(t => t.TriggerIndex == 0);
        var stamp = boss.GetComponentsInChildren<EnemyAttackTrigger>(true).First(t => t.TriggerIndex == 2);

        var hp = Hp(player);
        Assert.True(Until(() => strike.gameObject.activeSelf, 20f));
        Touch(strike, Body(player));
        Assert.Equal(hp - boss.Damage1, Hp(player), 3);
        EffectAsBullet tornado = null;
        Assert.True(Until(() => (tornado = EffectManager.Instance.GetComponentInChildren<EffectAsBullet>()) != null, 20f));
        Assert.Equal(boss.Damage2, tornado.damage);
        // With the boss at x = 2 and the player at the origin, the tornado travels left.
        Assert.True(tornado.Velocity.x < 0);
        // The tornado is an effect, not a bullet, so no bullet is out yet.
        Assert.Null(EnemyManager.Instance.BulletSpawner.GetComponentInChildren<EnemyBullet>());

        // A hit only lands once the boss allows damage; as with the story boss, 1000 removes 900.
        Assert.True(Until(() => boss.CanHitDam, 6f));
        boss.HitDam(1000f, false);
        Assert.Equal(boss.MaxHP - 900f, boss.CurrentHp, 3);
        Assert.True(Until(() => stamp.gameObject.activeSelf, 20f));
        // Divides each live bullet's damage by Damage3 and sorts the distinct ratios. With Damage3
        // at 48, segments of 48, 96, 144, 192 and 240 give 1 to 5.
        Func<float[]> segments = () => EnemyManager.Instance.BulletSpawner.GetComponentsInChildren<EnemyBullet>()
            .Select(b => b.damage / boss.Damage3).Distinct().OrderBy(d => d).ToArray();
        Assert.True(Until(() => segments().Length == 5, 2.5f));
        Assert.Equal(new[] { 1f, 2f, 3f, 4f, 5f }, segments());
        Assert.Empty(Boot.Errors);
    }

    /// <summary>It wanders between the player and the gate on its side; the blank scene's gates stand at the origin.</summary>
    [Fact]
    public void AFlyingEnemyFliesAtThePlayerFacingTheWayItGoes()
    {
        Play();
        // The prefab gets a flying motor in place of a walking one.
        var prefab = Prefab("Enemy4", typeof(Enemy4Controller), typeof(EnemyFly));
        var flyer = prefab.GetComponent<Enemy4Controller>();
        flyer.EType = EnemyType.Enemy4;
        Object.DestroyImmediate(flyer.Move.gameObject);   // a flyer has no walking motor; the blank scene gave its Move field one
        var enemy = Spawn<Enemy4Controller>(EnemyType.Enemy4, prefab, 8f);

        Boot.Wait(1f);
        // After a second it is near x = 5, facing left, with its scale flipped to -1.
        Assert.InRange(enemy.transform.position.x, 4.7f, 5.3f);
        Assert.True(enemy.MoveFly.IsFacingLeft);
        Assert.Equal(-1f, enemy.transform.localScale.x);
        Boot.Wait(2f);
        // Two seconds later it has gone past the player, toward the gates at the origin.
        Assert.InRange(enemy.transform.position.x, -1f, 0f);
    }

    [Fact]
    public void TheSwordsmansBladeHurtsThePlayerItTouchesAndNothingElse()
    {
        var player = Play();
        var enemy = Spawn<Enemy10Controller>(EnemyType.Enemy10, Swordsman(), 3f);
        var blade = enemy.TriggerAttack1.GetComponent<Enemy10AttackTrigger>();
        var hp = Hp(player);

        // Touching the enemy's own collider leaves the player's health unchanged.
        Touch(blade, enemy);
        Assert.Equal(hp, Hp(player));
        Touch(blade, Body(player));
        Assert.Equal(hp - enemy.Damage1, Hp(player), 3);
    }

    [Fact]
    public void AnEnemysShotIsPutAwayWhenItReachesTheMapsLimit()
    {
        Play();
        var shot = EnemyManager.Instance.SpawnBullet3().GetComponent<EnemyBullet>();
        // The collider's layer makes this object the map limit for the shot.
        var limit = new GameObject("Limit", typeof(BoxCollider2D)) { layer = LayerMask.NameToLayer("Limit") };

        // The shot ends up inactive, not destroyed.
        Touch(shot, limit.transform);
        Assert.False(shot.gameObject.activeSelf);
    }
}
