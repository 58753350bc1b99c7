/// <summary>
/// The last gate clicked on the level select and how many times in a row; a second click on the
/// same gate starts the level.
/// </summary>
public class SaveLevelClick
{
    public int LevelClickCurr;
    public int ZoneLevel;
    public int CountClick;
}
