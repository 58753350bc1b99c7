/// <summary>
/// What the current run is. The story path sets Map; Story, Classic and Normal are the names
/// other files test the same story mode by, so they share its value. Daily is a mode of its own.
/// </summary>
public enum PlayMode
{
    Map,
    Endless,
    Defence,
    Adventure,
    Daily,
    Story = Map,
    Classic = Map,
    Normal = Map
}
