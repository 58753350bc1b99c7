/*
 * Tracks zone and gate progress for the zone page, loading each zone's gate list from PlayerPrefs
 * and saving it back under a per-zone key. LoadZonesSaveData builds one ZoneInfor per configured
 * zone. A zone is open when its first gate is at least opened, and zone 0 is always open. Loading
 * gates and unlocking them both add to the static GameData.NumLevelOpened counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ZonePageData
{

    //static data
    public int CurZoneIndex;

    public List<Sprite> Numbers1;
    public List<Sprite> Numbers2;

    public Sprite GateLockText;
    public Sprite GateOpenText;

    public Sprite GateLockBg;
    public Sprite GateOpenBg;
    [Header("Save data")]
    public List<ZoneInfor> ZoneData;

    //save/load
    public void LoadZonesSaveData()
    {
        ZoneData = new List<ZoneInfor>();
        for (int i = 0; i < GameConfig.NumZone; i++)
        {
            ZoneInfor infor = new ZoneInfor();
            infor.LoadZoneSaveData(i);
            if (infor.Gates[0].GateState >= 1)
            {
                infor.IsOpen = true;
            }
            ZoneData.Add(infor);

        }
        ZoneData[0].IsOpen = true;
    }
    public void OpenNextGate()
    {

    }
    //manage zone, gate on page
    public GateInfor GetGateInfor(int zoneInex, int levelIndex)
    {
        // Reads through the GameData singleton's zone page data rather than this instance's
        // ZoneData.
        return SingletonBind<GameData>.Instance.ZonePageDt.ZoneData[zoneInex].Gates[levelIndex];
    }
    public void UnlockGate(int zoneIndex, int levelIndex)
    {
        // The counter rises on every call, even if the gate was already open.
        GameData.NumLevelOpened++;
        //set save data
        ZoneData[zoneIndex].Gates[levelIndex].GateState = 1;
        //save data
        ZoneData[zoneIndex].SaveZoneData(zoneIndex);

    }
    public void UnlockZone(int zoneIndex)
    {
        ZoneData[zoneIndex].IsOpen = true;
        // Opening a zone also opens its first gate, which is what marks the zone open on the next
        // load. NumLevelOpened is not changed here.
        ZoneData[zoneIndex].Gates[0].GateState = 1;
        ZoneData[zoneIndex].SaveZoneData(zoneIndex);

    }
}
[Serializable]
public class GateInfor
{
    public int GateState;//0: lock, 1: is opened, 2: completed
    public int BestScore;
    public int BestCombo;
}
[Serializable]
public class ZoneInfor
{
    public List<GateInfor> Gates = new List<GateInfor>();
    /// <summary>
    /// Only Gates is written by SaveZoneData, so this flag is rebuilt from Gates[0] when zones are
    /// loaded.
    /// </summary>
    bool isopne;

    public bool IsOpen
    {
        get

        {
            return isopne;
        }
        set
        {
            if (isopne != value)
            {
                isopne = value;

            }
        }
    }

    public void LoadZoneSaveData(int zoneIndex)
    {
        string json2 = PlayerPrefs.GetString("ZoneSaveDt" + zoneIndex);
        if (json2 == string.Empty)
        {
            // A fresh zone gets ten locked gates. Only the first gate of zone 0 starts opened.
            for (int i = 0; i < 10; i++)
            {
                GateInfor gateInfor;
                if (zoneIndex == 0 && i == 0)
                {
                    gateInfor = new GateInfor { GateState = 1 };
                }
                else
                {
                    gateInfor = new GateInfor { GateState = 0 };
                }
                Gates.Add(gateInfor);
            }

        }
        else
        {
            Gates = JsonHelper.FromJson<GateInfor>(json2);

        }
        // Every opened or completed gate adds one to the shared counter. This method never resets
        // it, so loading a zone again counts its gates again.
        for (int i = 0; i < Gates.Count; i++)
        {
            Debug.Log(i + "       " + Gates[i].GateState);

            if (Gates[i].GateState >= 1)
            {
                GameData.NumLevelOpened += 1;
            }
        }
    }
    public void SaveZoneData(int zoneIndex)
    {
        Debug.Log(Gates + "          " + zoneIndex);
        // The whole gate list is saved under "ZoneSaveDt" plus the zone index, the same key
        // LoadZoneSaveData reads.
        var json = JsonHelper.ToJson<GateInfor>(Gates);
        PlayerPrefs.SetString("ZoneSaveDt" + zoneIndex, json);
    }
}
