/*
 * Serializable holder for a list of CurQuestInfor entries, empty when created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementStaticData
{
    public List<CurQuestInfor> AchievementStates = new List<CurQuestInfor>();
}
