/*
 * Asset supplying reward icons. Soul and gem each have a single sprite, and avatars and borders
 * use arrays addressed by index. Lookups return null for any index below 0 or at or past the array
 * length.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelProgressData", menuName = "Datas/LevelProgress/Avatar", order = 1)]
public class RewardsImageData : ScriptableObject
{
    public Sprite SoulSprite;
    public Sprite GemSprite;
    public Sprite[] AvatarSprite;
    public Sprite[] BorderSprite;

    public Sprite GetAvatarImage(int index)
    {
        if(index < 0 || index >= AvatarSprite.Length)
        {
            return null;
        }

        return AvatarSprite[index];
    }

    public Sprite GetBorderImage(int index)
    {
        if (index < 0 || index >= BorderSprite.Length)
        {
            return null;
        }

        return BorderSprite[index];
    }
}
