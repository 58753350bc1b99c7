using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every title the player can own. Their lock, equip and notice states live in PlayerPrefs, so
/// this list and the titles in AchievementNewData agree by titleName.
/// </summary>
[CreateAssetMenu(fileName = "TitleData", menuName = "Datas/Achievement/TitleData")]
public class TitleData : ScriptableObject
{
    public List<TitleInfo> TitleDatas = new List<TitleInfo>();
}
