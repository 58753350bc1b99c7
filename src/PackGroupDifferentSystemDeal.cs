/*
 * Adjusts the pack-group screen for each platform. Android init hides the left buttons, moves the
 * content to the origin, widens the layout spacing and scales each starter pack to 1.1 with its
 * gem price hidden; iOS init reverses these steps. On the OnEnable event the two platforms select
 * different tabs, and the returned flag is true only on iOS.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PackGroupDifferentSystemDeal : DifferentSystemBase<int, bool>
{
    [SerializeField]
    private GameObject m_leftBtns;
    [SerializeField]
    private GameObject contents;
    [SerializeField]
    private PackGroup group;
    [SerializeField]
    private HorizontalLayoutGroup horiz;
    [Header("ContentsList")] public GameObject[] starterPacks;

    public override void InitAndroid()
    {
        m_leftBtns.gameObject.SetActive(false);
        contents.transform.localPosition = new Vector3(0,0,0);
        horiz.spacing = 150;
        foreach (GameObject g in starterPacks)
        {
            g.GetComponent<RectTransform>().localScale = new Vector2(1.1f, 1.1f);
            // Each starter pack needs a first child with a direct child named GemPrice; otherwise
            // Find returns null and this line throws.
            g.transform.GetChild(0).Find("GemPrice").gameObject.SetActive(false);
        }
    }

    public override void InitIOS()
    {
        m_leftBtns.gameObject.SetActive(true);
        contents.transform.localPosition=new Vector3(158,31,0);
        horiz.spacing = 30;
        foreach (GameObject g in starterPacks)
        {
            g.GetComponent<RectTransform>().localScale = new Vector2(1f,1f);
            g.transform.GetChild(0).Find("GemPrice").gameObject.SetActive(true);
        }
    }

    public override bool IOSEventHappen(string EventName, List<int> parms)
    {
        switch (EventName)
        {
            case "OnEnable":
                group.OnTabSelect(0);
                break;
        }

        return true;
    }

    public override bool AndriodEventHappen(string EventName, List<int> parms)
    {
        switch (EventName)
        {
            case "OnEnable":
                group.OnTabSelect(1);
                break;
        }

        return false;
    }
}
