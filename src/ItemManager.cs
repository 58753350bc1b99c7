using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

/// <summary>
/// Spawns the pickups enemies drop (souls and experience) and the floating numbers of hits and
/// heals, all from the item pool "IT". Collected and faded pickups come back under this object.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public enum CoinType
    {
        coin1,
        coin2,
        exp
    }

    public static ItemManager Instance;

    [SerializeField] private GameObject _coin1;
    [SerializeField] private GameObject _coin2;
    [SerializeField] private GameObject _exp;
    /// <summary>
    /// Carries a TextMeshPro.
    /// </summary>
    [SerializeField] private GameObject _hpUp;

    private void Awake()
    {
        Instance = this;
    }

    public Coin SpawnCoin(CoinType type = CoinType.coin1)
    {
        GameObject prefab = type == CoinType.coin1 ? _coin1 : type == CoinType.coin2 ? _coin2 : _exp;
        return PoolManager.Pools["IT"].Spawn(prefab.transform, transform).GetComponent<Coin>();
    }

    /// <summary>
    /// Shows value over the position, floating up for half a second: "-12" for a hit, "+5" for a
    /// heal.
    /// </summary>
    public void SpawnHpUp(Vector3 position, int value)
    {
        var pool = PoolManager.Pools["IT"];
        var number = pool.Spawn(_hpUp.transform, transform);
        number.position = position;
        number.GetComponent<TextMeshPro>().text = value > 0 ? "+" + value : value.ToString();
        // A run that stops meanwhile takes the number back with the rest of its items.
        number.DOMoveY(position.y + 1f, 0.5f).OnComplete(() => { if (pool.IsSpawned(number)) pool.Despawn(number); });
    }
}
