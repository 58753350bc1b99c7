/// <summary>
/// Places in the menus where an ad or offer may show, named in the ad requests.
/// </summary>
public enum PurchaseEvent
{
    back_story,
}
