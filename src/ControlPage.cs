using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game touch controls. PlayerInput adds its pointer triggers to the buttons; the page only
/// shows, hides and clears the skill buttons' cooldown masks.
/// </summary>
public class ControlPage : MonoBehaviour
{
    public Image LeftButton;
    public Image RightButton;
    public Image JumpButton;
    public Image AttackButton;
    public Image DashButton;
    public Image UltimateButton;
    public Image SpecialButton;

    /// <summary>
    /// Radial fills drawn over the skill buttons while they cool down; 0 means ready.
    /// </summary>
    [SerializeField] private List<Image> _cooldownMasks;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops every running cooldown fill and clears it, so the next run starts with all buttons
    /// ready.
    /// </summary>
    public void StopAllButtonCooldown()
    {
        foreach (var mask in _cooldownMasks)
        {
            mask.DOKill();
            mask.fillAmount = 0;
        }
    }
}
