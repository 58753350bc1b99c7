/// <summary>
/// What a spin item of SpinData pays; no file names a kind yet.
/// </summary>
public enum SpinType
{
}
