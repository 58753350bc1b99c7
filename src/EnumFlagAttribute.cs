using UnityEngine;

/// <summary>
/// Shows a [Flags] enum field in the inspector as a mask of its values, so several can be set.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
}
