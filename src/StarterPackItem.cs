/*
 * Starter pack card. It adds a countdown display and grants items, gems, souls and a memory pack
 * on purchase before the base class records ownership.
 */
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;

public class StarterPackItem : SpecialPackItem<StarterPackData>
{
    [SerializeField]
    private LocalCountDown _countDown;
    [SerializeField]
    private Text txtTimeCountDown;

    void Start()
    {
        SetupCountDown();
    }

    /// <summary>
    /// The tick handler refreshes the time text. When the countdown reports done, the starter pack
    /// is marked owned under the same key the panel uses to load it. The countdown is started here
    /// only while the object is active and the countdown is already done.
    /// </summary>
    void SetupCountDown()
    {
        _countDown.OnTick += () =>
        {
            txtTimeCountDown.text = _countDown.GetTime();
        };
        _countDown.OnStateChanged += () =>
        {
            if (_countDown.Done)
            {
                PrefData.SetOwnedPack("com.overdrive.startedpack");
            }
        };


        if (gameObject.activeInHierarchy)
        {
            if (_countDown.Done)
            {
                _countDown.StartCountDown(true);
            }
        }
    }

    /// <summary>
    /// Each reward is skipped when its array is empty or its amount is not positive; the base call
    /// comes last so ownership follows the grants.
    /// </summary>
    protected override void OnPurchaseSuccess()
    {
        //ITEMS
        if (Data.itemBonus != null && Data.itemBonus.Length > 0)
        {
            foreach (var item in Data.itemBonus)
            {
                GameData.AddNumberItem(item.type, item.value);
            }
        }

        if (Data.gemBonus > 0)
        {
            PrefData.UpdateGem(Data.gemBonus);
        }

        if (Data.soulBonus > 0)
        {
            PrefData.UpdateSoul(Data.soulBonus);
        }
        //MEMORY PACK
        if(Data.memoryPackBonus > 0)
            PrefData.UpdateMemoryPack(Data.bonusMemoryType, Data.memoryPackBonus);
        base.OnPurchaseSuccess();
    }
}
