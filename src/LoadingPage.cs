/// <summary>
/// The title screen's loading page. No script opens or fills it; it shows and hides as a page
/// through PageBase.
/// </summary>
public class LoadingPage : PageBase
{
}
