using System;
using UnityEngine;

/// <summary>
/// One day of the daily-login calendar: Number of TypeItem, shown with SpItem.
/// </summary>
[Serializable]
public class DailyLoginDay
{
    public TypeItems TypeItem;
    public int Number;
    public Sprite SpItem;
}
