using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily-login calendar. Slot n of the page reads ListDailyDays[n - 1], so it holds one entry
/// for each of the 28 slots.
/// </summary>
[CreateAssetMenu(fileName = "DailyLoginDatas", menuName = "Datas/DailyLoginDatas")]
public class DailyLoginDatas : ScriptableObject
{
    public List<DailyLoginDay> ListDailyDays = new List<DailyLoginDay>();
}
