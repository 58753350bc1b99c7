using UnityEngine;

/// <summary>
/// Marks the combo item that the equip-special tutorial points at. CharacterIdSelected is the hero
/// the start and upgrade pages last focused.
/// </summary>
public class SpecialAttackNotification : MonoBehaviour
{
    public static int CharacterIdSelected;

    /// <summary>
    /// Blocks the rest of the combo list until the special attack is equipped.
    /// </summary>
    public GameObject blocker;
}
