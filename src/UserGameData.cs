/*
 * Serializable user snapshot holding soul and gem counts, zone records and upgrade data; its
 * collections start non-null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserGameData
{
    public int NumSoul;
    public int NumGem;
    public List<ZoneInfor> ZoneData = new List<ZoneInfor>();
    public UpgradeData UpgradeData = new UpgradeData();
}
