// The fight's part of the scene: the modes' play, difficulty and back buttons and the defense tower carousel,
// survival's and defense's waves, the enemies EnemyManager spawns, the player's pickup detection, the defense tower,
// the adventure run's slot machine TV and its popup's slots, the fight page's health-kit button, the not-enough-gems
// popup's OK button and the debug page. Only what no type can tell: names, which component an object carries, tags,
// the waves, and the buttons' click entries of the scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void SetUpFight(GameObject[] roots)
    {
        var pages = Find<PageManager>(roots);
        var zone = pages.ZonePage;
        // The adventure mode's button sits on the mode list beside survival and defense; each mode's menu has its
        // play button (defense's is its next button, which only an owned tower enables).
        WiredButton(zone.ModeGroupObj.transform, "BtnAdventure", zone.ButtonAdventureClick);
        var survival = zone.EndlessOptionObj.GetComponent<EndlessModeGroup>();
        WiredButton(survival.transform, "BtnPlay", survival.ButtonPlayClick);
        var defense = zone.DefenseModeGroup;
        defense.BtnNext.onClick.AddPersistentListener(defense.ButtonPlayClick);
        zone.AdventureGroup.BtnPlay.onClick.AddPersistentListener(zone.AdventureGroup.ButtonPlayClick);
        // Survival's and defense's difficulty arrows (NORMAL or HARD); defense's and adventure's back to the mode list.
        WiredButton(survival.transform, "ButtonNextOptionClick", survival.ButtonNextOptionClick);
        WiredButton(survival.transform, "ButtonBackOptionClick", survival.ButtonBackOptionClick);
        WiredButton(defense.transform, "ButtonNextOptionClick", defense.ButtonNextOptionClick);
        WiredButton(defense.transform, "ButtonBackOptionClick", defense.ButtonBackOptionClick);
        WiredButton(defense.transform, "OnButtonBackClick", defense.OnButtonBackClick);
        WiredButton(zone.AdventureGroup.transform, "OnButtonBackClick", zone.AdventureGroup.OnButtonBackClick);

        // The tower cards: the template is the carousel's first child, and its clones follow it in the towers' order
        // (the carousel points CurChoose at the focused card); its arrows turn it.
        Replace(defense.ScrollLoop, "CurChoose", null);
        WiredButton(defense.transform, "NextItemClick", defense.ScrollLoop.NextItemClick);
        WiredButton(defense.transform, "BackItemClick", defense.ScrollLoop.BackItemClick);
        var card = Child(defense.ScrollLoop.transform, "Tower", typeof(TowerStartItem), typeof(Button), typeof(Image));
        Child(card.transform, "Name", typeof(Text));
        Child(card.transform, "Icon", typeof(Image));
        Child(card.transform, "Buy/Content", typeof(Text));
        Child(card.transform, "ComSoon").SetActive(false);
        Replace(defense, "TowerItemPrefab", card);

        // The enemies the waves and summons spawn by type (no Enemy2 ships: its slot stays empty), the adventure
        // mini-bosses by their type, and the bosses a boss wave names by its entry's type.
        var enemies = Find<EnemyManager>(roots);
        foreach (var type in new[] { "Enemy1", null, "Enemy3", "Enemy4", "Enemy5", "Enemy6", "Enemy7", "Enemy8" })
            enemies.Enemies.Add(type == null ? null : Resources.Load<Transform>("Enemies/" + type));
        for (var type = MiniBossType.MiniBoss1; type <= MiniBossType.MiniBoss7; type++)
            enemies.MiniBoss.Add(type == MiniBossType.MiniBoss5 || type == MiniBossType.MiniBoss7 ? Resources.Load<Transform>("Enemies/" + type) : null);
        enemies.Boss.Add(Resources.Load<Transform>("Enemies/Boss2"));
        // The gunner's (Enemy3's) and the flyer's (Enemy4's) shots, MiniBoss5's ground wave and tornado, and MiniBoss7's
        // ground wave.
        foreach (var bullet in new[] { "_enemy3Bullet", "_miniBoss3Bullet2", "_enemy4Bullet", "_miniBoss5BumpLine" }) Set(enemies, bullet, Prefab<EnemyBullet>().transform);
        Find<EffectManager>(roots).miniBoss5Tornado = Prefab<EffectAsBullet>().transform;
        Find<EffectManager>(roots).miniBoss1Wave = Prefab<EnemyBullet>().transform;
        // Survival's and defense's waves: two plain waves each.
        var game = Find<GameController>(roots);
        var defenseMode = (DefenseModeController)SceneField(game, "_defenseMode");
        foreach (var waves in new[] { (List<SceneInfor.Wave>)SceneField(game, "_endlessWaves"), defenseMode.Waves })
            foreach (var count in new[] { 2, 3 })
            {
                var wave = new SceneInfor.Wave();
                for (int i = 0; i < count; i++) wave.Enemies.Add(new SceneInfor.EnemyInfor { Type = EnemyType.Enemy1, Position = new Vector3(2 * i, 0, 0) });
                waves.Add(wave);
            }
        // The enemies look for the tower by its tag.
        defenseMode.CurTower.tag = Const.GameTag.TowerTag;

        // The player picks up the drops that come into its collect region.
        var detect = Find<PlayerController>(roots).CollectRegion.gameObject.AddComponent<PlayerItemDetect>();
        detect.BigRange = 3f;
        detect.SmallRange = 0.5f;

        // The adventure run's slot machine TV, which the player walks up to and taps; it starts over with each run.
        Child(((Component)SceneField(game, "_adventureMode")).transform, "TVRNG", typeof(Animator), typeof(BoxCollider2D), typeof(TVRNGOB));
        // Its popup's three slots, each selected and chosen with its button, and the fight page's icons of the three
        // enemy effects rolled.
        for (int i = 0; i < 3; i++)
        {
            pages.ChooseItemPopup.Items.Add(Child(pages.ChooseItemPopup.transform, "Slot" + i, typeof(ChooseItemSlot)).GetComponent<ChooseItemSlot>());
            pages.GamePage.RNGEnemyIcon.Add(Child(pages.GamePage.transform, "RNGEnemyIcon" + i, typeof(Image)).GetComponent<Image>());
        }

        // The fight page's "+N" for experience picked up, beside the combo hints it shows again at each start.
        var expText = Child(pages.GamePage.transform, "ExpCollected").AddComponent<DisplayExpCollected>();
        Set(expText, "panel", Find<RecommendCombo>(roots));
        EngineLoop.FillReferences(expText.gameObject);

        // The fight page's health-kit button.
        var kit = pages.GamePage.ButtonHpInGame;
        kit.gameObject.AddComponent<Image>();
        kit.gameObject.AddComponent<Button>().onClick.AddPersistentListener(kit.OnClick);

        // Too few gems to revive: the popup, saved hidden until it opens, and its OK, which hands back to the fight's popup.
        pages.PopupNotEnoughCoinPrefab2.SetActive(false);
        var notEnough = pages.PopupNotEnoughCoinPrefab2.GetComponent<PopupNotEnoughCoin2>();
        PrefabButton(notEnough.transform, "BtnOk", notEnough.ButtonOkClick);

        SetUpDebugPage(pages.DebugPrefab.GetComponent<DebugPage>());
    }

    /// <summary>The debug prefab: its show button, and the panel it shows, which holds the cheats' fields and buttons.</summary>
    static void SetUpDebugPage(DebugPage debug)
    {
        var show = debug.BtnShowDebug.AddComponent<Button>();
        debug.BtnShowDebug.AddComponent<Image>();
        show.onClick.AddPersistentListener(debug.OnButtonShowDebugClick);
        foreach (var field in new[] { "inputCurrencyValue", "btnAddSouls", "btnAddGems", "btnAddAll", "btnGotoLevel", "txtLevel", "txtWave" })
            ((Component)SceneField(debug, field)).transform.SetParent(debug.Group.transform, false);
        foreach (UnityAction handler in new UnityAction[]
                 {
                     debug.AddStar, debug.SetPlayerDamage, debug.SetLevelInAdventure, debug.SendDamageToAllEnemy, debug.KillAllEnemies,
                     debug.SetWin, debug.SetGameover, debug.SetImmortal, debug.GotoLastScene, debug.UnlockAllLevel, debug.FillMission,
                     debug.FillQuest, debug.ResetIntro, debug.ResetUpgradeWeapons, debug.ResetUpgradeArmors, debug.ShowFPS,
                     debug.ShowHideControl, debug.OnButtonHideDebugClick,
                 })
            PrefabButton(debug.Group.transform, handler.Method.Name, handler);
    }
}
