namespace Sydelio.Common
{
    /// <summary>
    /// What this build carries: a player's build, with ads and in-app purchases.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// A debug build shortens waits such as the daily quest unlock.
        /// </summary>
        public static readonly bool IsDebug = false;

        public static readonly bool IsAdsEnable = true;

        public static readonly bool IsIapEnable = true;
    }
}
