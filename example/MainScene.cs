// The game's one scene, as the engine would load it: the root objects that the scripts expect to find,
// with blank art; by hand only what no type can tell, such as which component each prefab carries.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sydelio.Common;
using UnityEngine.UI;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Com.LuisPedroFonseca.ProCamera2D;
using PathologicalGames;
using Spine.Unity;
using Spine.Unity.Modules;
using Object = UnityEngine.Object;

public static partial class MainScene
{
    /// <summary>The root objects with the components each carries, in the order they wake.</summary>
    static readonly Type[][] Roots =
    {
        new[] { typeof(EventSystem) },
        new[] { typeof(SoundController) },
        new[] { typeof(GameData) },
        new[] { typeof(GameResources) },
        new[] { typeof(DataBanHao) },
        new[] { typeof(DailyQuestStatitic) },
        new[] { typeof(PublicUiConfig) },
        new[] { typeof(BackButtonController) },
        new[] { typeof(UIManager) },
        new[] { typeof(MapManager) },
        new[] { typeof(GameController) },
        new[] { typeof(Camera), typeof(CameraController), typeof(ProCamera2D), typeof(ProCamera2DNumericBoundaries), typeof(ProCamera2DForwardFocus),
                typeof(ProCamera2DLimitDistance), typeof(ProCamera2DShake), typeof(ProCamera2DTriggerBoundaries), typeof(ProCamera2DTriggerZoom) },
        new[] { typeof(EffectManager), typeof(SpawnPool) },
        new[] { typeof(ItemManager) },
        new[] { typeof(EnemyManager), typeof(SpawnPool), typeof(SpawnPool) },
        new[] { typeof(PlayerBulletManager), typeof(SpawnPool) },
        new[] { typeof(PlayerController), typeof(PlayerInput), typeof(Rigidbody2D) },
        new[] { typeof(TopMenu) },
        new[] { typeof(BtnSpinController), typeof(LocalCountDown), typeof(Animator) },
        new[] { typeof(PageManager) },
        new[] { typeof(RecommendCombo) },
    };

    /// <summary>The heroes, by hero id: each is a child of the player.</summary>
    static readonly Type[] Heroes =
    {
        typeof(Player1Attack), typeof(Player2Attack), typeof(Player3Attack), typeof(Player4Attack),
        typeof(Player5Attack), typeof(Player6Attack), typeof(Player7Attack),
    };

    /// <summary>The components that an object carrying the key's class has beside it in the scene and its prefabs.</summary>
    static readonly Dictionary<Type, Type[]> Beside = new Dictionary<Type, Type[]>
    {
        { typeof(Luckyspin), new[] { typeof(CanvasGroup) } },
        { typeof(BlackLoading), new[] { typeof(CanvasGroup) } },
        { typeof(FightNotify), new[] { typeof(CanvasGroup) } },
        { typeof(NewComboNotify), new[] { typeof(CanvasGroup) } },
        { typeof(NoelOfferPopup), new[] { typeof(CanvasGroup) } },
        { typeof(PackagePage), new[] { typeof(CanvasGroup) } },
        { typeof(SpecialPackPanel), new[] { typeof(CanvasGroup) } },
        { typeof(StarterPack), new[] { typeof(CanvasGroup) } },
        { typeof(DebugPage), new[] { typeof(HUDFPS) } },
        { typeof(Coin), new[] { typeof(SpriteRenderer), typeof(Rigidbody2D) } },
        { typeof(Indicator), new[] { typeof(SpriteRenderer) } },
        { typeof(TempStair), new[] { typeof(SpriteRenderer) } },
        { typeof(EnemyBoom), new[] { typeof(Animator) } },
        { typeof(ScrollMesh), new[] { typeof(MeshRenderer) } },
        { typeof(SawControl), new[] { typeof(DOTweenPath) } },
        { typeof(UIHUDPopup), new[] { typeof(Text) } },
        { typeof(IEFadeImage), new[] { typeof(Image) } },
        { typeof(RaycastMask), new[] { typeof(Image) } },
        { typeof(PlayerAttackTriggerFollowEffect), new[] { typeof(EffectMove) } },
    };

