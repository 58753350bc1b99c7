/// <summary>
/// Gift code popup opened from the settings; it shows and hides as a page through PageBase.
/// </summary>
public class GiftCodePage : PageBase
{
}
