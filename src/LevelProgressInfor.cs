/*
 * Serializable per-level record pairing an ID with reward entries and an experience ratio.
 */
using UnityEngine;

[System.Serializable]
public class LevelProgressInfor 
{
    public int ID;

    public LevelProgressData.RewardInfor[] RewardInfors;
   
    public int ExpRatioRecieve;
}
