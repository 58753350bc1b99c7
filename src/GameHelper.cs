using Spine.Unity;
using UnityEngine;

/// <summary>
/// Small helpers shared by the enemies, bosses and menus.
/// </summary>
public static class GameHelper
{
    /// <summary>
    /// Duration in seconds of the named animation of the skeleton.
    /// </summary>
    public static float GetAnimationLeng(SkeletonAnimation ani, string animationName)
    {
        return ani.skeleton.Data.FindAnimation(animationName).Duration;
    }

    /// <summary>
    /// Angle of the direction in degrees, counterclockwise from the x axis (-180 to 180).
    /// </summary>
    public static float GetAngle(Vector3 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Angle in degrees of the direction from the transform's position to target.
    /// </summary>
    public static float GetAngle(Transform from, Vector3 target)
    {
        return GetAngle(target - from.position);
    }

    /// <summary>
    /// The vector, shortened to max when it is longer.
    /// </summary>
    public static Vector3 Truncate(Vector3 vector, float max)
    {
        if (vector.magnitude > max)
            return vector.normalized * max;
        return vector;
    }
}
