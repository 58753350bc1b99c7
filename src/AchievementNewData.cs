using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 2019 achievements, each with its title; the title pages list them in this order.
/// </summary>
[CreateAssetMenu(fileName = "AchievementNewData", menuName = "Datas/Achievement/AchievementNewData")]
public class AchievementNewData : ScriptableObject
{
    public List<AchievementInfo> AchivementDatas = new List<AchievementInfo>();
}
