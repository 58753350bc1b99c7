using UnityEngine;

/// <summary>
/// One achievement row, loaded from Resources/Achievement/ItemAchi&lt;id&gt;.
/// </summary>
[CreateAssetMenu(fileName = "ItemAchi", menuName = "Datas/Achievement/ItemAchi")]
public class ItemAchieConfig : ScriptableObject
{
    public AchievementSetting AchiSetting;
}
