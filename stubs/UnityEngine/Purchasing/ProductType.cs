// Stand-in for UnityEngine.Purchasing.ProductType: the kinds of store product.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
}
