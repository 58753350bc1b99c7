/// <summary>
/// What the current run is. The story path sets Map; Story, Classic, Normal and Daily are the
/// names other files test the same story mode by, so they share its value.
/// </summary>
public enum PlayMode
{
    Map,
    Endless,
    Defence,
    Adventure,
    Story = Map,
    Classic = Map,
    Normal = Map,
    Daily = Map
}
