/*
 * Asset listing in-game reward entries, each with a gift type, a value and a Ratio that the
 * Inspector limits to 0..1, plus a list of icons indexed by position.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RewardInGame", menuName = "Datas/RewardIngame" , order = 1)]
public class RewardInGameData : ScriptableObject
{
    [SerializeField] public List<RewardInGameInfor>RewardDatas;
    public List<Sprite> IconRewardType;


    public GiftType GetGiftType(int id)
    {
        // Indexes by list position, not by the ID field, so ids must match positions.
        return RewardDatas[id].GiftType;
    }

    public Sprite GetIconType(int id)
    {
        return IconRewardType[id];
    }


    [System.Serializable]
    public class RewardInGameInfor
    {
        public int ID;
        public GiftType GiftType;
        public float value;
        [Range(0,1)]public float Ratio;
    }

    [System.Serializable]

    public enum GiftType
    {
        Soul,
        Gem,
        UsingHeroFragment,
        SoulDrop,
        HealthKit,
        Shield,
        Sword,
        RandomHeroFragment

    }
}
