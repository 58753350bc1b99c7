using UnityEngine;

/// <summary>
/// Base of a shop row; Index is the row's entry in its ShopData list, set by the group that builds
/// the rows.
/// </summary>
public class ShopItemBase : MonoBehaviour
{
    public int Index;
}
