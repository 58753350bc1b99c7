/*
 * Holds one sale and bonus pack per hero, looked up by hero id.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "RotatePlayerData", menuName = "Datas/RawData/RotatePlayerData")]
public class RotatePlayerData : ScriptableObject
{
    public RotatePlayerPack[] Datas;

    public RotatePlayerPack GetPack(int playerID)
    {
        if (Datas == null || Datas.Length == 0 || playerID == 0)
            return null;
        // Ids are 1-based: id 3 reads Datas[2]. Id 0 or missing data gives null.
        return Datas[playerID - 1];
    }
}

[Serializable]
public class RotatePlayerPack
{
    public float SaleOff;
    public int MemmoryBonus;
    public int SoulBonus;
}
