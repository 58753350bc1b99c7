/*
 * Weapon upgrade group adding nothing to ShopGroup; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeWeaponGroup : ShopGroup
{
    void Start()
    {
    }

    void Update()
    {
    }
}
