/*
 * Platform handler for daily-login data. On Android the DailyDataInit event returns the serialized
 * DailyLoginDatas, while any other event and every iOS event return null. Both init hooks do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyDifferentSysDeal : DifferentSystemBase<int,DailyLoginDatas>
{
    [SerializeField]
    private DailyLoginDatas datas;
    public override DailyLoginDatas AndriodEventHappen(string EventName, List<int> parmas = null)
    {
        Debug.Log("------------------------------"+EventName+ "----------------------------------"+datas);
        switch (EventName)
        {
            case "DailyDataInit":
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

    public override DailyLoginDatas IOSEventHappen(string EventName, List<int> parmas = null)
    {
        return null;
    }
}
