/// <summary>
/// A daily quest's state, stored as an int in CurQuestInfor.State: 0 counting, 1 ready to claim,
/// 2 claimed and waiting for its replacement.
/// </summary>
public enum QuestState
{
    Active = 0,
    Completed = 1,
    Claimed = 2
}
