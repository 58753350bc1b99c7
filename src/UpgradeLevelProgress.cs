/*
 * Shows a level as a row of images: the first `level` entries get the on sprite and the rest get
 * the off sprite.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeLevelProgress : MonoBehaviour
{
	public Sprite OnSprite;
	public Sprite OffSprite;

	public List<Image> Items;

	public void UpdateLevel(int level)
	{
		int itemCount = Items.Count;

		for (int i = 0; i < level; i++)
		{
			Items[i].sprite = OnSprite;
		}

		for (int i = level; i < itemCount; i++)
		{
			Items[i].sprite = OffSprite;
		}
	}
}
