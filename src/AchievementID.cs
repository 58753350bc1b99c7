/// <summary>
/// The achievements of the 2019 achievement list. AchievementInfo keeps its progress and claim
/// under a key built from this name.
/// </summary>
public enum AchievementID
{
    GosuGamers,
    IWantItAll,
    FullyPrepared,
    ItaLongWar,
    IfeelingLucky,
    ItrainingGem,
    RebelagainstDestin,
    PowerLeveling,
    Shopaholic,
    ItrainingCyborgfluid,
    Iwillsurvive,
    IhavetheHighGround,
    IttimetoDuel,
    MasterofNinjustsu,
    TheBiggestSword,
    ThebestAttackStrategy,
    HyperLightOverdrive,
    DonUnderestimateaniceLady,
    IamDeath
}