    /// <summary>Loads the scene and wakes its objects; the frame loop then starts them.</summary>
    public static GameObject[] Load()
    {
        return EngineLoop.LoadScene(SetUp, Roots);
    }

    static void SetUp(GameObject[] roots)
    {
        foreach (var root in roots) AddBeside(root);
        new GameObject("Backgrounds");
        new GameObject("BgObjects");
        new GameObject("IT").AddComponent<SpawnPool>();
        Find<Camera>(roots).tag = "MainCamera";

        var player = Find<PlayerController>(roots);
        player.tag = "P";
        Find<ProCamera2D>(roots).AddCameraTarget(player.transform);   // the camera follows the player
        player.GroundMask = 1 << LayerMask.NameToLayer("Ground");
        var heroes = new PlayerAttackBase[Heroes.Length];
        for (int i = 0; i < Heroes.Length; i++)
        {
            var prefab = EngineLoop.Prefab("Player" + (i + 1), typeof(SkeletonAnimation), typeof(SkeletonGhost), Heroes[i], typeof(PlayerAnimationTrigger));
            var trigger = prefab.GetComponent<PlayerAnimationTrigger>();
            trigger.Cancel = "Cancel";
            trigger.End = "End";
            trigger.Dam = "Dam";
            trigger.Step = "Step";
            var hero = Object.Instantiate(prefab, player.transform);
            heroes[i] = (PlayerAttackBase)hero.GetComponent(Heroes[i]);
        }
        Set(player, "_heroes", heroes);
        Child(((Player4Attack)heroes[3]).Trail, "Trail", typeof(TrailRenderer));
        ((Player5Attack)heroes[4]).Player5Ulti = Prefab<PlayerCicleCastCheck>();
        // The combo hints over the fight: one row for each combo, in RecommendCombo's order.
        foreach (var name in new[] { "XXX", "DX", "XXH", "XXD", "XH" }) Child(Find<RecommendCombo>(roots).transform, name, typeof(ShowComboSelected));
        Find<SoundController>(roots).BackGroundMap = new[] { new SoundController.Sound() };
        Find<SoundController>(roots).BackGroundFight = new[] { new SoundController.Sound() };

        // The scene's map and intro lists, as GameData's inspector button fills them.
        Find<GameData>(roots).UpdateResourcesData();
        // The Berserker's ultimate: a trigger that strikes what it overlaps, back to the pool after its life.
        var ulti2 = Prefab<AutoDestroyObj>();
        ulti2.AddComponent<Player2Ulti>();
        ulti2.AddComponent<BoxCollider2D>().isTrigger = true;
        Find<PlayerBulletManager>(roots).Player2UltiPrefab = ulti2;
        Find<MapManager>(roots).Black.SetActive(false);   // the ultimates' black background shows while one plays
        // The adventure map's background pieces are spawned from a sprite prefab, not a point of the generator.
        Find<RandomMapGenerator>(roots).backgroundPrefab = Prefab<SpriteRenderer>().transform;
        Find<PlayerBulletManager>(roots).Player1SkillStartPrefab = Prefab<Player1Ulti>();
        Find<EffectManager>(roots).DashTrigger = Prefab<PlayerAttackTriggerFollowEffect>().transform;
        // What the enemies spawn: their hp bar, and the souls, experience and hit numbers they drop.
        Find<EnemyManager>(roots).EnemyHpBar = Prefab<EnemyHpBar>();
        var items = Find<ItemManager>(roots);
        // Each soul the enemies drop is worth one.
        foreach (var coin in new[] { "_coin1", "_coin2" })
        {
            var soul = Prefab<Coin>();
            soul.GetComponent<Coin>().Value = 1;
            Set(items, coin, soul);
        }
        Set(items, "_exp", Prefab<Exp>());
        Set(items, "_hpUp", Prefab<TMPro.TextMeshPro>());
        Set(Find<MainMenuPage>(roots), "backgrounds", new[] { new Sprite() });

        var pages = Find<PageManager>(roots);
        pages.Black.AddComponent<Image>();   // fades in when a story boss dies
        pages.SettingPrefab = Prefab<SettingPage>();
        pages.SettingPrefab.GetComponent<SettingPage>().Credit.SetActive(false);   // the credits open from their button
        pages.ShopPrefab = Prefab<ShopPage>();
        pages.UpgradePrefab = Prefab<UpgradePage>();
        pages.PopupNotEnoughCoinPrefab = Prefab<PopupNotEnoughCoin>();
        pages.PopupNotEnoughCoinPrefab2 = Prefab<PopupNotEnoughCoin2>();
        pages.PopupBuyConfirmPrefab = Prefab<PopupBuyConfirm>();
        pages.EndLessPrefab = Prefab<EndlessModeGroup>();
        pages.DefencePrefab = Prefab<DefenseModeGroup>();
        pages.DebugPrefab = Prefab<DebugPage>();
        pages.TryFinishPrefab = Prefab<TryFinishPage>();
        pages.NoelOfferPrefab = Prefab<NoelOfferPopup>();
        pages.PackagePrefab = Prefab<PackagePage>();
        pages.GiftCodePagePrefab = Prefab<GiftCodePage>();
        pages.PlayerProfilePrefab = Prefab<PlayerProfile>();

        SetUpMenus(roots);
        SetUpProgress(roots);
        SetUpShopping(roots);
        SetUpFight(roots);
    }

