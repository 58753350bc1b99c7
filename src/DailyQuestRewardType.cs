/// <summary>
/// What a daily quest pays: soul, gems or random memory pieces.
/// </summary>
public enum DailyQuestRewardType
{
    Soul,
    Gem,
    Memory
}
