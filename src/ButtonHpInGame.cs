using UnityEngine;

/// <summary>
/// GamePage's health-kit button; GamePage shows it only while the player owns a health kit.
/// </summary>
public class ButtonHpInGame : MonoBehaviour
{
    /// <summary>
    /// Spends one health kit to fill the hero's health; the button hides once none is left.
    /// </summary>
    public void OnClick()
    {
        if (GameData.UseItem(ItemGameType.Hp))
        {
            PlayerController.Instance.FillHp();
        }
        GamePage.Instance.RestHpBtn();
    }
}
