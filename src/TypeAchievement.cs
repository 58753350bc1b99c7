/// <summary>
/// The ten achievement rows, in the order of the assets ItemAchi1 to ItemAchi10. Each reads its
/// own counter of the saved Achievement.
/// </summary>
public enum TypeAchievement
{
    Gosugamer,
    TheCollector,
    Unlocer,
    DailyLogin,
    LuckyWheel,
    PowerLevling,
    StatisfiedCustomer,
    HeadHunter,
    TheSurvivor,
    Executor
}
