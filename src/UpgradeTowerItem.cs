/*
 * List entry that passes its Index to the tower group's SelectItem when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeTowerItem : MonoBehaviour
{
    public int Index;

    public void OnClick()
    {
        UpgradePage.Instance.UpgradeTowerGroup.SelectItem(Index);
    }
}
