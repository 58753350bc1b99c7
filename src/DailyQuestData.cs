using System;
using UnityEngine;

/// <summary>
/// One daily quest: kill Target enemies (bosses, with IsBoss) of EnemyType for RewardValue of
/// Type. It is drawn only while Zone is below the zones played. QuestId is its position in
/// QuestData.DailyQuest.
/// </summary>
[Serializable]
public class DailyQuestData
{
    public int QuestId;
    public string QuestName;
    public int Zone;
    public bool IsBoss;
    /// <summary>
    /// Indexes the run's kill counts: the enemy counts, or the boss counts when IsBoss.
    /// </summary>
    public EnemyType EnemyType;
    public int Target;
    public DailyQuestRewardType Type;
    public int RewardValue;
    public Sprite IconReward;
}
