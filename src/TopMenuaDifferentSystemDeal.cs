/*
 * Shows the gem object in the top menu on iOS and hides it on Android, both at init and again on
 * the ActiveButton event. Any event returns true on iOS and false on Android.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 就只是顶部Menu的处理
/// </summary>
public class TopMenuaDifferentSystemDeal : DifferentSystemBase<int, bool>
{
    [SerializeField]
    private GameObject m_gemObj;

    public override void InitIOS()
    {
        m_gemObj.gameObject.SetActive(true);
    }

    public override void InitAndroid()
    {
        m_gemObj.gameObject.SetActive(false);
    }

    public override bool IOSEventHappen(string EventName, List<int> parms)
    {
        switch (EventName)
        {
            case "ActiveButton":
                m_gemObj.gameObject.SetActive(true);
                break;
        }

        return true;
    }

    public override bool AndriodEventHappen(string EventName, List<int> parms)
    {
        switch (EventName)
        {
            case "ActiveButton":
                m_gemObj.gameObject.SetActive(false);
                break;
        }

        return false;
    }
}
