/*
 * Supplies combo data per platform. On Android the "SetComboData" event returns six entries from
 * the serialized ComboData in a fixed order. Any other event, and every iOS call, returns a new
 * empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboDifferentSysDeal : DifferentSystemBase<Image, List<ComboInfo>>
{
    [SerializeField]
    private ComboData datas;

    public override void InitIOS()
    {

    }

    public override void InitAndroid()
    {

    }

    public override List<ComboInfo> IOSEventHappen(string EventName, List<Image> parmas = null)
    {
        return new List<ComboInfo>();
    }

    public override List<ComboInfo> AndriodEventHappen(string EventName, List<Image> parmas = null)
    {
        if (EventName == "SetComboData")
        {
            // List position is the only link between an index and its combo, so reordering these
            // Adds changes what each index means.
            List<ComboInfo> values = new List<ComboInfo>();
            values.Add(datas.ComboXXX);
            values.Add(datas.ComboDX);
            values.Add(datas.ComboXXH);
            values.Add(datas.ComboXXD);
            values.Add(datas.ComboXH);
            values.Add(datas.ComboUlti);
            return values;
        }
        return new List<ComboInfo>();
    }
}
