/*
 * Forwards a click to the upgrade page with this item's index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
	public int Index;

	public void OnClick()
	{
		UpgradePage.Instance.OnItemUpgradeClick(Index);
	}
}
