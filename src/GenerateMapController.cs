/*
 * Builds a random side-scrolling level as an integer grid on a RandomMapInfor. InitStats sizes the
 * grid and stamps temporary -10 obstacle blocks. Generate then walks a one-cell path from the left
 * start to the right edge, picking at each step the neighbour with the lowest weighted distance
 * cost; unless the map is a boss map, it then cuts holes, marks the free cells on top of ground
 * with 7, and writes codes 8, 9, 10, 3 to 5 and 6 into the grid. Every pass reads and writes the
 * same int codes, so the passes depend on the order Generate runs them in and on CleanMap turning
 * the temporary -10 and 7 marks back into 0. Each path step is also recorded as a branching entry
 * with its row negated; HandleBorder turns these entries into a border outline, and
 * GetListCollider splits that outline around the merged holes, so callers run Init, Generate,
 * HandleBorder and then GetListCollider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Each Generate call rebuilds mapData's grid and lists, while holesIndex and the counters below
/// stay on this instance between calls.
/// </summary>
public class GenerateMapController
{
    /// <summary>
    /// Shared state for every pass: grid size, gridMatrix (indexed [row, column]), start and end
    /// cells, path lists and result lists all live on this object, so Init must run before
    /// InitStats or Generate touch it.
    /// </summary>
    public RandomMapInfor mapData;
    /// <summary>
    /// Raw (left edge, right edge) cells of each hole, in the order GenerateHoleAt made them,
    /// before FillWideHole sorts and merges them into mapData.holesIndex. It stays null until
    /// GenerateHole first runs with holes enabled, and FillWideHole uses that null to skip its
    /// work.
    /// </summary>
    public List<(Vector2Int, Vector2Int)> holesIndex;
    /// <summary>
    /// Placement budgets shared by GenerateSaw and GenerateHideTrap: trapCounter counts down the
    /// items still to place, trapCountCached keeps the starting draw, and loopTimes caps the full
    /// grid passes at 100 so a grid with no valid spot still finishes.
    /// </summary>
    public int trapCounter = 0;
    public int loopTimes = 0;
    public int trapCountCached = 0;
    /// <summary>
    /// The generation methods below all work on the object stored here.
    /// </summary>
    public void Init(RandomMapInfor data)
    {
        mapData = data;
    }
    /// <summary>
    /// Text buffer that LogMatrix rebuilds on each call.
    /// </summary>
    string s = "";
    /// <summary>
    /// Sizes the grid as resolution divided by a hundred times cellsize, with the cast truncating.
    /// For example, resolution 1920x1080 with cellsize 0.32 gives 60 columns and 33 rows. It then
    /// fills a fresh all-zero gridMatrix with random copies of the small templates below. The -10
    /// cells act as costly obstacles for the path search in Generate, and CleanMap wipes them
    /// afterwards.
    /// </summary>
    public void InitStats(bool isBoss = false)
    {
        mapData.grid = new Vector2Int((int)(mapData.resolution.x / (mapData.cellsize.x * 100f)), (int)(mapData.resolution.y / (mapData.cellsize.y * 100f)));
        // mapHigh is the row count, and mapHighValue is that count times the horizontal cell size.
        mapData.mapHigh = mapData.grid.y;
        mapData.mapHighValue = mapData.mapHigh * mapData.cellsize.x;
        mapData.gridMatrix = new int[mapData.grid.y, mapData.grid.x];
        List<int[,]> map3Items = new List<int[,]>();
        // Templates of -10 obstacle cells with 0 cells cut into them. map8 is all zeros, so
        // stamping it leaves a boss map without obstacles.
        int[,] map1 = new int[2, 4] { { -10, -10, -10, -10 }, { -10, -10, -10, -10 } };
        int[,] map2 = new int[2, 4] { { 0, -10, -10, 0 }, { -10, -10, -10, -10 } };
        int[,] map3 = new int[3, 3] { { 0, -10, -10 }, { -10, -10, -10 }, { -10, -10, 0 } };
        int[,] map4 = new int[3, 3] { { 0, 0, 0 }, { -10, -10, 0 }, { -10, -10, 0 } };
        int[,] map8 = new int[2, 3];
        // A boss map also empties any colliders, borders, branchings and merged holes left on
        // mapData from an earlier run; the ?. skips lists that were never created.
        if (isBoss)
        {
            map3Items.Add(map8);
            mapData.colliders?.Clear();
            mapData.borderColliders?.Clear();
            mapData.branchings?.Clear();
            mapData.holesIndex?.Clear();
        }
        else
        {
            map3Items.Add(map1);
            map3Items.Add(map2);
            map3Items.Add(map3);
            map3Items.Add(map4);
        }
        // A stamp may start at every row and column from 7 up to the size minus 8, each with a 21
        // in 33 chance, since Random.Range(0, 33) yields 0 to 32. Starts are one cell apart, so
        // templates overlap and a later one overwrites earlier cells, including turning -10 back
        // into 0 with its zero corners.
        for (int i = 7; i < mapData.gridMatrix.GetLength(0) - 7;)
        {
            for (int j = 7; j < mapData.gridMatrix.GetLength(1) - 7;)
            {
                bool addGroup = Random.Range(0, 33) <= 20;
                if (addGroup)
                {
                    int index = Random.Range(0, map3Items.Count);
                    int[,] getMap = map3Items[index];
                    for (int k = 0; k < getMap.GetLength(0); k++)
                    {
                        for (int l = 0; l < getMap.GetLength(1); l++)
                        {
                            // Clips the template to the grid: the two bottom rows are never
                            // written, and columns stay inside the matrix.
                            if (i + k < mapData.gridMatrix.GetLength(0) - 2 && j + l < mapData.gridMatrix.GetLength(1))
                            {
                                mapData.gridMatrix[i + k, j + l] = getMap[k, l];
                            }
                        }
                    }
                }
                j++;
            }
            i++;
        }
        // Smooths the stamped obstacles before the path search reads them.
        CompactMap();
    }
    /// <summary>
    /// Edits one-wide -10 cells that have empty cells on both sides. A cell that is also empty
    /// above and below is cleared; otherwise its left and right neighbours become -10, widening it.
    /// The scan runs row by row from the top-left, so a widened right neighbour comes up as the
    /// next j with a -10 on its left and is not treated as thin. The outer ring of the grid is
    /// skipped so the ±1 reads stay in range.
    /// </summary>
    void CompactMap()
    {
        for (int i = 1; i < mapData.gridMatrix.GetLength(0) - 1; i++)
        {
            for (int j = 1; j < mapData.gridMatrix.GetLength(1) - 1; j++)
            {
                if (mapData.gridMatrix[i, j] == -10 && mapData.gridMatrix[i, j + 1] == 0 && mapData.gridMatrix[i, j - 1] == 0)
                {
                    if (mapData.gridMatrix[i + 1, j] == 0 && mapData.gridMatrix[i - 1, j] == 0) mapData.gridMatrix[i, j] = 0;
                    else
                    {
                        mapData.gridMatrix[i, j + 1] = -10;
                        mapData.gridMatrix[i, j + -1] = -10;
                    }
                }
            }
        }
    }
    /// <summary>
    /// True when the two branchings are up and down, in either order.
    /// </summary>
    bool isReverse(Branching a, Branching b)
    {
        return a == Branching.down && b == Branching.up || a == Branching.up && b == Branching.down;
    }

    /// <summary>
    /// Runs the whole build: stats and obstacles, the start-to-end walk, then, for non-boss maps,
    /// the hole, trap, stair and elevator passes. The walk starts in column 0 and stops after
    /// grid.x - 2 rightward steps, so its last cell sits in column grid.x - 2, one column left of
    /// the end cell.
    /// </summary>
    public void Generate(bool isMapBoss)
    {
        InitStats(isMapBoss);

        mapData.colliders = new();
        mapData.branchings = new();

        // Random.Range with ints excludes the upper bound, so a normal start row lies in 8 to
        // mapHigh - 9, and a boss map uses row 10 for both ends. The end row is drawn from the
        // same range and then clamped to 1..mapHigh.
        mapData.startIndexY = isMapBoss ? 10 : Random.Range(8, mapData.mapHigh - 8);
        mapData.endIndexY = isMapBoss ? 10 : Mathf.Clamp(Random.Range(8, mapData.mapHigh - 8), 1, mapData.mapHigh);

        mapData.startIndex = new Vector2Int(0, mapData.startIndexY);
        mapData.endIndex = new Vector2Int(mapData.grid.x - 1, mapData.endIndexY);


        // Branching entries are (previous direction, chosen direction, cell), with the row negated
        // so that rows grow downward in world space; colliders hold the same negated points.
        mapData.branchings.Add((Branching.none, Branching.right, new Vector2Int(mapData.startIndex.x, -mapData.startIndex.y)));
        mapData.colliders.Add(new Vector2(mapData.startIndex.x, -mapData.startIndex.y));

        // mark start and end position
        mapData.gridMatrix[mapData.startIndex.y, mapData.startIndex.x] = -1;
        mapData.gridMatrix[mapData.endIndex.y, mapData.endIndex.x] = -1;

        // done startPosition
        bool cannotGoUp = mapData.startIndexY == 1;
        bool cannotGoDown = mapData.startIndexY == mapData.mapHigh - 1;
        // curBranch holds the last move as read from the row change (up when the row index grew)
        // and decides which candidates the next step may take. preBranch holds the previously
        // chosen direction for the branching list.
        Branching curBranch = Branching.right;
        Branching preBranch = Branching.right;
        Vector2Int preIndex = mapData.startIndex;

        // i counts only rightward moves; vertical steps leave it unchanged, so the walk can take
        // more iterations than there are columns.
        for (int i = 0; i < mapData.grid.x - 2;)
        {
            (Vector2Int index, Branching branching) preferenceBranching = default;

            Vector2Int next = preIndex;
            if (curBranch == Branching.none)
            {
                preferenceBranching = GetPreferenceBranching((int)Branching.right, (int)Branching.right, preIndex);
            }
            // After a move that raised the row index, only up (row + 1) or right is offered; after
            // one that lowered it, only right or down (row - 1). This keeps the walk from turning
            // straight back on itself unless a blocking flag forces the other pair. Without either
            // condition, up, down and right all compete.
            if ((cannotGoDown || curBranch == Branching.up) && !cannotGoUp)
            {
                preferenceBranching = GetPreferenceBranching((int)Branching.up, (int)Branching.right, preIndex);//up or  right
            }
            else if (cannotGoUp || curBranch == Branching.down)
            {
                preferenceBranching = GetPreferenceBranching((int)Branching.right, (int)Branching.down, preIndex);//right or down
            }
            else
            {
                preferenceBranching = GetPreferenceBranching((int)Branching.up, (int)Branching.down, preIndex);//all
            }

            next = preferenceBranching.index;
            // cannotGoDown is taken from the cell before the move, so it steers the step after
            // next; cannotGoUp is taken from the new cell, as the top row has no row above it.
            cannotGoUp = next.y == mapData.mapHigh - 1;
            cannotGoDown = preIndex.y == 1;

            // Only a move into a higher column advances the step count.
            if (next.x > preIndex.x)
            {
                i++;
            }
            // Path cells are stored as 1. A later step that evaluates a 1 cell multiplies its end
            // distance by (1 + 1) squared = 4, so revisiting the path is discouraged but still
            // possible.
            mapData.gridMatrix[next.y, next.x] = 1;

            // Turn of branching
            curBranch = next.y > preIndex.y ? Branching.up : next.y < preIndex.y ? Branching.down : Branching.right;
            // preIndex keeps the true grid row; only the copy in next is negated for the
            // world-space lists.
            preIndex = next;
            next.y = -next.y;
            // Update collider
            mapData.colliders.Add(next);
            // Update Branchings
            mapData.branchings.Add((preBranch, preferenceBranching.branching, new Vector2Int(next.x, next.y)));
            preBranch = preferenceBranching.branching;
        }

        // Two closing entries join the walk to the end column, one at endIndex.x - 1 and one at
        // endIndex.x. Both use the final path row, not endIndexY, and the first takes the last
        // chosen direction as its previous branching.
        var lastBranging = mapData.branchings.Last();
        mapData.branchings.Add((lastBranging.Item2, Branching.right, new(mapData.endIndex.x - 1, -preIndex.y)));
        mapData.branchings.Add((Branching.none, Branching.right, new(mapData.endIndex.x, -preIndex.y)));

        // Clears the -10 obstacle marks; a boss map stops here with just the path and the two -1
        // end cells.
        CleanMap();
        if (isMapBoss)
            return;

        // The order matters: holes turn ground into 2 and -1, and GenerateTrapable then marks the
        // free cells above ground with 7. The trap and saw passes read the ground profile, and
        // GenerateHideTrap needs the 7 marks. The second CleanMap removes the leftover 7s before
        // FillWideHole adds stairs and elevators.
        GenerateHole();
        GenerateTrapable();
        GenerateTrap1(2, 4);
        GenerateSaw1(1);
        GenerateHideTrap();
        CleanMap();
        FillWideHole();
    }
    /// <summary>
    /// Traces the outline of the path as a polyline of cell corners. It starts at the (x - 0.5, y +
    /// 0.5) corner of the start cell and feeds each branching entry the last point added so far. It
    /// needs the branchings list from Generate and replaces any earlier borderColliders.
    /// </summary>
    public void HandleBorder()
    {
        mapData.borderColliders = new List<Vector2>();
        mapData.borderColliders.Add(new Vector2(-mapData.startIndex.x - 0.5f, -mapData.startIndex.y + 0.5f));
        for (int i = 0; i < mapData.branchings.Count; i++)
        {
            var getBranching = mapData.branchings[i];
            HandleCollider(getBranching.Item1, getBranching.Item2, mapData.borderColliders.Last(), getBranching.Item3);
        }
    }
    /// <summary>
    /// Adds corner points for one step. A right or up step adds the (x - 0.5, y + 0.5) corner, e.g.
    /// an entry at (12, -20) gives (11.5, -19.5). A down step after a down adds (x + 0.5, y + 0.5);
    /// after a right, it adds (x + 0.5, y + 1.5) and then (x + 0.5, y + 0.5), forming the vertical
    /// edge. A point left of lastPosBorder or equal to it is dropped, so the outline never moves
    /// left. Both down points are tested against the same passed-in lastPosBorder, and none adds
    /// nothing.
    /// </summary>
    void HandleCollider(Branching preBranch, Branching curBranch, Vector2 lastPosBorder, Vector2 nextPosCollider)
    {
        switch (curBranch)
        {
            case Branching.right:
                {
                    var nextPosBorder = getVector(nextPosCollider, -0.5f, 0.5f);
                    if (nextPosBorder.x >= lastPosBorder.x && nextPosBorder != lastPosBorder)
                        mapData.borderColliders.Add(nextPosBorder);
                    break;
                }
            case Branching.up:
                {
                    var nextPosBorder = getVector(nextPosCollider, -0.5f, 0.5f);
                    if (nextPosBorder.x >= lastPosBorder.x && nextPosBorder != lastPosBorder)
                        mapData.borderColliders.Add(nextPosBorder);
                    break;
                }
            case Branching.down:
                {
                    if (preBranch == Branching.down)
                    {
                        var nextPosBorder = getVector(nextPosCollider, 0.5f, 0.5f);
                        if (nextPosBorder.x >= lastPosBorder.x && nextPosBorder != lastPosBorder)
                            mapData.borderColliders.Add(nextPosBorder);
                    }
                    else if (preBranch == Branching.right)
                    {
                        var nextPosBorder = getVector(nextPosCollider, 0.5f, 1.5f);
                        if (nextPosBorder.x >= lastPosBorder.x && nextPosBorder != lastPosBorder)
                            mapData.borderColliders.Add(nextPosBorder);

                        nextPosBorder = getVector(nextPosCollider, 0.5f, 0.5f);
                        if (nextPosBorder.x >= lastPosBorder.x && nextPosBorder != lastPosBorder)
                            mapData.borderColliders.Add(nextPosBorder);
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Vector2 is a struct, so cur is a copy and the caller's vector is left unchanged.
    /// </summary>
    Vector2 getVector(Vector2 cur, float deltaX, float deltaY)
    {
        cur.x += deltaX;
        cur.y += deltaY;
        return cur;
    }
    /// <summary>
    /// Resets the temporary codes -10 (obstacle stamps) and 7 (free cells marked by
    /// GenerateTrapable) to 0 and keeps every other code.
    /// </summary>
    void CleanMap()
    {
        for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
        {
            for (int j = 0; j < mapData.gridMatrix.GetLength(1); j++)
            {
                if (mapData.gridMatrix[i, j] == -10 || mapData.gridMatrix[i, j] == 7)
                {
                    mapData.gridMatrix[i, j] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Debug dump of gridMatrix, one line per row. 0 prints as _, and every value other than -1
    /// gets a leading space, so -1 and single-digit codes take the same width.
    /// </summary>
    void LogMatrix(string header)
    {
        s = header + "\n";
        for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
        {
            for (int j = 0; j < mapData.gridMatrix.GetLength(1); j++)
            {
                if (mapData.gridMatrix[i, j] != -1)
                {
                    s += " ";
                }
                s += mapData.gridMatrix[i, j] == 0 ? "_" : mapData.gridMatrix[i, j].ToString();
            }
            s += "\n";
        }
        Debug.Log(s);
    }
    /// <summary>
    /// Cuts between holeMinCount and holeMaxCount holes, both inclusive because the int upper bound
    /// is raised by one. Each hole is centred on a random column from 7 to the column count minus
    /// 6. The raw edges are collected in holesIndex for FillWideHole.
    /// </summary>
    void GenerateHole()
    {
        if (!mapData.hasHole)
            return;
        holesIndex = new();
        MapObject holeWalkable = new MapObject(1, 1, 0, 0);
        int holeCount = Random.Range(mapData.holeMinCount, mapData.holeMaxCount + 1);
        Vector2Int[] holeIndexes = new Vector2Int[holeCount];
        for (int i = 0; i < holeCount; i++)
        {
            holeIndexes[i] = new Vector2Int(Random.Range(7, mapData.gridMatrix.GetLength(1) - 5), 0);
            var holeIndex = holeIndexes[i].x;
            GenerateHoleAt(holeIndex, holeWalkable.width, -10f, holesIndex);
        }
    }
    /// <summary>
    /// Finds runs of free cells that lie directly on top of ground and marks them 7, splitting each
    /// run into entries of (first cell, length, flag) in two lists. trapableRanges9 closes an entry
    /// at 9 cells and trapableRanges6 at 6, so GenerateTrap can pick runs long enough for its 7- or
    /// 4-cell traps. Both lists are seeded with a length-1 entry on the row above the start cell,
    /// so a last entry can be read before any run is found.
    /// </summary>
    void GenerateTrapable()
    {
        if (!mapData.hasTrap && !mapData.hasSaw)
            return;

        mapData.trapableRanges9 = new();
        mapData.trapableRanges9.Add((mapData.startIndex + Vector2Int.down, 1,false));
        mapData.trapableRanges6 = new();
        mapData.trapableRanges6.Add((mapData.startIndex + Vector2Int.down, 1,false));

        int first = 0;
        int preRow = mapData.startIndexY - 1;
        // col advances inside the body: each column's top-down scan either skips the column or
        // consumes a whole run and leaves col just past it.
        for (int col = 3; col < mapData.gridMatrix.GetLength(1) - 3;)
        {
            for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
            {
                var cur = mapData.gridMatrix[i, col];

                int currentRow = 0;
                // The topmost non-zero cell decides the column. Codes 2, -1, 8, 9 and 10 skip it,
                // and ground of 1 or 3 starts a run one row above. Any other code, such as 7 or 6,
                // is passed over, and the scan continues down the column.
                if (cur == 2 ||
                    cur == -1 ||
                    cur == 8 ||
                    cur == 9 ||
                    cur == 10)
                {
                    col++;
                    break;
                }
                else if (cur == 1 || cur == 3)
                {
                    int curCol = col;
                    currentRow = i - 1;
                    if (currentRow < 0)
                    {
                        col++;
                        break;
                    }
                    // Walks right along the same ground row, counting cells in first, while the
                    // next ground cell is 1 or 3 and the cell above it is 0. It also stops at the
                    // second-to-last column, or when the cell above the free row is not empty
                    // (checked only when currentRow is 2 or more). For example, ground 1 in row 20
                    // at columns 30 to 34 followed by a 2 in column 35 gives first = 5, col = 35,
                    // and 7s at row 19, columns 30 to 34.
                    do
                    {
                        cur = mapData.gridMatrix[i, col + 1];
                        first++;
                        col++;
                        if (col + 1 >= mapData.gridMatrix.GetLength(1) || (currentRow - 1 > 0 && mapData.gridMatrix[currentRow - 1, col] != 0))
                        {
                            break;
                        }
                    }
                    while (mapData.gridMatrix[currentRow, col + 1] == 0 && (cur == 1 || cur == 3));
                    int last = first;
                    if (last > 0)
                    {
                        var rangeVector9 = mapData.trapableRanges9[mapData.trapableRanges9.Count - 1];
                        var rangeVector6 = mapData.trapableRanges6[mapData.trapableRanges6.Count - 1];

                        // A new zero-length entry at the run's first cell opens whenever curCol -
                        // begin.x + length of the last entry exceeds 1; e.g. a last entry from
                        // column 10 with length 3 and a run at column 13 gives 13 - 10 + 3 = 6.
                        if (curCol - rangeVector9.Item1.x + rangeVector9.Item2 > 1)
                        {
                            mapData.trapableRanges9.Add((new Vector2Int(curCol, currentRow), 0, false));
                        }
                        if (curCol - rangeVector6.Item1.x + rangeVector6.Item2 > 1)
                        {
                            mapData.trapableRanges6.Add((new Vector2Int(curCol, currentRow), 0, false));
                        }

                        for (int step = 0; step < last; step++)
                        {
                            int h = curCol + step;
                            mapData.gridMatrix[currentRow, curCol + step] = 7;

                            // A change of row opens a new length-1 entry. On the same row the last
                            // entry grows, and when it reaches 9 (or 6), a zero-length entry opens
                            // at that same cell, so later cells land in a new chunk. preRow
                            // changes only when a new row starts.
                            if (currentRow != preRow)
                            {
                                mapData.trapableRanges9.Add((new Vector2Int(h, currentRow), 1,false));
                                mapData.trapableRanges6.Add((new Vector2Int(h, currentRow), 1,false));
                                preRow = currentRow;
                            }
                            else
                            {
                                rangeVector9 = mapData.trapableRanges9[mapData.trapableRanges9.Count - 1];
                                rangeVector9.Item2 = rangeVector9.Item2 + 1;
                                mapData.trapableRanges9[mapData.trapableRanges9.Count - 1] = rangeVector9;

                                if (rangeVector9.Item2 == 9)
                                {
                                    mapData.trapableRanges9.Add((new Vector2Int(h, currentRow), 0,false));
                                }

                                rangeVector6 = mapData.trapableRanges6[mapData.trapableRanges6.Count - 1];
                                rangeVector6.Item2 = rangeVector6.Item2 + 1;
                                mapData.trapableRanges6[mapData.trapableRanges6.Count - 1] = rangeVector6;

                                if (rangeVector6.Item2 == 6)
                                {
                                    mapData.trapableRanges6.Add((new Vector2Int(h, currentRow), 0,false));
                                }
                            }
                        }
                    }
                    // first is reset, and the outer loop resumes at the column just after the run.
                    first = 0;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// With more than two entries, flags two distinct entries by redrawing random indexes until an
    /// unflagged one comes up. It then writes 8 into seven cells on each flagged entry's row,
    /// starting at begin.x + length / 2 - 3; begin.x 20 with length 9 gives columns 21 to 27. The
    /// list is a ToList copy of value tuples, so the flags do not reach mapData's lists.
    /// </summary>
    void genTrap9Length(List<(Vector2Int begin, int length,bool hasTrap)> length9)
    {
        if (length9.Count > 2)
        {
            var canHaveTrap = 2;
            while (canHaveTrap > 0)
            {
                var collideIndex = Random.Range(0, length9.Count);
                if (!length9[collideIndex].hasTrap)
                {
                    var curTemp = length9[collideIndex];

                    curTemp.hasTrap = true;
                    length9[collideIndex] = curTemp;
                    canHaveTrap--;
                }
            }
        }
        for (int i = 0; i < length9.Count; i++)
        {
            if (length9[i].hasTrap)
            {
                Vector2Int begin = length9[i].begin;
                int middle = begin.x + length9[i].length / 2 - 4 + 1;

                for (int j = middle; j < middle + 7; j++)
                {
                    mapData.gridMatrix[begin.y, j] = 8;
                }
            }
        }
    }
    /// <summary>
    /// Flags Random.Range(1, Count) distinct entries, i.e. 1 to Count - 1. It then writes 8 into
    /// four cells on each flagged entry's row, starting at begin.x + length / 2 - 2; begin.x 30
    /// with length 6 gives columns 31 to 34.
    /// </summary>
    void genTrap6Length(List<(Vector2Int begin, int length,bool hasTrap)> length6)
    {
        var canHaveTrap = Random.Range(1, length6.Count);
        while (canHaveTrap > 0)
        {
            var collideIndex = Random.Range(0, length6.Count);
            if (!length6[collideIndex].hasTrap)
            {
                var curTemp = length6[collideIndex];

                curTemp.hasTrap = true;
                length6[collideIndex] = curTemp;
                canHaveTrap--;
            }
        }

        for (int i = 0; i < length6.Count; i++)
        {
            if (length6[i].hasTrap)
            {
                Vector2Int begin = length6[i].begin;
                int middle = begin.x + length6[i].length / 2 - 3 + 1;

                for (int j = middle; j < middle + 4; j++)
                {
                    mapData.gridMatrix[begin.y, j] = 8;
                }
            }
        }
    }
    /// <summary>
    /// Reads the lists built by GenerateTrapable, so it has to run after it. It prefers the 9-cell
    /// entries when more than two exist, otherwise falls back to any 6-cell entries, and does
    /// nothing if neither list holds a full-length entry.
    /// </summary>
    public void GenerateTrap()
    {
        if (!mapData.hasTrap)
            return;
        var trapFix9 = mapData.trapableRanges9.Where(x =>
        {
            return x.Item2 >= 9;
        }).Select(x => x).ToList();

        if (trapFix9.Count > 2)
        {
            genTrap9Length(trapFix9);
            return;
        }
        var trapFix6 = mapData.trapableRanges6.Where(x =>
        {
            return x.Item2 >= 6;
        }).Select(x => x).ToList();
        if (trapFix6.Count > 0)
        {
            genTrap6Length(trapFix6);
            return;
        }

    }
    /// <summary>
    /// For each column from 5 to the column count minus 4, returns the topmost row holding 1 or -1,
    /// scanning all but the last two rows. A column with neither, such as a hole column filled with
    /// 2, yields the marker (rows, cols), which no scanned row can equal. Smaller rows mean higher
    /// ground.
    /// </summary>
    List<HighofFirstGround> GetHighofFirstGround()
    {
        List<HighofFirstGround> rows_cols = new List<HighofFirstGround>();
        HighofFirstGround rc;
        int rows = mapData.gridMatrix.GetLength(0);
        int cols = mapData.gridMatrix.GetLength(1);
        bool smallPipe = true;
        // Tìm các điểm chặn từ cột 5 đến cols-3
        for (int j = 5; j < cols - 3; j++)
        {
            smallPipe = true;

            for (int i = 0; i < rows - 2; i++)
            {
                if (mapData.gridMatrix[i, j] == -1 || mapData.gridMatrix[i, j] == 1)
                {
                    rc.row = i;
                    rc.col = j;
                    rows_cols.Add(rc);
                    smallPipe = false;
                    break;
                }
            }
            if (smallPipe)
            {
                rc.row = rows;
                rc.col = cols;
                rows_cols.Add(rc);
            }
        }
        return rows_cols;
    }

    /// <summary>
    /// Groups neighbouring columns that share the same top row. It fills the cell above each column
    /// of a group with 8 when the group is minDistance to maxDistance columns wide, starts at entry
    /// 2 or later, has a column after it, is not the no-ground marker, and sits lower (at a larger
    /// row) than the columns on both sides. Example: with tops [11, 10, 12, 12, 12, 9], entries 2
    /// to 4 form a 3-wide group lower than 10 and 9, so row 11 of those columns gets 8.
    /// </summary>
    public void GenerateTrap1(int minDistance, int maxDistance)
    {
        if (!mapData.hasTrap)
            return;
        int rows = mapData.gridMatrix.GetLength(0);
        var rows_cols = GetHighofFirstGround();
        // Duyệt qua các cột
        int start = 0;
        int end = 0;
        int distance = 1;
        int counterDebug = 0;
        while (start < rows_cols.Count - 1)
        {
            end = start + 1;
            for (; end < rows_cols.Count; end++)
            {
                if (rows_cols[end].row != rows_cols[start].row)
                {
                    break;
                }
                distance++;
            }
            // end is the first entry after the group, end - distance is its first entry, and end -
            // distance - 1 is the column before it.
            if (distance >= minDistance && distance <= maxDistance && end - distance - 1 > 0
                && end < rows_cols.Count && rows_cols[end - distance].row != rows && rows_cols[end - distance].row > rows_cols[end - distance - 1].row && rows_cols[end - distance].row > rows_cols[end].row)
            {
                for (int i = 0; i < distance; i++)
                {
                    // The group's row is larger than a neighbour's row, so it is at least 1 and
                    // row - 1 stays inside the grid.
                    mapData.gridMatrix[rows_cols[end - distance + i].row - 1, rows_cols[end - distance + i].col] = 8;
                }
            }
            start = end;
            distance = 1;
            counterDebug++;
            // Caps the scan at 101 groups.
            if (counterDebug > 100) break;
        }
    }
    /// <summary>
    /// Repeats the top-row scan of GetHighofFirstGround inline and applies the GenerateTrap1 test
    /// with a width of exactly distance. It writes a single 9 above the first column of each match;
    /// with distance 1, that is a lone column lower than both its neighbours.
    /// </summary>
    void GenerateSaw1(int distance)
    {
        if (!mapData.hasSaw)
            return;
        int rows = mapData.gridMatrix.GetLength(0);
        int cols = mapData.gridMatrix.GetLength(1);

        List<HighofFirstGround> rows_cols = new List<HighofFirstGround>();
        HighofFirstGround rc;
        bool smallPipe = true;
        // Tìm các điểm chặn từ cột 5 đến cols-3
        for (int j = 5; j < cols - 3; j++)
        {
            smallPipe = true;

            for (int i = 0; i < rows - 2; i++)
            {
                if (mapData.gridMatrix[i, j] == -1 || mapData.gridMatrix[i, j] == 1)
                {
                    rc.row = i;
                    rc.col = j;
                    rows_cols.Add(rc);
                    smallPipe = false;
                    break;
                }
            }
            if (smallPipe)
            {
                rc.row = rows;
                rc.col = cols;
                rows_cols.Add(rc);
            }
        }
        // Duyệt qua các cột
        int start = 0;
        int end = 0;
        int distanceDelta = 1;
        int counterDebug = 0;
        while (start < rows_cols.Count - 1)
        {
            end = start + 1;
            for (; end < rows_cols.Count; end++)
            {
                if (rows_cols[end].row != rows_cols[start].row)
                {
                    break;
                }
                distanceDelta++;
            }
            if (distanceDelta == distance && rows_cols[end - distanceDelta].row != rows && end - distanceDelta - 1 > 0
               && end < rows_cols.Count && rows_cols[end - distanceDelta].row > rows_cols[end - distanceDelta - 1].row && rows_cols[end - distanceDelta].row > rows_cols[end].row)
            {
                mapData.gridMatrix[rows_cols[end - distanceDelta].row - 1, rows_cols[end - distanceDelta].col] = 9;
            }
            start = end;
            distanceDelta = 1;
            counterDebug++;
            if (counterDebug > 100) break;
        }
    }
    /// <summary>
    /// Tries to turn 7 cells from column 8 onward into 9 until trapCounter, drawn from sawMinCount
    /// up to but not including sawMaxCount, reaches zero or 100 passes are done. For each 7 cell it
    /// counts the unbroken columns just before and just after it that hold an 8 or 9 anywhere. It
    /// reads the 7 marks, so GenerateTrapable has to run first and CleanMap must not have cleared
    /// them yet.
    /// </summary>
    void GenerateSaw()
    {
        if (!mapData.hasSaw)
            return;
        trapCounter = Random.Range(mapData.sawMinCount, mapData.sawMaxCount);
        trapCountCached = trapCounter;
        loopTimes = 0;
        while (trapCounter > 0 && loopTimes < 100)
        {
            for (int j = 8; j < mapData.gridMatrix.GetLength(1); j++)
            {
                if (trapCounter == 0) break;
                // kiem tra cac hang de xac dinh cac factor moi truong
                for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
                {
                    if (mapData.gridMatrix[i, j] == 7)
                    {
                        int numberFrouper3Behind = 0;
                        int numberFrouper3Forward = 0;
                        int checkStep = j;
                        //Check behind with saw1 and saw2
                        while ((--checkStep) >= 0)
                        {
                            bool objectExist = false;
                            for (int m = 0; m < mapData.gridMatrix.GetLength(0); m++)
                            {
                                // The assignment takes the whole || test, so objectExist is true
                                // for a 9 or an 8; the first column without either ends the count.
                                if (objectExist = mapData.gridMatrix[m, checkStep] == 9 || mapData.gridMatrix[m, checkStep] == 8)
                                {
                                    numberFrouper3Behind++;
                                    break;
                                }
                            }
                            if (!objectExist)
                                break;
                        }

                        //Check forward with saw1 and saw 2
                        checkStep = j;
                        while ((++checkStep) < mapData.gridMatrix.GetLength(1))
                        {
                            bool objectExist = false;
                            for (int m = 0; m < mapData.gridMatrix.GetLength(0); m++)
                            {
                                if (objectExist = mapData.gridMatrix[m, checkStep] == 9 || mapData.gridMatrix[m, checkStep] == 8)
                                {
                                    numberFrouper3Forward++;
                                    break;
                                }
                            }
                            if (!objectExist)
                                break;
                        }
                        // A 9 is placed when one side has fewer than 2 such columns and the other
                        // at most 2: behind 1 with forward 2 is accepted, and behind 2 with
                        // forward 2 is refused.
                        if (((numberFrouper3Behind < 2 && numberFrouper3Forward <= 2)
                            || (numberFrouper3Behind <= 2 && numberFrouper3Forward < 2)))
                        {
                            mapData.gridMatrix[i, j] = 9;
                            trapCounter -= 1;
                            if (trapCounter == 0)
                                break;
                        }
                    }
                }
            }
            loopTimes++;
        }

    }
    /// <summary>
    /// Works like GenerateSaw, with three differences: each 7 cell gets a 7 in 33 chance per pass
    /// (0 to 6 out of 0 to 32), only neighbouring columns holding 10 are counted, and the 10 is
    /// written one row below the mark, replacing the ground the run sits on. The count comes from
    /// trapMinCount up to but not including trapMaxCount. Repeated passes give unchosen cells new
    /// draws, up to 100 passes.
    /// </summary>
    void GenerateHideTrap()
    {
        if (!mapData.hasHideTrap)
            return;
        trapCounter = Random.Range(mapData.trapMinCount, mapData.trapMaxCount);
        trapCountCached = trapCounter;
        loopTimes = 0;
        while (trapCounter > 0 && loopTimes < 100)
        {
            for (int j = 0; j < mapData.gridMatrix.GetLength(1); j++)
            {
                if (trapCounter == 0) break;
                for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
                {
                    if (mapData.gridMatrix[i, j] == 7)
                    {
                        if (Random.Range(0, 33) <= 6)
                        {
                            //Check behind with hideTrap  
                            int numberFrouper3Behind = 0;
                            int checkStep = j;
                            while ((--checkStep) >= 0)
                            {
                                bool objectExist = false;
                                for (int m = 0; m < mapData.gridMatrix.GetLength(0); m++)
                                {
                                    if (objectExist = mapData.gridMatrix[m, checkStep] == 10)
                                    {
                                        numberFrouper3Behind++;
                                        break;
                                    }
                                }
                                if (!objectExist)
                                    break;
                            }

                            //Check forward with hideTrap 
                            int numberFrouper3Forward = 0;
                            checkStep = j;
                            while ((++checkStep) < mapData.gridMatrix.GetLength(1))
                            {
                                bool objectExist = false;
                                for (int m = 0; m < mapData.gridMatrix.GetLength(0); m++)
                                {
                                    if (objectExist = mapData.gridMatrix[m, checkStep] == 10)
                                    {
                                        numberFrouper3Forward++;
                                        break;
                                    }
                                }
                                if (!objectExist)
                                    break;
                            }
                            // The row below the mark must exist before it is written.
                            if (i + 1 < mapData.gridMatrix.GetLength(0)
                                && ((numberFrouper3Behind < 2 && numberFrouper3Forward <= 2)
                                || (numberFrouper3Behind <= 2 && numberFrouper3Forward < 2)))
                            {
                                mapData.gridMatrix[i + 1, j] = 10;
                                trapCounter -= 1;
                                if (trapCounter == 0)
                                    break;
                            }
                        }
                    }
                }
            }
            loopTimes++;
        }

    }
    /// <summary>
    /// Cuts a hole centred on holeIndex. Its edge columns are floor(holeIndex ∓ width / 2), so
    /// holeIndex 20 with width 1 gives columns 19 and 20. In each edge column it finds the topmost
    /// 1, 2 or -1, leaving row 0 if there is none. It marks the ground just outside the hole and
    /// fills every column from edge to edge with 2 before recording the edges.
    /// </summary>
    void GenerateHoleAt(int holeIndex, float width, float depth, List<(Vector2Int, Vector2Int)> indexesInfor)
    {
        // Find leftsolid
        Vector2Int leftChecker = new Vector2Int(Mathf.FloorToInt(holeIndex - width / 2), 0);
        for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
        {
            var getType = mapData.gridMatrix[i, leftChecker.x];
            if (getType == 1 || getType == 2 || getType == -1)
            {
                leftChecker.y = i;
                break;
            }
        }

        // Find rightsolid
        Vector2Int rightChecker = new Vector2Int(Mathf.FloorToInt(holeIndex + width / 2), 0);
        for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
        {
            var getType = mapData.gridMatrix[i, rightChecker.x];
            if (getType == 1 || getType == 2 || getType == -1)
            {
                rightChecker.y = i;
                break;
            }
        }

        int leftIndex = leftChecker.x;
        int rightIndex = rightChecker.x;
        // Edges at column 0 or at the last column are refused, so the col - 1 and col + 1 reads
        // below stay inside the grid.
        if (leftIndex <= 0 || rightIndex >= mapData.gridMatrix.GetLength(1) - 1) return;
        // write map data
        for (int col = leftIndex; col <= rightIndex; col++)
        {
            if (col == leftIndex)
            {
                for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
                {
                    var q = i;
                    var getType = mapData.gridMatrix[q, col - 1];
                    if (getType == -1)
                    {
                        break;
                    }
                    else if (getType == 1)
                    {
                        // The first ground cell of the column just outside the hole becomes -1; if
                        // a -1 is met first, that column is left as it is.
                        mapData.gridMatrix[q, col - 1] = -1;
                        int step = q;
                        while (q < mapData.gridMatrix.GetLength(0))
                        {
                            if (mapData.gridMatrix[step, col - 1] == 1)
                            {
                                mapData.gridMatrix[step, col - 1] = 0;
                            }
                            q++;
                        }
                        break;
                    }
                }

            }
            if (col == rightIndex)
            {
                for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
                {
                    var q = i;
                    var getType = mapData.gridMatrix[q, col + 1];
                    if (getType == -1)
                    {
                        break;
                    }
                    else if (getType == 1)
                    {
                        mapData.gridMatrix[q, col + 1] = -1;
                        int step = q;
                        while (q < mapData.gridMatrix.GetLength(0))
                        {
                            if (mapData.gridMatrix[step, col + 1] == 1)
                            {
                                mapData.gridMatrix[step, col + 1] = 0;
                            }
                            q++;
                        }
                        break;
                    }
                }
            }
            // Every row from the smaller (higher) edge row down becomes 2, which removes the path
            // cells in these columns.
            for (int i = 0; i < mapData.gridMatrix.GetLength(0); i++)
            {
                if (i >= (leftChecker.y < rightChecker.y ? leftChecker.y : rightChecker.y))
                    mapData.gridMatrix[i, col] = 2;
            }
        }

        // insert last 2 hole index
        indexesInfor.Add((leftChecker, rightChecker));
    }

    /// <summary>
    /// Sorts the raw holes by left column and merges each run whose next left edge lies at most one
    /// column past the current right edge. Holes 5-7, 8-10 and 14-15 become 5-10 and 14-15, since 8
    /// - 7 = 1 but 14 - 10 = 4. A merged hole keeps the left cell of its first hole and the right
    /// cell of its last. The result replaces mapData.holesIndex and feeds the stair and elevator
    /// passes.
    /// </summary>
    public void FillWideHole()
    {
        // Nothing to merge when GenerateHole has never created the list.
        if (holesIndex == null) return;

        // Sắp xếp các phần tử theo mapData.holesIndex[i].leftindex
        holesIndex = holesIndex.OrderBy(lPos => lPos.Item1.x).ToList();

        List<(Vector2Int, Vector2Int)> result = new List<(Vector2Int, Vector2Int)>();

        for (int i = 0; i < holesIndex.Count; i++)
        {
            int gStart = i;
            int endIndex = (int)holesIndex[i].Item2.x;

            i++;
            if (i < holesIndex.Count)
            {
                do
                {
                    if (holesIndex[i].Item1.x - endIndex > 1)
                    {
                        break;
                    }

                    endIndex = (int)holesIndex[i].Item2.x;
                    i++;

                } while (i < holesIndex.Count);
            }

            // i - 1 is the last merged hole, since i was moved one past it; i is then stepped
            // back so the outer i++ lands on the unmerged hole that stopped the run.
            result.Add((holesIndex[gStart].Item1, holesIndex[i != gStart ? i - 1 : gStart].Item2));
            i--;
        }


        mapData.holesIndex = result;
        GenerateSkyStair(result);
        GenerateVerticalElevator(4);
        GenerateElevatorInHoles();
        SetFirstLastIsUnPutable(5);
    }
    /// <summary>
    /// Places stepping cells of value 3 to 5 across each merged hole. A hole whose right edge row
    /// is larger than its left gets a length from the edge-to-edge vector, stretched by a factor
    /// built from Mathf.Cos of the angle between the two edge vectors. Any other hole uses its
    /// column width, e.g. 23 gives two cells at left + 5 and left + 15, on rows interpolated
    /// halfway and then fully toward the right edge row. A remainder over 5 adds a 3 or 4 at left +
    /// 10·n + 3 on the middle row, and lengths 6 to 9 get one middle cell.
    /// </summary>
    void GenerateSkyStair(List<(Vector2Int, Vector2Int)> newholesIndex)
    {
        foreach (var holeInfor in newholesIndex)
        {
            Vector2Int sizeHole = holeInfor.Item2 - holeInfor.Item1;
            float angle = Mathf.Abs(Mathf.Cos(Vector2.Angle(holeInfor.Item2, holeInfor.Item1)));
            int distanceCol = holeInfor.Item2.y > holeInfor.Item1.y ? Mathf.CeilToInt(sizeHole.magnitude * (1 + angle * Mathf.Deg2Rad)) : (holeInfor.Item2.x - holeInfor.Item1.x);
            if (distanceCol >= 10)
            {
                int current = distanceCol / 10;
                for (int i = 0; i < current; i++)
                {
                    int trapableRows = (int)Mathf.Lerp(holeInfor.Item1.y, holeInfor.Item2.y, ((float)(i + 1) / (float)current));
                    mapData.gridMatrix[trapableRows, holeInfor.Item1.x + (10 * (i + 1)) - 5] = Random.Range(3, 6);
                }
                if (distanceCol - (10 * current) > 5)
                {
                    mapData.gridMatrix[(holeInfor.Item1.y + holeInfor.Item2.y) / 2, holeInfor.Item1.x + (10 * current) + 3] = Random.Range(3, 5);
                }
            }
            else if (distanceCol > 5)
            {
                mapData.gridMatrix[(holeInfor.Item1.y + holeInfor.Item2.y) / 2, holeInfor.Item1.x + (int)distanceCol / 2] = Random.Range(3, 5);
            }
        }
    }
    /// <summary>
    /// For columns 0 to unitCount + 4 (0 to 9 for the call with 5), turns the topmost 1 or -1 into
    /// -1, the same code the start and end cells carry.
    /// </summary>
    void SetFirstLastIsUnPutable(int unitCount)
    {
        var rowNumber = mapData.gridMatrix.GetLength(0);
        for (int i = 0; i < unitCount + 5; i++)
        {
            for (int j = 0; j < rowNumber; j++)
            {
                var types = mapData.gridMatrix[j, i];
                if (types == 1 || types == -1)
                {
                    mapData.gridMatrix[j, i] = -1;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Finds the leftmost column holding a 1 or -1 and rewrites it and the next unitCount - 1
    /// columns as a flat block: rows above the found row become 0 and the rest 1. It returns after
    /// the first match, so only one block is written.
    /// </summary>
    void SetFirstLastIsGround(int unitCount)
    {
        var colNumber = mapData.gridMatrix.GetLength(1);
        var rowNumber = mapData.gridMatrix.GetLength(0);
        for (int i = 0; i < colNumber; i++)
        {
            for (int j = 0; j < rowNumber; j++)
            {
                var types = mapData.gridMatrix[j, i];
                if (types == 1 || types == -1)
                {
                    for (int h = i; h < i + unitCount; h++)
                    {
                        for (int k = 0; k < rowNumber; k++)
                        {
                            mapData.gridMatrix[k, h] = k < j ? 0 : 1;
                        }
                    }
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Scans columns for gaps without any 1 or -1, counting them in cur; hole columns hold 2, so
    /// they count as gap. When ground returns at least 3 rows away from the ground before the gap,
    /// it writes a 6 three rows below the earlier ground row, in the first gap column, col - cur.
    /// Example: ground at row 10, columns 20 to 23 empty, then ground at row 14 in column 24 puts a
    /// 6 at row 13, column 20.
    /// </summary>
    void GenerateElevatorInHoles()
    {
        int leftStep = -1;
        bool startStep = false;
        bool lowerThanLeftStep;
        int cur = 0;

        for (int col = 0; col < mapData.gridMatrix.GetLength(1); col++)
        {
            lowerThanLeftStep = true;
            for (int row = 0; row < mapData.gridMatrix.GetLength(0); row++)
            {
                var state = mapData.gridMatrix[row, col];
                if (state == 1 || state == -1)
                {
                    lowerThanLeftStep = false;
                    if (startStep && leftStep != -1)
                    {
                        var turningStep = row;
                        if (Mathf.Abs(row - leftStep) >= 3)
                        {
                            if (leftStep + 3 < mapData.gridMatrix.GetLength(0) && col - cur < mapData.gridMatrix.GetLength(1))
                                mapData.gridMatrix[leftStep + 3, col - cur] = 6;
                        }
                        startStep = false;
                        leftStep = turningStep;
                        break;
                    }
                    leftStep = row;
                    break;
                }
            }
            if (lowerThanLeftStep)
            {
                startStep = true;
                cur++;
            }
            else
            {
                cur = 0;
            }
        }
    }
    /// <summary>
    /// Compares the top ground row (1 or -1) of each column with that of the column before, and a
    /// column without ground resets the comparison. Where the step is at least distance rows, a 6
    /// goes two rows above the lower ground, on the lower side. Rows 10 then 15 at columns 39 and
    /// 40 give row 13 of column 40, and 15 then 10 give row 13 of column 39. The lower row is at
    /// least distance below row 0, so for 4 the written row is at least 2.
    /// </summary>
    void GenerateVerticalElevator(int distance)
    {
        int topStep = -1;
        int currentStep = 0;
        bool lowerThanTop = false;
        for (int col = 1; col < mapData.gridMatrix.GetLength(1) - 1; col++)
        {
            lowerThanTop = false;
            for (int row = 0; row < mapData.gridMatrix.GetLength(0); row++)
            {
                var state = mapData.gridMatrix[row, col];
                if (state == 1 || state == -1)
                {
                    lowerThanTop = true;
                    if (topStep == -1)
                    {
                        topStep = row;
                        break;
                    }
                    currentStep = row;
                    var foundMinDistance = distance;
                    if (Mathf.Abs(currentStep - topStep) >= foundMinDistance)
                    {
                        if (currentStep > topStep)
                        {
                            mapData.gridMatrix[currentStep - 2, col] = 6;
                        }
                        else
                        {
                            mapData.gridMatrix[topStep - 2, col - 1] = 6;
                        }
                    }
                    topStep = currentStep;
                    break;
                }
            }
            if (!lowerThanTop)
            {
                topStep = -1;
            }
        }
    }
    /// <summary>
    /// True with about a percent-in-100 chance; the float Random.Range includes both ends, so 100
    /// always passes.
    /// </summary>
    bool GetDecision(float percent)
    {
        return Random.Range(0f, 100f) <= percent;
    }

    (Vector2Int index, Branching branching) GetPreferenceBranching(int lowerLimitGroup, int upperLimitGroup, Vector2Int lastIndex)
    {
        #region GETLOWER
        // get lower
        var getLimitLowerIndex = GetPosFromDirect(lowerLimitGroup, lastIndex);
        // Each candidate costs its distance from the start plus its distance to the end times
        // (cell value + 1) squared. An empty cell weighs 1, a path cell 4, a -10 obstacle 81 and a
        // -1 end cell 0, so the walk heads for the end, avoids stamped blocks and is drawn onto
        // the end cell. The lowest cost wins. Example: from (5, 10) with start (0, 10) and end
        // (59, 12), an empty right neighbour (6, 10) costs 6 + about 53.04.
        float startUnityRight = Vector2Int.Distance(getLimitLowerIndex, mapData.startIndex);
        float endUnityRight = Vector2Int.Distance(getLimitLowerIndex, mapData.endIndex) * Mathf.Pow(mapData.gridMatrix[getLimitLowerIndex.y, getLimitLowerIndex.x] + 1, 2);
        float totalUint = startUnityRight + endUnityRight;
        #endregion


        // get upper
        var getLimitUpperIndex = GetPosFromDirect(upperLimitGroup, lastIndex);
        float startUnityLeft = Vector2Int.Distance(getLimitUpperIndex, mapData.startIndex);
        float endUnityLeft = Vector2Int.Distance(getLimitUpperIndex, mapData.endIndex) * Mathf.Pow(mapData.gridMatrix[getLimitUpperIndex.y, getLimitUpperIndex.x] + 1, 2);
        float totalUnityLeft = startUnityLeft + endUnityLeft;
        // The up-and-down case adds a third candidate at (up + down) / 2 = (1 + 3) / 2 = 2, which
        // is Branching.right.
        if (lowerLimitGroup == (int)Branching.up && upperLimitGroup == (int)Branching.down)
        {
            #region MIDDLE
            // middle
            var getLimitMiddleIndex = GetPosFromDirect((lowerLimitGroup + upperLimitGroup) / 2, lastIndex);
            float curUnityMiddle = Vector2Int.Distance(getLimitMiddleIndex, mapData.startIndex);
            float endUnityMiddle = Vector2Int.Distance(getLimitMiddleIndex, mapData.endIndex) * Mathf.Pow(mapData.gridMatrix[getLimitMiddleIndex.y, getLimitMiddleIndex.x] + 1, 2);
            float totalUnityMiddle = curUnityMiddle + endUnityMiddle;
            #endregion

            // get highest
            var next = GetBestPath(new float[] { totalUint, totalUnityLeft, totalUnityMiddle },
                new Vector2Int[] {
                    GetDirectFromInt(lowerLimitGroup),
                    GetDirectFromInt(upperLimitGroup),
                    GetDirectFromInt((lowerLimitGroup + upperLimitGroup) / 2)
                });
            next += lastIndex;
            // The returned branching is read from the move: right if the column grew, up if the
            // row shrank, otherwise down. GetDirectFromInt(up) adds one to the row, so that move
            // is reported here as down.
            return (next, next.x > lastIndex.x ? Branching.right : next.y < lastIndex.y ? Branching.up : Branching.down);
        }
        // get highest
        var preferenceNext = GetBestPath(new float[] { totalUint, totalUnityLeft },
            new Vector2Int[] {
                    GetDirectFromInt(lowerLimitGroup),
                    GetDirectFromInt(upperLimitGroup)
            });
        preferenceNext += lastIndex;

        return (preferenceNext, preferenceNext.x > lastIndex.x ? Branching.right : preferenceNext.y < lastIndex.y ? Branching.up : Branching.down);
    }

    /// <summary>
    /// Array.IndexOf finds the first smallest cost, so on a tie the earlier candidate wins; the two
    /// arrays must be the same length and in matching order.
    /// </summary>
    Vector2Int GetBestPath(float[] choicesValue, Vector2Int[] choicesPath)
    {
        return choicesPath[Array.IndexOf(choicesValue, choicesValue.Min())];
    }

    /// <summary>
    /// Maps 0, 1 and 2 to none, up and right, the same as casting to the enum; any other int
    /// becomes down.
    /// </summary>
    Branching GetBranchingFromDirect(int direct)
    {
        switch (direct)
        {
            case 2:
                return Branching.right;
            case 1:
                return Branching.up;
            case 0:
                return Branching.none;
            default:
                return Branching.down;
        }
    }

    /// <summary>
    /// none falls through to the default and gives Vector2Int.down, whereas GetDirectFromInt
    /// returns zero for none.
    /// </summary>
    Vector2Int GetDirectFromBranch(Branching branch)
    {
        switch (branch)
        {
            case Branching.right:
                return Vector2Int.right;
            case Branching.up:
                return Vector2Int.up;
            default:
                return Vector2Int.down;
        }
    }

    /// <summary>
    /// Offsets preIndex by the direction for that enum value; Vector2Int is a struct, so the
    /// caller's preIndex is unchanged.
    /// </summary>
    Vector2Int GetPosFromDirect(int direct, Vector2Int preIndex)
    {
        var direction = GetDirectFromInt(direct);
        return direction += preIndex;
    }

    /// <summary>
    /// Vector2Int.up is (0, 1), so up adds one to the grid row and down subtracts one; unknown
    /// values fall through to down.
    /// </summary>
    Vector2Int GetDirectFromInt(int direct)
    {
        switch (direct)
        {
            case (int)Branching.right:
                return Vector2Int.right;
            case (int)Branching.up:
                return Vector2Int.up;
            case (int)Branching.none:
                return Vector2Int.zero;
            default:
                return Vector2Int.down;
        }
    }

    /// <summary>
    /// Splits borderColliders into polylines that leave out points over the merged holes. A point
    /// whose x lies within some hole's column span, ends included, closes the current group, and
    /// the next point outside every hole starts a new one. With holes 10-14 and points at x 9.5,
    /// 10.5, 14.5 and 15.5, the groups are [9.5] and [14.5, 15.5]. An empty hole list returns the
    /// whole border as one group, and a null list adds nothing, so the result is empty.
    /// </summary>
    public List<List<Vector2>> GetListCollider()
    {
        List<List<Vector2>> colliders = new List<List<Vector2>>();
        var listSpaceHole2D = mapData.holesIndex;
        var getBorderCollider = mapData.borderColliders;
        if (listSpaceHole2D != null && listSpaceHole2D.Count == 0)
        {
            colliders.Add(getBorderCollider);
            return colliders;
        }
        List<Vector2> tempColliderGroup = new List<Vector2>();
        bool passIsHoleDepth = false;
        for (int i = 0; i < getBorderCollider.Count; i++)
        {
            var collider = getBorderCollider[i];
            if (listSpaceHole2D != null && listSpaceHole2D.Count > 0)
            {
                var isRowFity = listSpaceHole2D.Exists(x => (x.Item1.x <= collider.x && collider.x <= x.Item2.x));
                if (!isRowFity)
                {
                    if (passIsHoleDepth == false && tempColliderGroup.Count > 0)
                    {
                        colliders.Add(tempColliderGroup);
                        tempColliderGroup = new List<Vector2>();
                    }
                    passIsHoleDepth = true;
                    tempColliderGroup.Add(collider);
                    continue;
                }
                else
                {
                    passIsHoleDepth = false;
                }
            }
        }
        // An open group is added here only when the last point lay outside every hole.
        if (passIsHoleDepth == true && tempColliderGroup.Count > 0)
        {
            colliders.Add(tempColliderGroup);
            tempColliderGroup = new List<Vector2>();
        }
        return colliders;
    }

    /// <summary>
    /// The numeric order none 0, up 1, right 2, down 3 is what the int casts,
    /// GetBranchingFromDirect and the (up + down) / 2 middle candidate rely on.
    /// </summary>
    public enum Branching
    {
        none,
        up,
        right,
        down
    }
    /// <summary>
    /// A column and its topmost ground row; row equal to the row count marks a column with no
    /// ground.
    /// </summary>
    public struct HighofFirstGround
    {
        public int row;
        public int col;
    };

}
