/*
 * Asset that lists random bonus definitions for players and enemies as serializable nested
 * classes; it only holds data. Each definition pairs an id, text and icon with value entries (a
 * unit plus an ItemKey) and conditions (a unit plus an RNGConditionType).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "RNGData", menuName = "Datas/RNGData", order = 1)]
public class RNGData : ScriptableObject
{
    public List<RNGPlayerInfor> RNGPlayerDatas;
    public List<RNGEnemyInfor> RNGEnemyDatas;

    [System.Serializable]
    public class RNGPlayerInfor
    {

        public Sprite Icon;
        public int ID;
        public string Name;
        public string Description;
        public RNGClassType ClassType;
        public float Ratio;
        public List<ValueRNG> ValuePercent;
        public List<ConditionRNG> Conditions;
    }

    [System.Serializable]
    public class RNGEnemyInfor
    {
        public Sprite Icon;
        public int ID;
        public string Name;
        public string Description;
        public RNGClassType ClassType;
        /// <summary>
        /// Enemy entries carry a list of ratios, where player entries carry a single Ratio.
        /// </summary>
        public List<float> Ratioes;
        public List<ValueRNG> ValuePercent;
        public List<ConditionRNG> Conditions;
        /// <summary>
        /// Groups buff keys under one shared Duration.
        /// </summary>
        public RNGListBuff BuffType;
        public float ValuePercentBonus;
    }
    [System.Serializable]
    public class RNGListBuff
    {
        public List<ItemKey> BuffType;
        public float Duration;
    }

    [System.Serializable]
    public class ValueRNG
    {
        public ValueUnit Unit;
        public ItemKey ItemType;
        public float value;
    }

    [System.Serializable]
    public class ConditionRNG
    {
        public ValueUnit Unit;
        public RNGConditionType Type;
        public float value;
    }

}
