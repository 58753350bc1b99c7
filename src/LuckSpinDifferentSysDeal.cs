/*
 * Platform handler for lucky-spin data. On Android the ResDataInit event returns the serialized
 * LuckyspinData, while any other event and every iOS event return null. Both init hooks do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuckSpinDifferentSysDeal : DifferentSystemBase<int, LuckyspinData>
{
    [SerializeField]
    private LuckyspinData datas;

    public override LuckyspinData AndriodEventHappen(string EventName, List<int> parmas = null)
    {
        switch (EventName)
        {
            case "ResDataInit":
                return datas;
        }

        return null;
    }

    public override void InitAndroid()
    {
    }

    public override void InitIOS()
    {
    }

    public override LuckyspinData IOSEventHappen(string EventName, List<int> parmas = null)
    {
        return null;
    }
}
