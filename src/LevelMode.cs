/// <summary>
/// Difficulty of a story level. The value indexes LevelStars.Modes, so the order is fixed.
/// </summary>
public enum LevelMode
{
    Easy,
    Normal,
    Hard
}
