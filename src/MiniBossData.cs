/*
 * Asset holding a list of MiniBossLevelInfo, each a list of MiniBossDataInfor entries;
 * MiniBossDataInfor adds nothing to BossDataInfor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
[CreateAssetMenu(fileName = "MiniBossData", menuName = "GameData/MiniBossData")]
public class MiniBossData : ScriptableObject
{
    public List<MiniBossLevelInfo> MiniBosses;
}
[Serializable]
public class MiniBossLevelInfo
{

    public List<MiniBossDataInfor> Data;
}
[Serializable]
public class MiniBossDataInfor : BossDataInfor
{

}
