/*
 * Loads game data assets from Resources on first access and caches each in a field, so later reads
 * skip the load. Every property returns its cached asset if set; otherwise it calls Load, stores
 * the result and returns it. A missing asset is logged and returns null, which leaves the field
 * null, so the next access tries to load again.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[RequireComponent(typeof(GameResourcesDifferentSysDeal))]
public class GameResources : SingletonFreeAlive<GameResources>
{
    private PlayerDatas playerDatas;
    private IDealDifferentSystemEvent<ScriptableObject, ScriptableObject> ievent;
    protected override void Awake()
    {
        // Fetched once in Awake from this same GameObject; it is null if no component of that type
        // is attached.
        ievent = transform.GetComponent<
            DifferentSystemBase<ScriptableObject, ScriptableObject>>();
    }

    public PlayerDatas PlayerDatas
    {
        get
        {
            if (playerDatas != null)
                return playerDatas;

            playerDatas = Load<PlayerDatas>("Datas/PlayerDatas/PlayerDatas");

            return playerDatas;
        }
    }

    public PlayerData GetPlayer(int id)
    {
        return PlayerDatas.GetPlayer(id);
    }

    private ComboData comboDatas;

    public ComboData ComboDatas
    {
        get
        {
            if (comboDatas != null)
                return comboDatas;

            comboDatas = Load<ComboData>("Datas/ComboData");

            return comboDatas;
        }
    }

    private ShopData shopData;

    public ShopData ShopData
    {
        get
        {
            if (shopData != null)
            {
                return shopData;
            }
            
            if(shopData == null) 
            { 
                // Android builds read a separate asset path, and all other platforms share the
                // Datas path.
                if (GameDefine.isAndroid)
                    shopData = Load<ShopData>("AddAssest/Android/ShopData_Andiord");
                else
                    shopData = Load<ShopData>("Datas/ShopData");
            }

            return shopData;
        }
    }

    private EnemyData enemyData;

    public EnemyData EnemyData
    {
        get
        {
            if (enemyData != null)
                return enemyData;

            enemyData = Load<EnemyData>("Datas/EnemyData");

            return enemyData;
        }
    }

    private T Load<T>(string path) where T : Object
    {
        var t = Resources.Load<T>(path);

        // Resources paths are relative to a Resources folder and carry no extension, so the log
        // message adds both back.
        if (t == null)
            Debug.LogErrorFormat("[GameResources] Cannot find {0} at path: Resources/{1}.asset", typeof(T), path);

        return t;
    }
}
