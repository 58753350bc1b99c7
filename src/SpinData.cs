/*
 * Asset listing spin entries, each with a type, a reward value and separate percent and cap values
 * for free, ad and gem spins, plus two gem start values.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "SpinData", menuName = "Data/SpinData")]
public class SpinData : ScriptableObject
{
    [SerializeField]
    public List<SpinItemData> Items;
    [SerializeField]
    public int GemStartValue1 = 1;
    [SerializeField]
    public int GemStartValue2 = 2;

}

[System.Serializable]
public class SpinItemData
{
    public SpinType SpinType;
    public int RewardValue;
    public int FreePercent;
    public int AdsPercent;
    public int GemPercent;
    public int FreeMax;
    public int AdsMax;
    public int GemMax;
    public Sprite Icon;
}
