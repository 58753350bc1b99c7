/// <summary>
/// Class of a random buff entry.
/// </summary>
public enum RNGClassType
{
}
