using UnityEngine;

/// <summary>
/// Holder of GamePage's screen effects (GamePage.EfxController). No script calls a member of it.
/// </summary>
public class EffectUIController : MonoBehaviour
{
}
