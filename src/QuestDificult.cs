/// <summary>
/// A weekly mission's difficulty; each week draws four easy, two normal and one hard.
/// </summary>
public enum QuestDificult
{
    Easy,
    Normal,
    Hard
}
