using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The special-attack icon of each hero, indexed by the hero's ID.
/// </summary>
[CreateAssetMenu(fileName = "SpecialIconData", menuName = "Datas/SpecialIconData")]
public class SpecialIconData : ScriptableObject
{
    public List<Sprite> Icons = new List<Sprite>();

    public Sprite this[int heroID] => Icons[heroID];
}
