/*
 * Asset listing placed background sprites for a map. Each record carries the transform, draw mode
 * and size, sorting data, flips and tint.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapBgData
{
    public Vector3 Position;
    public Sprite Sprite;
    public Vector3 Scale;
    public Vector3 Angle;
    public SpriteDrawMode DrawMode;
    public Vector2 Size;
    public string SortingLayer;
    public int OrderLayer;
    public bool FlipX;
    public bool FlipY;
    /// <summary>
    /// Defaults to white so a record created without a color leaves its sprite untinted.
    /// </summary>
    public Color SpriteColor = Color.white;
}

[CreateAssetMenu(fileName = "MapData", menuName = "Datas/MapData")]
public class MapData : ScriptableObject
{
    public List<MapBgData> BgDatas = new List<MapBgData>();
}
