/*
 * Catalog asset holding every hero's PlayerData plus title and memory sprites, looked up by id or
 * rank.
 */
using System.Collections.Generic;
using UnityEngine;
using static Const;

[System.Serializable]
[CreateAssetMenu(fileName = "PlayerDatas", menuName ="Datas/RawData/PlayerDatas")]
public class PlayerDatas : ScriptableObject {

    [SerializeField]
    public List<PlayerData> Players = new List<PlayerData>();
    public Sprite[] DefendTitles;
    public Sprite[] AttackTitles;
    public Sprite[] PieceOfMemorys;

    public enum PlayerID
    {
        Swordman,
        Berserker,
        CityHunter,
        LightningBlade,
        LightBringer,
        ShadowLady,
        ShadowReaper,
    }
    
    public PlayerData GetPlayer(int id)
    {
        var pl = Players.Find(i => i.ID == id);
        if (pl == null)
            return null;

        return pl;
    }
    /// <summary>
    /// GetPlayer returns null for an unknown id, so this overload throws NullReferenceException in
    /// that case. A level with no row gives null.
    /// </summary>
    public PlayerLevelInfo GetPlayer(int id, int level) => GetPlayer(id).GetLevel(level);

    public Sprite GetDefendTitle(int rank)
    {
        // Ranks are 1-based: rank 1 maps to DefendTitles[0]. AttackTitles works the same way.
        return DefendTitles[(rank - 1)];
    }

    public Sprite GetAttackTitle(int rank)
    {
        return AttackTitles[(rank - 1)];
    }

    public Sprite GetSpriteMemory(int idPlayer)
    {
        // Unlike the titles, this is indexed by the id itself.
        return PieceOfMemorys[(idPlayer)];
    }
}
