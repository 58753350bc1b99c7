/*
 * Platform handler for the shop page: iOS init shows every tab button and Android init hides them
 * all. Every event returns 1 on iOS and 0 on Android, whatever its name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPageDifferentSystemDeal : DifferentSystemBase<int, int>
{
    [SerializeField]
    private List<ShopTabButton> btns;

    public override void InitIOS()
    {
        foreach (ShopTabButton btn in btns)
        {
            btn.gameObject.SetActive(true);
        }
    }

    public override void InitAndroid()
    {
        foreach (ShopTabButton btn in btns)
        {
            btn.gameObject.SetActive(false);
        }
    }

    public override int IOSEventHappen(string EventName, List<int> parmas = null)
    {
        return 1;
    }

    public override int AndriodEventHappen(string EventName, List<int> parmas = null)
    {
        return 0;
    }
}
