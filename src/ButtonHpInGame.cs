using UnityEngine;

/// <summary>
/// GamePage's health-kit button; GamePage shows it only while the player owns a health kit.
/// </summary>
public class ButtonHpInGame : MonoBehaviour
{
}