    /// <summary>The menu pages' scene content: title, zones, level select, hero choice, shop, packs (MainScene.Menus.cs).</summary>
    static partial void SetUpMenus(GameObject[] roots);

    /// <summary>The progression pages' scene content: daily login, quests, events, wheel, achievements, titles (MainScene.Progress.cs).</summary>
    static partial void SetUpProgress(GameObject[] roots);

    /// <summary>The shop's, upgrades' and packs' buttons and objects (MainScene.Shop.cs).</summary>
    static partial void SetUpShopping(GameObject[] roots);

    /// <summary>The fight's buttons, objects, prefabs and waves (MainScene.Fight.cs).</summary>
    static partial void SetUpFight(GameObject[] roots);

    static T Find<T>(GameObject[] roots) where T : Component
    {
        foreach (var go in roots)
        {
            var c = go.GetComponentInChildren<T>(true);
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>Makes the named objects of a path under parent that are not there yet; the last carries the components.</summary>
    static GameObject Child(Transform parent, string path, params Type[] components)
    {
        foreach (var name in path.Split('/'))
        {
            var next = parent.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(parent, false);
            }
            parent = next;
        }
        foreach (var t in components) parent.gameObject.AddComponent(t);
        EngineLoop.FillReferences(parent.gameObject);
        return parent.gameObject;
    }

    /// <summary>A button of the scene (with any more components beside it) whose click entry is the given method.</summary>
    static Button WiredButton(Transform parent, string name, UnityEngine.Events.UnityAction click, params Type[] more)
    {
        var button = Child(parent, name, new[] { typeof(Button), typeof(Image) }.Concat(more).ToArray()).GetComponent<Button>();
        button.onClick.AddPersistentListener(click);
        return button;
    }

    /// <summary>A button of a prefab (it does not wake) whose click entry, where given, is the given method.</summary>
    static Button PrefabButton(Transform parent, string path, UnityEngine.Events.UnityAction click = null)
    {
        var button = PrefabPart(parent, path, typeof(Button), typeof(Image)).GetComponent<Button>();
        if (click != null) button.onClick.AddPersistentListener(click);
        return button;
    }

    static GameObject Prefab<T>() where T : Component
    {
        var prefab = EngineLoop.Prefab(typeof(T).Name, typeof(T));
        AddBeside(prefab);
        return prefab;
    }

    static void AddBeside(GameObject root)
    {
        foreach (var c in root.GetComponentsInChildren<Component>(true))
            foreach (var pair in Beside)
                if (pair.Key.IsInstanceOfType(c))
                    foreach (var t in pair.Value)
                        if (c.GetComponent(t) == null) c.gameObject.AddComponent(t);
    }

    /// <summary>Sets a private serialized field, as the scene file would.</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
