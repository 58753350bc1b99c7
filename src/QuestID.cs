/// <summary>
/// The weekly missions and the big event. A mission keeps its progress and claim under a key
/// built from this name.
/// </summary>
public enum QuestID
{
    KillEnemyT1,
    AddSoul,
    UseGem,
    UseItem,
    GetItemSpin,
    KillEnemyT2,
    KillEnemyT3,
    KillMiniboss,
    KillBoss,
    UpgradePlayerDame1,
    UpgradePlayerDame2,
    UpgradePlayerHP1,
    UpgradePlayerHP2,
    UpgradePlayerMax,
    UpgradeTowerMax,
    BreakBarrels,
    BuyCharacter,
    GetDailyReward,
    UseCharacter1,
    UseCharacter2,
    TryACharacter,
    FinisMission,
    UseCharacter3,
    UseCharacter4,
    UseCharacter5,
    UseCharacter6,
    BigEvent
}
