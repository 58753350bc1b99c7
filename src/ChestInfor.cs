/*
 * Serializable plain records for chest configuration. ChestInfor holds the display, pricing and
 * opening data, and nests a ChestItemInfor whose min and max pairs bound each reward kind.
 */
using UnityEngine;
using Spine.Unity;

[System.Serializable]
public class ChestInfor
{
    public string Name;
    public string Description;
    public int Price;
    public int BuyPrice;
    public Sprite Frame;
    public SkeletonDataAsset Icon;
    public int TimeOpen;
    public ChestItemInfor Reward;
}

[System.Serializable]
public class ChestItemInfor
{
    public int NumItem;
    public int ItemMin;
    public int ItemMax;
    public int SoulMin;
    public int SoulMax;
    public int GemMin;
    public int GemMax;
}
