using UnityEngine;

/// <summary>
/// The player's health bar on GamePage (GamePage.PlayerHPBar). No script calls a member of it.
/// </summary>
public class StatusBar : MonoBehaviour
{
}
