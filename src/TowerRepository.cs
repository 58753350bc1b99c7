using System.Collections.Generic;

/// <summary>
/// The towers the shop sells, in tower-id order, taken from the shop data's tower list.
/// </summary>
public class TowerRepository
{
    private readonly List<TowerShopData> _towers;

    public TowerRepository(List<TowerShopData> towers)
    {
        _towers = towers;
    }

    public static implicit operator TowerRepository(List<TowerShopData> towers)
    {
        return new TowerRepository(towers);
    }
}
