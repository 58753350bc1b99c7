using UnityEngine;

/// <summary>
/// The zone page's hero-trial pack (ZonePage.TryPack). No script calls a member of it.
/// </summary>
public class TryPackController : MonoBehaviour
{
}
