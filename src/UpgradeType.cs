/// <summary>
/// The content the upgrade page shows.
/// </summary>
public enum UpgradeType
{
    Weapon
}
