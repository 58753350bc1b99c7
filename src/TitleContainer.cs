/// <summary>
/// The titles page of the profile.
/// </summary>
public class TitleContainer : PageBase
{
}
