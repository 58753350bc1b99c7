/// <summary>
/// The 2019 achievement page opened from the profile.
/// </summary>
public class AchievementContainer : PageBase
{
}
