/*
 * Asset holding three integer lists, Stories, Adventure and Defense, each starting empty and
 * filled in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UnlockMapViaStarRanking", menuName = "Data/UnlockMapViaStarRanking")]
public class UnlockMapViaStarRanking : ScriptableObject
{
    //ID MAP Unlock
    public List<int> Stories = new List<int>();
    public List<int> Adventure = new List<int>();
    public List<int> Defense = new List<int>();
}
