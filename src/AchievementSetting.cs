using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiers of one achievement row. Tier i asks for TotalRequest[i] and pays Numbers[i] of
/// TypeItems[i], shown with Sprites[i], so the four lists have the same length.
/// </summary>
[Serializable]
public class AchievementSetting
{
    public string Title;
    public string Infos;
    public TypeAchievement TypeAchi;
    public List<int> TotalRequest = new List<int>();
    public List<TypeItems> TypeItems = new List<TypeItems>();
    public List<int> Numbers = new List<int>();
    public List<Sprite> Sprites = new List<Sprite>();
}
