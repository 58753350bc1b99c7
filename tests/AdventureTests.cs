using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

public class AdventureTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    readonly ITestOutputHelper output;
    public AdventureTests(ITestOutputHelper o) { output = o; }
    void Dump(string at) { output.WriteLine("== " + at + ": " + string.Join("\n", Boot.Errors.GroupBy(e => e).Select(g => g.Count() + "x " + g.Key))); Boot.Errors.Clear(); }

    static GameObject Prefab(string name, EnemyType type, params Type[] components)
    {
        var prefab = EngineLoop.Prefab(name, components.Concat(new[] { typeof(Rigidbody2D), typeof(BoxCollider2D) }).ToArray());
        prefab.tag = "E";
        prefab.GetComponent<Enemy>().EType = type;
        return prefab;
    }

    [Fact]
    public void Scratch()
    {
        Boot.Start();
        Dump("boot");
        var group = PageManager.Instance.ZonePage.AdventureGroup;
        var data = group.Data;
        var prefabs = new[] { Prefab("Enemy1", EnemyType.Enemy1, typeof(Enemy1Controller), typeof(EnemyMove)), Prefab("Enemy2", EnemyType.Enemy2, typeof(Enemy2Controller), typeof(EnemyMove2)) };
        typeof(AdventureChapterData).GetField("enemies", Any).SetValue(data, prefabs.Select(p => p.GetComponent<Enemy>()).ToArray());
        output.WriteLine("same data? " + (data == ((AdventureModeController)typeof(GameController).GetField("_adventureMode", Any).GetValue(GameController.Instance)).Data));
        var bg = BackgroundData.Instance;
        Func<System.Collections.Generic.List<BackgroundSprite>> one = () => new System.Collections.Generic.List<BackgroundSprite> { new BackgroundSprite { sprite = new Sprite() } };
        bg.Grass = one(); bg.Tower = one(); bg.Pipe = one(); bg.Stone = one();
        bg.BackgroundUnderLayer = new System.Collections.Generic.List<GameObject> { EngineLoop.Prefab("Background1", typeof(SpriteRenderer)) };
        var adv0 = (AdventureModeController)typeof(GameController).GetField("_adventureMode", Any).GetValue(GameController.Instance);
        adv0.MapGenerator.backgroundPrefab = EngineLoop.Prefab("Sprite", typeof(SpriteRenderer)).transform;
        group.gameObject.SetActive(true);
        group.ButtonPlayClick();
        Boot.Wait(2f);
        Dump("menu");
        output.WriteLine(Host.Screen());
        PageManager.Instance.StartPage.OnButtonStartClick();
        Boot.Wait(2f);
        Dump("start");
        var adv = AdventureModeController.Instance;
        output.WriteLine("adv " + adv + " playing " + GameController.IsPlaying + " wave " + adv?.CurrentLevel + "/" + adv?.CurrentWave + " enemies " + adv?.Enemies.Count + " num " + GameController.NumberOfEnermyOfWave);
        output.WriteLine("grid " + adv.MapGenerator.gen.mapData.grid + " colliders " + adv.MapGenerator.GetComponents<EdgeCollider2D>().Length + " player " + GameController.PlayerTrans.position);
        for (int round = 0; round < 5; round++)
        {
            foreach (var e in adv.Enemies.ToArray()) { output.WriteLine(e.name + " " + e.EType + " live " + e.IsLive + " hp " + e.CurrentHp + "/" + e.MaxHP + " pos " + e.transform.position + " active " + e.gameObject.activeInHierarchy + " imm " + e.Immortal + " dodge " + e.CurrentDodge + " armor " + e.Armor+ " nse " + e.ImmortalAndNoStillEffect + " immRNG " + PlayerController.Instance.EnemyImmotalRNG); e.HitDam(100000, false, true); output.WriteLine(" -> live " + e.IsLive + " hp " + e.CurrentHp); }
            Boot.Wait(3f);
            Dump("kill " + round);
            output.WriteLine("level " + adv.CurrentLevel + " wave " + adv.CurrentWave + " enemies " + adv.Enemies.Count + " num " + GameController.NumberOfEnermyOfWave + " complete " + PageManager.Instance.GamePopup.PopupGameComplete.activeInHierarchy);
        }
    }
}
