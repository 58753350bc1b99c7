/*
 * Grants rewards after a rewarded video, per platform, when the event name is "RewardWatchVideo".
 * The first parameter picks the reward tier, and each tier credits currency through PrefData and
 * then opens the reward panel with the same amount. Tiers 1 to 4 give fixed souls on both
 * platforms. Tiers 5 and 6 give random gems on iOS, but on Android the random gem count is
 * converted to souls. Other event names or tiers grant nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnVideoControllerDifferentSystemDeal : DifferentSystemBase<int, bool>
{
    public override void InitIOS()
    {

    }

    public override void InitAndroid()
    {

    }

    /// <summary>
    /// Returns true whatever the event or tier. When the event matches, parms needs at least one
    /// element, because parms[0] is read without a check.
    /// </summary>
    public override bool IOSEventHappen(string EventName, List<int> parms)
    {
        if (EventName == "RewardWatchVideo")
        {
            int type = parms[0];
            switch (type)
            {
                case 1:
                    PrefData.UpdateSoul(100, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 100);
                    break;
                case 2:
                    PrefData.UpdateSoul(250, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 250);
                    break;
                case 3:
                    PrefData.UpdateSoul(500, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 500);
                    break;
                case 4:
                    PrefData.UpdateSoul(1000, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 1000);
                    break;
                case 5:
                    // Random.Range with int bounds excludes the maximum, so this gives 5 to 10
                    // gems and tier 6 gives 10 to 19.
                    int gemWillSupply = UnityEngine.Random.Range(5, 11);
                    PrefData.UpdateGem(gemWillSupply, true);
                    UI_PanelReward.Instance.Init(BuyType.Gem, gemWillSupply);
                    break;
                case 6:
                    int gemWillSupply1 = UnityEngine.Random.Range(10, 20);
                    PrefData.UpdateGem(gemWillSupply1, true);
                    UI_PanelReward.Instance.Init(BuyType.Gem, gemWillSupply1);
                    break;
                default:
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlike the iOS path, this returns false in every case.
    /// </summary>
    public override bool AndriodEventHappen(string EventName, List<int> parms)
    {
        if (EventName == "RewardWatchVideo")
        {
            int type = parms[0];
            switch (type)
            {
                case 1:
                    PrefData.UpdateSoul(100, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 100);
                    break;
                case 2:
                    PrefData.UpdateSoul(250, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 250);
                    break;
                case 3:
                    PrefData.UpdateSoul(500, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 500);
                    break;
                case 4:
                    PrefData.UpdateSoul(1000, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, 1000);
                    break;
                case 5:
                    // The rolled gem count (5 to 10 here) goes through
                    // PublicTools.GetSoulPriceBaseGem. That converted soul value is both credited
                    // and shown, so the panel matches the balance change.
                    int soulWillSupply = PublicTools.GetSoulPriceBaseGem(UnityEngine.Random.Range(5, 11));
                    PrefData.UpdateSoul(soulWillSupply, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, soulWillSupply);
                    break;
                case 6:
                    int soulWillSupply1 = PublicTools.GetSoulPriceBaseGem(UnityEngine.Random.Range(10, 20));
                    PrefData.UpdateSoul(soulWillSupply1, true);
                    UI_PanelReward.Instance.Init(BuyType.Soul, soulWillSupply1);
                    break;
                default:
                    break;
            }
        }
        return false;
    }

}
