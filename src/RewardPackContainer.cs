using UnityEngine;

/// <summary>
/// Popup that shows a claimed pack's rewards (PageManager.PopupClaim). No script calls a member
/// of it.
/// </summary>
public class RewardPackContainer : MonoBehaviour
{
}
