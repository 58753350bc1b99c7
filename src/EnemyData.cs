/*
 * A ScriptableObject asset holding enemy stats as a two-level list, where Enemies[i].Data[j] is
 * one EnemyDataInfor entry; nothing in these types fixes what either index selects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "EnemyData", menuName = "GameData/EnemyData", order = 1)]
public class EnemyData : ScriptableObject
{
    public List<EnemyLevelInfo> Enemies;
}

[Serializable]
public class EnemyLevelInfo
{
    public List<EnemyDataInfor> Data;
}

[Serializable]
public class EnemyDataInfor
{
    public float Hp;
    public float Armor;
    public DamageInfo DamageInfo1;
    public DamageInfo DamageInfo2;

    public float Damage1;

    public float Damage2;

    public float DropSoul;
    
    public float Knockdown_P;
    public float Knockdown_H;
    public int Score;

    public float Soul_V1;
    public float Soul_V2;
    public float Soul_X1;
    public float Soul_X2;
}
