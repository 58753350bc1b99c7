/*
 * Platform handler for extra resources. On Android the ShopData event loads a ShopData asset from
 * a Resources path, while every other event and every iOS event return null. Both init hooks do
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

//另外的资源（）
public class GameResourcesDifferentSysDeal :
    DifferentSystemBase<ScriptableObject, ScriptableObject>
{
    public override void InitAndroid()
    {
        
    }

    public override void InitIOS()
    {
        
    }

    public override ScriptableObject AndriodEventHappen(string EventName, List<ScriptableObject> parmas = null)
    {
        switch (EventName)
        {
            case "ShopData":
                return Resources.Load<ShopData>("AddAssest/Android/ShopData_Andiord");
        }
        return null;
    }

    public override ScriptableObject IOSEventHappen(string EventName, List<ScriptableObject> parmas = null)
    {
        return null;
    }
}
