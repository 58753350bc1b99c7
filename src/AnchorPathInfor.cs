/*
 * Declares a serializable container that holds one path as an ordered list of 2D points.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnchorPathInfor
{
    public List<Vector2> Path;
}
