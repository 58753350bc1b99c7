using UnityEngine;

/// <summary>
/// Data the menus share, set in the scene. Awake publishes it through Instance.
/// </summary>
public class PublicUiConfig : MonoBehaviour
{
    public static PublicUiConfig Instance;

    /// <summary>
    /// The achievements and titles that the title pages list.
    /// </summary>
    public AchievementNewData achievedata;

    private void Awake()
    {
        Instance = this;
    }
}
