/*
 * Project asset, created from the GameData menu, that gathers in one place the sprites for drawing
 * map cells in an editor view, the sprites for stair tiles on the map, and the prefabs placed for
 * stairs, moving and temporary stairs, elevators, traps, saws and hidden traps.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MapAssetData", menuName = "GameData/MapAssetData")]
public class MapAssetData : ScriptableObject
{
    /// <summary>
    /// Static location string for the asset, readable without an instance.
    /// </summary>
    public static string path = "Datas/MapAssetData";

    [Header("Editor texture")]
    public Sprite space;
    public Sprite stair;
    public Sprite unPutable;
    public Sprite spaceStair;
    public Sprite movingStair;
    public Sprite tempStair;
    public Sprite elevator;
    public Sprite trap;
    public Sprite saw;
    public Sprite hideTrap;
    public Sprite tileMid;

    [Header("Map texture")]
    public Sprite stair1;

    [Header("Map texture")]
    public Sprite stairLR;
    [Header("Map texture")]
    public Sprite stairL;
    [Header("Map texture")]
    public Sprite stairR;
    [Header("Map Object")]
    public GameObject stairGO;
    [Header("Map Object")]
    public GameObject tempStairGO;
    [Header("Map Object")]
    public GameObject movingStairGO;
    [Header("Map Object")]
    public GameObject elevatorGO;
    [Header("Map Object")]
    public GameObject trapGO;
    [Header("Map Object")]
    public GameObject sawGO;
    [Header("Map Object")]
    public GameObject hideTrapGO;
}
