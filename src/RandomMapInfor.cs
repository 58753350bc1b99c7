/*
 * Settings and working data for one random map: the screen resolution, a cell size that defaults
 * to 0.64 on each axis, the grid, the start and end indices, and per-feature toggles with minimum
 * and maximum counts for holes, stairs, traps, saws and hidden traps. gridMatrix is a property
 * holding a 2D array, and the tuple lists are not saved by Unity's serializer, so they carry only
 * data filled in at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RandomMapInfor
{
    public Vector2 resolution;
    /// <summary>
    /// Hidden from the inspector, so the 0.64 × 0.64 default applies unless code sets another size.
    /// </summary>
    [HideInInspector]
    public Vector2 cellsize = new Vector2(0.64f, 0.64f);

    public int mapHigh;
    public float mapHighValue;

    public Vector2Int grid;
    public int[,] gridMatrix { get; set; }

    public int startIndexY;
    public int endIndexY;

    public Vector2Int startIndex;
    public Vector2Int endIndex;

    public bool hasHole;
    public bool hasStair;
    public bool hasTrap;
    public bool hasSaw;
    public bool hasHideTrap;

    public int holeMinCount, holeMaxCount;
    public int stairMinCount, stairMaxCount;
    public int trapMinCount, trapMaxCount;
    public int sawMinCount, sawMaxCount;
    public int hideTrapMinCount, hideTrapMaxCount;

    public List<Vector2> colliders;
    public List<Vector2> borderColliders;


    public List<(GenerateMapController.Branching upBranching, GenerateMapController.Branching downBranching, Vector2Int index)> branchings;
    public List<(Vector2Int start, Vector2Int end)> holesIndex;
    public List<(Vector2Int start, int range, bool isRight)> trapableRanges9;
    public List<(Vector2Int start, int range, bool isRight)> trapableRanges6;

}
