/*
 * ScriptableObject asset holding the pack catalog as nested lists: groups contain packs, and each
 * pack lists its reward amounts and its price entries. The getters index straight through these
 * lists without checks, so an index out of range throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;
using System; 

[CreateAssetMenu(fileName ="PackData", menuName ="Datas/PackData", order =1)]
public class PackData : ScriptableObject
{
    public List<PackGroupDatas> PackDatas; 
    [Serializable]
    public class PackGroupDatas{ 
        public string PackGroupName;
        public List<PackDataInfor> PackDataInfor;
    } 


    [Serializable]
    public class PackDataInfor
    {
        public int ID; 
        public string PackName;
        public List<AmountType> AmountData;
        public List<ValueInfor> ValueData;
       
    }

    [Serializable]
    public class AmountType
    {
        public PackType Type;
        public int Amount; 
    }

    /// <summary>
    /// One price entry: isIAP entries are bought through the store by IAPKey, and the rest are paid
    /// as Value units of Currency.
    /// </summary>
    [Serializable]
    public class ValueInfor
    {
        public bool isIAP;
        public string IAPKey;
        public Currency Currency;
        public int Value;
        public int Sale; 
    } 
    public List<Sprite> icon;
    public PackGroupDatas GetPackGroup(int index)
    {
        return PackDatas[index]; 
    }

    public PackDataInfor GetPackDataInfor(int indexPackGroup, int indexPackInfor)
    {
        return PackDatas[indexPackGroup].PackDataInfor[indexPackInfor]; 
    }

    public AmountType GetAmountData(int indexPackGroup, int indexPackInfor, int indexAmount)
    {
        return PackDatas[indexPackGroup].PackDataInfor[indexPackInfor].AmountData[indexAmount]; 
    }

    /// <summary>
    /// Used by both buy paths, so arguments (0, 1, 2) return the third price of the second pack in
    /// the first group.
    /// </summary>
    public ValueInfor GetValueData(int indexPackGroup, int indexPackInfor, int indexValue)
    {
        return PackDatas[indexPackGroup].PackDataInfor[indexPackInfor].ValueData[indexValue]; 
    }
}
