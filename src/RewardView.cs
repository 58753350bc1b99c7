/*
 * Builds reward rows from the static rewardData list that EventPage fills, and clears the list
 * when disabled, so each opening shows only newly queued rewards.
 */
using System.Collections.Generic;


public class RewardView : View
{
    public static List<RewardEventData> rewardData = new List<RewardEventData>();
    protected override List<object> GetData()
    {
        var results = new List<object>();
        results.AddRange(rewardData);
        return results;
    }
    protected override void OnEnable()
    {
        GetData();
        Generate();
    }
    private void OnDisable()
    {
        rewardData.Clear();
    }
}
