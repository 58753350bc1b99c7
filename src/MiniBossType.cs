/// <summary>
/// The adventure mini-bosses, one for each enemy kind. The value indexes MiniBossData.MiniBosses,
/// EnemyManager.MiniBoss and the mini-boss icons.
/// </summary>
public enum MiniBossType
{
    MiniBoss1 = 0,
    MiniBoss2,
    MiniBoss3,
    MiniBoss4,
    MiniBoss5,
    MiniBoss6,
    MiniBoss7,
    MiniBoss8,
    MiniBoss9,
    MiniBoss10,
    MiniBoss11,
    MiniBoss12,
    MiniBoss13,
    MiniBoss14
}
