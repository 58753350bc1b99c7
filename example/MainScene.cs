// The game's one scene, as the engine would load it: the root objects that the scripts expect to find,
// with blank art; by hand only what no type can tell, such as which component each prefab carries.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using PathologicalGames;

public static class MainScene
{
    /// <summary>The root components, in the order their objects wake.</summary>
    static readonly Type[] Roots =
    {
        typeof(EventSystem), typeof(SoundController), typeof(GameData), typeof(GameResources), typeof(DataBanHao),
        typeof(DailyQuestStatitic), typeof(PublicUiConfig), typeof(BackButtonController), typeof(UIManager),
        typeof(MapManager), typeof(GameController), typeof(CameraController), typeof(EffectManager),
        typeof(ItemManager), typeof(EnemyManager), typeof(PlayerBulletManager), typeof(PlayerController),
        typeof(TopMenu), typeof(PageManager),
    };

    /// <summary>Loads the scene and wakes its objects; the frame loop then starts them.</summary>
    public static GameObject[] Load()
    {
        return EngineLoop.LoadScene(SetUp, Roots);
    }

    static void SetUp(GameObject[] roots)
    {
        new GameObject("Backgrounds");
        new GameObject("BgObjects");
        var itemPool = new GameObject("IT");
        itemPool.AddComponent<SpawnPool>();

        var pages = Find<PageManager>(roots);
        pages.SettingPrefab = Prefab<SettingPage>();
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
    }

    static T Find<T>(GameObject[] roots) where T : Component
    {
        foreach (var go in roots)
        {
            var c = go.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    static GameObject Prefab<T>() where T : Component
    {
        return EngineLoop.Prefab(typeof(T).Name, typeof(T));
    }

    /// <summary>Sets a private serialized field, as the scene file would.</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
