/*
 * Keeps a count for each consumable item type and mirrors every change into PlayerPrefs. InitData
 * must run first: it builds one zero-count entry per shop item type and starts the Soul booster
 * countdown, and LoadData then fills the counts. The Soul item works as a timed booster, because
 * each countdown tick spends one unit of it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemConsumtions
{
    public static System.Action<int> OnTickSoulbooter;
    public List<ItemConsumtion> Consumtions;
    private CountdownTimerUltility countdownSoulBooster;
    private string soulItemKey = "CountdownItemSoul";
    public void InitData(List<ItemShopData> numberItem)
    {
        Consumtions = new List<ItemConsumtion>();

        for (int i = 0; i < numberItem.Count; i++)
        {
            Consumtions.Add(new ItemConsumtion
            {
                Index = numberItem[i].Type,
                Number = 0
            });
        }

        // Resumes from the saved remaining time, or from 1800 when nothing is stored.
        var timeSoulBooster = PlayerPrefs.GetInt(soulItemKey,1800);

        CountdownSoulBooster(timeSoulBooster);
    }

    public void SaveData()
    {
        for (int i = 0; i < Consumtions.Count; i++)
        {
            var itemData = Consumtions[i];
            // The key is "Item" plus the enum member name that string concatenation produces, so
            // renaming an ItemGameType member orphans its saved count.
            PlayerPrefs.SetInt("Item" + itemData.Index, itemData.Number);
        }

    }

    public void LoadData()
    {
        for (int i = 0; i < Consumtions.Count; i++)
        {
            var itemData = Consumtions[i];

            itemData.Number = PlayerPrefs.GetInt("Item" + itemData.Index, 0);
        }

        var hpitem = PlayerPrefs.GetInt("NumHpItem");
        // A positive NumHpItem value overrides the count of the entry at index 3. The key is then
        // reset to 0 so the override happens only once.
        if (Consumtions.Count > 3 && hpitem > 0)
        {
            Consumtions[3].Number = hpitem;
            PlayerPrefs.SetInt("NumHpItem", 0);
        }
    }

    public ItemConsumtion GetItem(ItemGameType type)
    {
        return Consumtions.Find(s => s.Index == type);
    }

    public bool CheckItem(ItemGameType type)
    {
        var item = Consumtions.Find(s => s.Index == type);
        if (item.Number <= 0)
        {
            return false;
        }
        return true;
    }

    public bool UseItem(ItemGameType type)
    {
        var item = Consumtions.Find(s => s.Index == type);
        // An empty item returns false without writing to PlayerPrefs; otherwise one unit is spent
        // and saved at once.
        if (item.Number <= 0)
        {
            return false;
        }
        item.Number--;
        PlayerPrefs.SetInt("Item" + item.Index, item.Number);
        return true;
    }    

    public void AddItem(ItemGameType type, int numberValue)
    {
     
        var item = Consumtions.Find(s => s.Index == type);

        // Soul ignores numberValue. Its count is set to 1800 and the countdown restarts from that
        // count, replacing the running timer.
        if (type == ItemGameType.Soul)
        {
            item.Number = 1800;

            PlayerPrefs.SetInt("Item" + item.Index, item.Number);
            CountdownSoulBooster(PlayerPrefs.GetInt("Item" + item.Index));

            return;
        }

        item.Number += numberValue;
        PlayerPrefs.SetInt("Item" + item.Index, item.Number);
    }

    void CountdownSoulBooster(int durCountdown)
    {
        PlayerPrefs.SetInt(soulItemKey, durCountdown);
        countdownSoulBooster?.DisposeStream();
        countdownSoulBooster = new CountdownTimerUltility(durCountdown, (timeRemain) =>
        {
            OnTickSoulbooter?.Invoke((int)timeRemain);
            // Each tick spends one Soul unit, so SoulsBooster turns false once the count reaches
            // 0. The remaining time is saved so that InitData can resume from it.
            GameController.SoulsBooster = UseItem(ItemGameType.Soul);
            PlayerPrefs.SetInt(soulItemKey, (int)timeRemain);
        }, () =>
        {
            ZonePage.Instance.ModeGroupObj.SoulbooterStatus.Hide();
        }, 1f);
    }
}

public class ItemConsumtion
{
    public ItemGameType Index;
    public int Number;
}
