namespace Sydelio.Common
{
    /// <summary>
    /// Store product ids of the in-app purchases.
    /// </summary>
    public static class UnityIapKey
    {
        public class Product
        {
            public readonly string Key;

            public Product(string key)
            {
                Key = key;
            }
        }

        /// <summary>
        /// The hero packs, indexed by hero id (PlayerDatas.PlayerID).
        /// </summary>
        public static readonly Product[] Players =
        {
            new Product("com.overdrive.swordmanpack"),
            new Product("com.overdrive.berserkerpack"),
            new Product("com.overdrive.cityhunterpack"),
            new Product("com.overdrive.lightningbladepack"),
            new Product("com.overdrive.lightbringerpack"),
            new Product("com.overdrive.shadowladypack"),
            new Product("com.overdrive.shadowreaperpack"),
        };
    }
}
