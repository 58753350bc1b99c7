/// <summary>
/// A row of the shop's sale tab; SaleGroup fills its name, dollar price and icon from
/// ShopData.Sale.
/// </summary>
public class ShopSaleItem : ShopItemBase
{
}
