/*
 * Project asset holding a list of random map layout settings and a static location string for
 * finding it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RandomMapData", menuName = "GameData/RandomMapData")]
public class RandomMapData : ScriptableObject
{
    public static string path = "Datas/RandomMapData";

    public List<RandomMapInfor> ListMapInfor;
}
