/*
 * Serves one shared background-sprite asset, loaded lazily from Resources and prepared once by
 * Init. Init sorts the Grass, Tower, Pipe and Stone lists by sprite width, narrowest first, so
 * GetMinSize can read entry 0 of a sorted list. GetRandom picks from whichever list is passed in,
 * and GetRandomTower picks from Tower2, which Init leaves in authored order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BackgroundSprite
{
    public Sprite sprite;
    public SpriteDrawMode drawMode;
}

[CreateAssetMenu(fileName = "RandomBackground", menuName = "Datas/MapData/RandomBackground")]
public class BackgroundData : ScriptableObject
{
    private const string path = "BackgroundData";

    private static BackgroundData instance;

    public static BackgroundData Instance
    {
        get
        {
            if (!instance)
            {
                // Resources.Load resolves the path inside a Resources folder; Init runs only on
                // this first load because the instance is cached afterwards.
                instance = Resources.Load<BackgroundData>(path);
                instance.Init();
            }
            return instance;
        }
    }

    public List<BackgroundSprite> Grass;
    public List<BackgroundSprite> Tower;
    public List<SpriteSlideMode> Tower2;
    public List<BackgroundSprite> Pipe;
    public List<BackgroundSprite> Stone;

    public List<GameObject> BackgroundUnderLayer;

    private void Init()
    {
        // Width is GetSizeSprite's pixel width divided by 100, so widths of 320, 150 and 200 px
        // sort to 1.5, 2.0, 3.2. A list with no entries is replaced by null.
        Grass = Grass.Count > 0 ? Grass.OrderBy(x => x.sprite.GetSizeSprite().x).ToList() : null;
        Tower = Tower.Count > 0 ? Tower.OrderBy(x => x.sprite.GetSizeSprite().x).ToList() : null;
        Pipe = Pipe.Count > 0 ? Pipe.OrderBy(x => x.sprite.GetSizeSprite().x).ToList() : null;
        Stone = Stone.Count > 0 ? Stone.OrderBy(x => x.sprite.GetSizeSprite().x).ToList() : null;
    }

    public BackgroundSprite GetRandom(List<BackgroundSprite> list)
    {
        // Int Random.Range excludes its upper bound, so the index runs from 0 to Count - 1.
        return list[Random.Range(0, list.Count)];
    }

    public float GetMinSize(List<BackgroundSprite> list)
    {
        return list[0].sprite.GetSizeSprite().x;
    }

    public SpriteSlideMode GetRandomTower()
    {
        return Tower2[Random.Range(0, Tower2.Count)];
    }
}
