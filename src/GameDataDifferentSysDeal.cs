/*
 * Platform handler for level progress. Every Android event, whatever its name, returns the
 * serialized LevelProgressData, and every iOS event returns null. Both init hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameDataDifferentSysDeal : DifferentSystemBase<int, LevelProgressData>
{
    [SerializeField]
    private LevelProgressData progressAndio;

    public override void InitIOS()
    {

    }

    public override void InitAndroid()
    {
        
    }

    public override LevelProgressData IOSEventHappen(string EventName, List<int> parmas = null)
    {
        return null;
    }

    public override LevelProgressData AndriodEventHappen(string EventName, List<int> parmas = null)
    {
        return progressAndio;
    }
}
