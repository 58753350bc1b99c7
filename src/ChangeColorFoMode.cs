/*
 * Tints one inspector-assigned image by difficulty. Easy and any unlisted mode get opaque white,
 * while Normal and Hard each get their own fixed color. SelectMode calls UpdateUI when a mode is
 * clicked or applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorFoMode : SingletonBind<ChangeColorFoMode>
{
    [SerializeField]
    Image imageSelect;
    public void UpdateUI(LevelMode mode)
    {
        switch (mode)
        {
            case LevelMode.Easy:
                imageSelect.color = new Color32(255, 255, 255, 255);
                break;
            case LevelMode.Normal:
                imageSelect.color = new Color32(255, 231, 060, 255);
                break;
            case LevelMode.Hard:
                imageSelect.color = new Color32(245, 68, 67, 255);
                break;
            default:
                imageSelect.color = new Color32(255, 255, 255, 255);
                break;
        }
    }
}
