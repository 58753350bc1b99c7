/*
 * Supplies every entry of GameData.Instance.MissionWeek as row data for the list; Awake is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sydelio;

public class QuestView : View
{
    public MissionWeek questWeek;

    private void Awake()
    {
       
    }

    protected override List<object> GetData()
    {
        var results = new List<object>();
        results.AddRange(GameData.Instance.MissionWeek);
        return results;
    }
}
