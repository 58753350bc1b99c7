/*
 * Asset holding four direction sprites; GetIndication maps an Indicator direction constant to its
 * sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IndicationData", menuName = "GameData/IndicationData")]
public class IndicationData : ScriptableObject
{
    [SerializeField] private Sprite left;
    [SerializeField] private Sprite right;
    [SerializeField] private Sprite top;
    [SerializeField] private Sprite down;

    public Sprite GetIndication(int direction)
    {
        switch (direction)
        {
            case Indicator.left:
                return left;
            case Indicator.right:
                return right;
            case Indicator.top:
                return top;
            case Indicator.down:
                return down;
            // Any value other than the four Indicator constants (0 to 3) returns null, so the
            // renderer shows no sprite.
            default:
                return null;
        }
    }
}
