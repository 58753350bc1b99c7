/*
 * Builds a random level from a grid made by GenerateMapController. Generate creates the grid for
 * one map entry. GenCollider turns the controller's boundary polylines into EdgeCollider2D
 * components, decorates them with pooled background sprites and draws tile sprites for solid
 * cells. GenObject creates hazards and moving platforms from cell values. Every later step reads
 * the shared gen field, so Generate must run first; ShowMapTexture, reached through GenCollider,
 * destroys every child of this object, so GenObject must run after GenCollider for its container
 * to survive.
 */
using PathologicalGames;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sydelio.Common;

public class RandomMapGenerator : MonoBehaviour
{
    RandomMapData mData;
    /// <summary>
    /// Loaded from Resources on first read and then cached. If the load returns null, the next read
    /// tries again. Assigning a value replaces the cached asset.
    /// </summary>
    RandomMapData m
    {
        get
        {
            if (mData == null)
            {
                if (mData == null)
                {
                    mData = Resources.Load<RandomMapData>(RandomMapData.path);
                }
                return mData;
            }
            return mData;
        }
        set
        {
            mData = value;
        }
    }

    MapAssetData mapTexture;
    /// <summary>
    /// Uses the same lazy Resources load as m, for the prefabs and tile sprites that HandleObject
    /// and ShowMapTexture use.
    /// </summary>
    MapAssetData mT
    {
        get
        {
            if (mapTexture == null)
            {
                if (mapTexture == null)
                {
                    mapTexture = Resources.Load<MapAssetData>(MapAssetData.path);
                }
                return mapTexture;
            }
            return mapTexture;
        }
        set
        {
            mapTexture = value;
        }
    }
    /// <summary>
    /// Taken from MapManager in Awake. If it is still null, GenerateBackground adds a SpawnPool to
    /// this object.
    /// </summary>
    [HideInInspector]
    public SpawnPool BackgroundPool;
    /// <summary>
    /// Generic sprite object spawned from the pool for grass, stone, pipes and single towers. Each
    /// use sets its own sprite, draw mode and scale.
    /// </summary>
    public Transform backgroundPrefab;

    /// <summary>
    /// Subscribes DeSpawnAll so that background pieces go back to the pool when adventure mode
    /// finishes. OnDestroy removes the same listener, so the dispatcher stops calling into a
    /// destroyed component.
    /// </summary>
    void Awake()
    {
        EventDispatcher.AddListener(EventKey.FinishAdventureMode, DeSpawnAll);
        BackgroundPool = MapManager.Instance.BackgroundPool;
    }
    
    void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.FinishAdventureMode, DeSpawnAll);
    }

    void DeSpawnAll()
    {
        BackgroundPool.DespawnAll();
    }

    /// <summary>
    /// indexMap selects the entry in m.ListMapInfor. An index outside that list throws before any
    /// grid is built.
    /// </summary>
    public void Generate(bool isMapBoss, int indexMap = 0)
    {
        GenMatrix(isMapBoss, indexMap);
    }

    /// <summary>
    /// Shared by GenCollider, GenObject and ShowMapTexture. It stays null until Generate runs, so
    /// those methods throw if they are called first.
    /// </summary>
    public GenerateMapController gen;
    void GenMatrix(bool isMapBoss, int indexMap = 0)
    {
        // A fresh controller is made on each call, so the previous map's grid and colliders are
        // replaced rather than merged.
        gen = new GenerateMapController();
        gen.Init(m.ListMapInfor[indexMap]);
        gen.Generate(isMapBoss);
    }

    /// <summary>
    /// currentChapter is read here, before GenerateBackground needs it. HandleBorder runs on the
    /// controller before the collider lists are fetched.
    /// </summary>
    public void GenCollider()
    {
        currentChapter = AdventureModeController.Instance.CurrentChapter;
        HandleBorder();
        // Existing edge colliders are removed at once, so the colliders added below replace the
        // previous map's colliders instead of piling up next to them.
        EdgeCollider2D[] coll = GetComponents<EdgeCollider2D>();
        foreach (EdgeCollider2D item in coll)
        {
            DestroyImmediate(item);
        }
        List<List<Vector2>> lsCollider = gen.GetListCollider();

        for (int i = 0; i < lsCollider.Count; i++)
        {
            // points is the same list object that lsCollider holds, so the cleaning below also
            // changes the lists later passed to GenerateBackground.
            List<Vector2> points = lsCollider[i];
            List<Vector2> newPoints = new List<Vector2>();

            // Both ends are captured before cleaning, which can delete leading and trailing
            // points, so the drop-down edges still start from the original ends.
            Vector2 firstPoint = points[0];
            Vector2 lastPoint = points[lsCollider[i].Count - 1];

            CleanThinCollider(points);
            // Each polyline is extended by vertical segments down to y = -20 at both ends. For
            // example, a surface from (0,3) to (12,5) gets (0,-20) before it and (12,-20) after
            // it.
            newPoints.Add(new Vector2(firstPoint.x, -20));
            newPoints.AddRange(points);
            newPoints.Add(new Vector2(lastPoint.x, -20));
            gameObject.AddComponent<EdgeCollider2D>().points = newPoints.ToArray();
        }

        GenerateBackground(lsCollider);

        ShowMapTexture();
    }

    void CleanThinCollider(List<Vector2> coll)
    {
        CleanThinHeadTailCollider(coll);
        CleanThinAlongCollider(0, coll);
    }

    /// <summary>
    /// Removes the leading vertical run except its last point. Example: (0,0),(0,1),(0,2),(1,2)
    /// becomes (0,2),(1,2). An empty list throws in First().
    /// </summary>
    void CleanThinHeadTailCollider(List<Vector2> coll)
    {
        float firstX = coll.First().x;
        int index = 0;
        while (index + 1 < coll.Count && coll[index + 1].x == firstX)
        {
            coll.RemoveAt(index);
            index = 0;
        }
        float lastX = coll.Last().x;
        index = coll.Count - 1;
        // The trailing vertical run keeps only its first point. Example: (5,2),(6,2),(6,1),(6,0)
        // loses end points while the previous point shares x = 6, which leaves (5,2),(6,2).
        while (index - 1 >= 0 && coll[index - 1].x == lastX)
        {
            coll.RemoveAt(index);
            index = coll.Count - 1;
        }
    }

    /// <summary>
    /// For each point, searches from the end for a later identical point, so the farthest copy is
    /// found first. It cuts out everything after the point up to and including that copy, which
    /// removes the loop: A,B,C,A,D becomes A,D. After a cut, the indices have shifted, so it
    /// recurses from the next index and returns.
    /// </summary>
    void CleanThinAlongCollider(int startIndex, List<Vector2> coll)
    {
        for (int i = startIndex; i < coll.Count; i++)
        {
            for (int j = coll.Count - 1; j > i; j--)
            {
                if (coll[i] == coll[j])
                {
                    coll.RemoveRange(i + 1, j - i);
                    CleanThinAlongCollider(i + 1, coll);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Creates platform and hazard prefabs for each grid cell under a new PoolObjectMap container.
    /// Each cell is placed at (x, -y), so rows go downward. GameObject.Find only sees active
    /// objects, so an older container that is inactive is not removed.
    /// </summary>
    public void GenObject()
    {
        GameObject obj = GameObject.Find("PoolObjectMap");
        if (obj)
        {
            DestroyImmediate(obj);
        }
        obj = new GameObject("PoolObjectMap");
        obj.transform.SetParent(transform);
        obj.transform.localPosition = Vector3.zero;
        for (int y = 0; y < gen.mapData.gridMatrix.GetLength(0); y++)
        {
            for (int x = 0; x < gen.mapData.gridMatrix.GetLength(1); x++)
            {
                int value = gen.mapData.gridMatrix[y, x];
                HandleObject(value, new Vector2(x, -y), obj.transform);
            }
        }

        // This second pass finds the container built by the first pass, destroys it and rebuilds
        // it, so one container remains afterwards.
        obj = GameObject.Find("PoolObjectMap");
        if (obj)
        {
            DestroyImmediate(obj);
        }
        obj = new GameObject("PoolObjectMap");
        obj.transform.SetParent(transform);
        obj.transform.localPosition = Vector3.zero;
        for (int y = 0; y < gen.mapData.gridMatrix.GetLength(0); y++)
        {
            for (int x = 0; x < gen.mapData.gridMatrix.GetLength(1); x++)
            {
                int value = gen.mapData.gridMatrix[y, x];
                HandleObject(value, new Vector2(x, -y), obj.transform);
            }
        }
    }

    /// <summary>
    /// Values up to 6 are read as PlatformObject and larger values as DangerObject. A value with no
    /// matching prefab leaves prefab null, and nothing is created.
    /// </summary>
    void HandleObject(int value, Vector2 position, Transform parent)
    {
        GameObject prefab = null;
        if (value <= 6)
        {
            PlatformObject plObj = (PlatformObject)value;
            if (plObj == PlatformObject.stair)
            {
                prefab = mT.tempStairGO;
            }
            else if (plObj == PlatformObject.tempStair)
            {
                prefab = mT.tempStairGO;
            }
            else if (plObj == PlatformObject.movingStair)
            {
                prefab = mT.movingStairGO;
            }
            else if (plObj == PlatformObject.elevator)
            {
                prefab = mT.elevatorGO;
            }
        }
        else
        {
            DangerObject dangerObj = (DangerObject)value;
            if (dangerObj == DangerObject.trap)
            {
                prefab = mT.trapGO;
            }
            else if (dangerObj == DangerObject.saw)
            {
                prefab = mT.sawGO;
            }
            else if (dangerObj == DangerObject.hideTrap)
            {
                prefab = mT.hideTrapGO;
            }
        }
        if (prefab == null)
        {
            return;
        }
        GameObject temp = Instantiate(prefab, parent);
        temp.transform.localPosition = position;

        // Value 8 spawns a pair of objects. The first is shifted to (x-0.25, y-0.1) and the second
        // is placed at (x+0.25, y-0.25). For a cell at (3,-2), that gives (2.75,-2.1) and
        // (3.25,-2.25).
        if (value == 8)
        {
            temp.transform.localPosition = position + Vector2.right * (-0.25f);
            GameObject temp2 = Instantiate(prefab, parent);
            temp2.transform.localPosition = position + new Vector2(0.25f, -0.25f);
            temp.transform.localPosition += Vector3.down * 0.1f;
        }
        if (value == 9 || value == 4 || value == 5 || value == 6)
        {
            temp.transform.localScale = Vector2.one * 0.5f;
        }
        // This check comes after the half-scale rule, so the quarter scale wins if the elevator
        // value is also in that list.
        if (prefab == mT.elevatorGO)
        {
            temp.transform.localScale = Vector2.one * 0.25f;
        }
    }

    void HandleBorder()
    {
        gen.HandleBorder();
    }

    /// <summary>
    /// Set in GenCollider. Only chapter 0 gets towers, pipes and stones.
    /// </summary>
    int currentChapter;
    /// <summary>
    /// Despawns every pooled background piece before placing new ones, so repeated generation does
    /// not stack decorations. The chapter-0 large towers span from the first point of the first
    /// collider to the last point of the last collider. The layers for each collider are placed
    /// after them.
    /// </summary>
    void GenerateBackground(List<List<Vector2>> colls)
    {
        if (BackgroundPool == null)
        {
            BackgroundPool = gameObject.AddComponent<SpawnPool>();
        }
        BackgroundPool.DespawnAll();

        //background
        LoadBackground();

        if (colls.Count > 0 && currentChapter == 0)
        {
            LoadTowerType2(colls[0][0], colls[colls.Count - 1][colls[colls.Count - 1].Count - 1], colls[0][0].x);
        }

        foreach (var coll in colls)
        {
            //grass
            LoadGrass(coll);
            if (currentChapter == 0)
            {
                LoadTower1(coll);
                LoadPipe1(coll);
                LoadStone(coll);
            }
        }
    }

    /// <summary>
    /// Spawns the under-layer for the current chapter at (0,-10). The chapter index must be valid
    /// for BackgroundUnderLayer.
    /// </summary>
    void LoadBackground()
    {
        Transform bg = BackgroundPool.Spawn(BackgroundData.Instance.BackgroundUnderLayer[AdventureModeController.Instance.CurrentChapter], MapManager.Instance._backgroundContain);
        bg.transform.position = (Vector2.up * -10);
    }

    /// <summary>
    /// Lazily splits a polyline into horizontal runs. For each run it yields the first point and
    /// the number of following points at the same height; this is a step count, not a distance.
    /// With heights 0,0,0,1,1 it yields (p0, 2) and then (p3, 1). A final run of a single point is
    /// not yielded, and an empty list throws once enumeration starts.
    /// </summary>
    public IEnumerable<(Vector2 pos, float length)> GetLengthGrassPutable(List<Vector2> coll)
    {
        int startIndex = 0;
        float curHeigh = coll[startIndex].y;
        int curLength = 0;
        for (int i = startIndex + 1; i < coll.Count; i++)
        {
            if (coll[i].y == curHeigh)
            {
                curLength++;
            }
            else
            {
                yield return (coll[startIndex], curLength);
                startIndex = i;
                curHeigh = coll[startIndex].y;
                curLength = 0;
            }
        }
        if (startIndex != coll.Count - 1)
        {
            yield return (coll[startIndex], curLength);
        }
    }

    /// <summary>
    /// Fills each flat run from left to right with random grass sprites. It stops when 0.5 or less
    /// remains, or when the remainder is below GetMinSize.
    /// </summary>
    void LoadGrass(List<Vector2> coll)
    {
        List<BackgroundSprite> grassTemp = BackgroundData.Instance.Grass;
        if (grassTemp.Count == 0)
        {
            return;
        }
        foreach (var item in GetLengthGrassPutable(coll))
        {
            float length = item.length;
            while (length > 0.5f)
            {
                if (length < BackgroundData.Instance.GetMinSize(grassTemp))
                {
                    break;
                }
                BackgroundSprite grass = BackgroundData.Instance.GetRandom(grassTemp);
                Vector2 grassSize = grass.sprite.GetSizeSprite();
                // Re-rolls until the chosen sprite is no wider than the remaining length.
                while (grassSize.x > length)
                {
                    grass = BackgroundData.Instance.GetRandom(grassTemp);
                    grassSize = grass.sprite.GetSizeSprite();
                }
                // x puts the sprite's left edge at the length already used: for a run of 4 with
                // 2.5 left and a width of 1, x = start + 1.5 + 0.5. y lifts the centre by half the
                // height, plus this object's y, minus 0.1, so the base sits slightly below the
                // surface.
                Vector2 pos = item.pos + Vector2.right * (item.length - length + grassSize.x / 2);
                pos.y += transform.position.y - 0.1f + grassSize.y / 2;
                SpriteRenderer spGrass = BackgroundPool.Spawn(backgroundPrefab, MapManager.Instance._backgroundContain).GetComponent<SpriteRenderer>();
                spGrass.gameObject.SetActive(true);
                spGrass.transform.position = pos;
                spGrass.sprite = grass.sprite;
                spGrass.sortingLayerName = "Default";
                spGrass.drawMode = grass.drawMode;
                spGrass.transform.localScale = Vector2.one;
                length -= grassSize.x;
            }
        }
    }

    #region tower
    /// <summary>
    /// Places one tall tower for each flat run whose start is more than 15 beyond the previously
    /// used run start. curX starts at 0, so the first tower needs a run that starts past x = 15.
    /// Each tower sits 10 to the left of the run, at y = -10, with an integer depth from 10 to 14.
    /// </summary>
    void LoadTower1(List<Vector2> coll)
    {
        List<BackgroundSprite> Temp = BackgroundData.Instance.Tower;
        if (Temp.Count == 0)
        {
            return;
        }
        var points = GetLengthGrassPutable(coll);
        float curX = 0f;
        foreach (var item in points)
        {
            if (item.pos.x - 15 > curX)
            {
                curX = item.pos.x;
                BackgroundSprite sg = BackgroundData.Instance.GetRandom(Temp);
                float zReal = Random.Range(10, 15);
                SpriteRenderer spTower = BackgroundPool.Spawn(backgroundPrefab, MapManager.Instance._backgroundContain).GetComponent<SpriteRenderer>();
                spTower.gameObject.SetActive(true);
                spTower.transform.position = new Vector3(item.pos.x - 10, -10, zReal);
                spTower.sprite = sg.sprite;
                spTower.sortingOrder = -4;
                spTower.sortingLayerName = "Background";
                spTower.drawMode = sg.drawMode;
                // A size of 7 wide by 17 tall, which only takes effect for sliced or tiled draw
                // modes.
                spTower.size = Vector2.one * 7 + Vector2.up * 10;
                spTower.transform.localScale = Vector2.one;
            }
        }
    }

    /// <summary>
    /// Uses the grass-style fill, but each placement first rolls Random.Range(0,10). Any value from
    /// 4 to 9 ends the whole method, not just the current run, so each placement has a 4 in 10
    /// chance to go ahead.
    /// </summary>
    void LoadTower(List<Vector2> coll)
    {
        List<BackgroundSprite> grassTemp = BackgroundData.Instance.Tower;
        if (grassTemp.Count == 0)
        {
            return;
        }
        foreach (var item in GetLengthGrassPutable(coll))
        {
            float length = item.length;
            while (length > 0.5f)
            {
                if (length < BackgroundData.Instance.GetMinSize(grassTemp))
                {
                    break;
                }
                if (Random.Range(0, 10) >= 4)
                {
                    return;
                }
                BackgroundSprite grass = BackgroundData.Instance.GetRandom(grassTemp);
                Vector2 grassSize = grass.sprite.GetSizeSprite();
                while (grassSize.x > length)
                {
                    grass = BackgroundData.Instance.GetRandom(grassTemp);
                    grassSize = grass.sprite.GetSizeSprite();
                }
                // height is 1 to 4. It raises the centre by height times the sprite width and adds
                // height divided by the sprite height to the drawn size. For example, a width of 2
                // and a height of 3 lift the sprite by 6.
                int height = Random.Range(1, 5);
                Vector2 pos = item.pos + Vector2.right * (item.length - length + grassSize.x / 2);
                pos.y += transform.position.y - 0.1f + grassSize.y / 2 + height * grassSize.x;
                SpriteRenderer spGrass = BackgroundPool.Spawn(backgroundPrefab, MapManager.Instance._backgroundContain).GetComponent<SpriteRenderer>();
                spGrass.gameObject.SetActive(true);
                spGrass.transform.position = pos;
                spGrass.sprite = grass.sprite;
                spGrass.drawMode = grass.drawMode;
                spGrass.size = grassSize + Vector2.up * height / grassSize.y;
                spGrass.transform.localScale = Vector2.one;

                length -= grassSize.x;
            }
        }
    }

    /// <summary>
    /// Places one or two large towers, because the integer Random.Range excludes 3. It stops early
    /// once curX reaches 5 past the end point. Each call returns the next curX.
    /// </summary>
    void LoadTowerType2(Vector2 startPos, Vector2 endPos, float curX)
    {
        if (BackgroundData.Instance.Tower2.Count == 0)
        {
            return;
        }
        int amount = Random.Range(1, 3);
        for (int i = 0; i < amount; i++)
        {
            if (curX >= endPos.x + 5f)
            {
                break;
            }
            curX = loadTowerTyp2(startPos, endPos, curX);
        }
    }

    /// <summary>
    /// x is drawn from curX up to curX plus twice the slider width. The returned value is that x
    /// plus half the width. Example: with curX 0 and width 4, a rolled x of 5 returns 7. Depth is
    /// an integer from 3 to 7.
    /// </summary>
    float loadTowerTyp2(Vector2 startPos, Vector2 endPos, float curX)
    {
        var tower = BackgroundPool.Spawn(BackgroundData.Instance.GetRandomTower().transform, MapManager.Instance._backgroundContain);
        SpriteSlideMode s = tower.GetComponent<SpriteSlideMode>();
        tower.transform.position = new Vector3(Random.Range(curX, curX + s.slider.size.x * 2), -10, Random.Range(3, 8));
        return tower.transform.position.x + (s.slider.size.x) / 2;
    }
    #endregion

    /// <summary>
    /// Uses the same spacing rule as LoadTower1, with a gap of 7. Multiplying by Vector2.right
    /// keeps only x, so every pipe sits at y = 0, stretched to three times its height. Sorting
    /// order -2 draws it in front of towers (-4) and stones (-3).
    /// </summary>
    void LoadPipe1(List<Vector2> coll)
    {
        List<BackgroundSprite> Temp = BackgroundData.Instance.Pipe;
        if (Temp.Count == 0)
        {
            return;
        }
        var points = GetLengthGrassPutable(coll);
        float curX = 0f;
        foreach (var item in points)
        {
            if (item.pos.x - 7 > curX)
            {
                curX = item.pos.x;
                BackgroundSprite sg = BackgroundData.Instance.GetRandom(Temp);
                SpriteRenderer bdSprite = BackgroundPool.Spawn(backgroundPrefab, MapManager.Instance._backgroundContain).GetComponent<SpriteRenderer>();
                bdSprite.gameObject.SetActive(true);
                bdSprite.transform.position = item.pos * Vector2.right;
                bdSprite.sprite = sg.sprite;
                bdSprite.sortingOrder = -2;
                bdSprite.sortingLayerName = "Background";
                bdSprite.drawMode = sg.drawMode;
                bdSprite.transform.localScale = Vector2.one + Vector2.up * 2;
            }
        }
    }

    /// <summary>
    /// Fills only every fourth run. count goes 1, 2, 3 over the three skipped runs, and the fourth
    /// run is filled and resets count, so runs 3, 7, 11 (counting from 0) get pipes. Placement
    /// within a run works like LoadGrass, at depth 1.
    /// </summary>
    void LoadPipe(List<Vector2> coll)
    {
        List<BackgroundSprite> Temp = BackgroundData.Instance.Pipe;
        var points = GetLengthGrassPutable(coll);
        int count = 0;
        foreach (var item in points)
        {
            if (count < 3)
            {
                count++;
                continue;
            }
            count = 0;
            float length = item.length;
            while (length > 0.5f)
            {
                if (length < BackgroundData.Instance.GetMinSize(Temp))
                {
                    break;
                }
                BackgroundSprite sg = BackgroundData.Instance.GetRandom(Temp);
                Vector2 grassSize = sg.sprite.GetSizeSprite();
                while (grassSize.x > length)
                {
                    sg = BackgroundData.Instance.GetRandom(Temp);
                    grassSize = sg.sprite.GetSizeSprite();
                }
                Vector2 pos = item.pos + Vector2.right * (item.length - length + grassSize.x / 2);
                pos.y += transform.position.y - 0.1f + grassSize.y / 2;
                SpriteRenderer bdSprite = BackgroundPool.Spawn(backgroundPrefab, MapManager.Instance._backgroundContain).GetComponent<SpriteRenderer>();
                bdSprite.gameObject.SetActive(true);
                bdSprite.transform.position = new Vector3(pos.x, pos.y, 1f);
                bdSprite.sprite = sg.sprite;
                bdSprite.sortingOrder = -2;
                bdSprite.drawMode = sg.drawMode;
                bdSprite.transform.localScale = Vector3.one + Vector3.up * 2;

                length -= grassSize.x;
            }
        }
    }

    /// <summary>
    /// Works like LoadGrass, but each placement rolls Random.Range(0,10). Any value from 4 to 9
    /// ends placement for the whole collider, so stones only appear before the first failed roll.
    /// </summary>
    void LoadStone(List<Vector2> coll)
    {
        List<BackgroundSprite> stoneTemp = BackgroundData.Instance.Stone;
        if (stoneTemp.Count == 0)
        {
            return;
        }
        foreach (var item in GetLengthGrassPutable(coll))
        {
            float length = item.length;
            while (length > 0.5f)
            {
                if (length < BackgroundData.Instance.GetMinSize(stoneTemp))
                {
                    break;
                }
                if (Random.Range(0, 10) >= 4)
                {
                    return;
                }
                BackgroundSprite stone = BackgroundData.Instance.GetRandom(stoneTemp);
                Vector2 stoneSize = stone.sprite.GetSizeSprite();
                while (stoneSize.x > length)
                {
                    stone = BackgroundData.Instance.GetRandom(stoneTemp);
                    stoneSize = stone.sprite.GetSizeSprite();
                }
                Vector2 pos = item.pos + Vector2.right * (item.length - length + stoneSize.x / 2);
                pos.y += transform.position.y - 0.1f + stoneSize.y / 2;
                SpriteRenderer spStone = BackgroundPool.Spawn(backgroundPrefab, MapManager.Instance._backgroundContain).GetComponent<SpriteRenderer>();
                spStone.gameObject.SetActive(true);
                spStone.transform.position = pos;
                spStone.sprite = stone.sprite;
                spStone.sortingLayerName = "Background";
                spStone.sortingOrder = -3;
                spStone.drawMode = stone.drawMode;
                spStone.transform.localScale = Vector2.one;

                length -= stoneSize.x;
            }
        }
    }

    void SetSpriteSideForGround()
    {
        for (int y = 0; y < gen.mapData.gridMatrix.GetLength(0); y++)
        {
            for (int x = 0; x < gen.mapData.gridMatrix.GetLength(1); x++)
            {
                if (gen.mapData.gridMatrix[y - 1, x] == 0 ||
                    gen.mapData.gridMatrix[y + 1, x] == 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the tile sprites as children of this object. DestroyImmediate is needed in the loop
    /// because Destroy leaves childCount unchanged until the frame ends, and the loop would never
    /// finish. This also removes GenObject's PoolObjectMap container.
    /// </summary>
    void ShowMapTexture()
    {
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        int scale = 1;
        int width = gen.mapData.gridMatrix.GetLength(1);
        int heigh = gen.mapData.gridMatrix.GetLength(0);
        // Marks the columns that already have an edge sprite, so each column gets at most one, at
        // its topmost exposed cell. The first and last columns are marked in advance, which also
        // keeps the x-1 and x+1 lookups inside the grid.
        bool[] showStair = new bool[width];
        //first and last sprite x = 0 or x = width hand off
        showStair[0] = true;
        showStair[width - 1] = true;
        Vector3 scaleSprite = new Vector3(1.05f, 1.06f, 1);
        for (int y = 0; y < gen.mapData.gridMatrix.GetLength(0); y++)
        {
            for (int x = 0; x < gen.mapData.gridMatrix.GetLength(1); x++)
            {
                Sprite sp = null;
                if (gen.mapData.gridMatrix[y, x] == (int)PointType.borderTop || gen.mapData.gridMatrix[y, x] == (int)PointType.tile)
                {
                    sp = mT.stair1;
                }
                if (sp == null)
                {
                    continue;
                }
                GameObject spriteGO = new GameObject(y + " | " + x, typeof(SpriteRenderer));
                SpriteRenderer sr = spriteGO.GetComponent<SpriteRenderer>();
                sr.transform.SetParent(transform);
                sr.transform.localPosition = new Vector2(x * scale, -y * scale);
                // Shrinks the sprite by the texture width minus 5, divided by 100. A texture 105
                // pixels wide gives a scale of 1, and one 205 pixels wide gives 0.5.
                sr.transform.localScale = Vector3.one / (((sp.texture.width - 5)) / 100.0f);

                #region handle sprite side
                // A cell is exposed if it is in row 0, or lower down if the cell above is not
                // solid. Open on both sides gives tileMid, open only on the left gives a flipped
                // stairLR, and open only on the right gives stairLR. If both neighbours are solid,
                // the cell keeps stair1 and its column stays unmarked, so a lower exposed cell can
                // still get the side sprite.
                if (showStair[x] == false && x > 0 && x < width)
                {
                    if (y == 0)
                    {
                        if (gen.mapData.gridMatrix[y, x - 1] != (int)PointType.borderTop
                            && gen.mapData.gridMatrix[y, x - 1] != (int)PointType.tile
                            && gen.mapData.gridMatrix[y, x + 1] != (int)PointType.borderTop
                            && gen.mapData.gridMatrix[y, x + 1] != (int)PointType.tile)
                        {
                            sp = mT.tileMid;
                            showStair[x] = true;
                        }
                        else if (gen.mapData.gridMatrix[y, x - 1] != (int)PointType.borderTop
                            && gen.mapData.gridMatrix[y, x - 1] != (int)PointType.tile)
                        {
                            sr.flipX = true;
                            sp = mT.stairLR;
                            showStair[x] = true;
                        }
                        else if (gen.mapData.gridMatrix[y, x + 1] != (int)PointType.borderTop
                            && gen.mapData.gridMatrix[y, x + 1] != (int)PointType.tile)
                        {
                            sp = mT.stairLR;
                            showStair[x] = true;
                        }
                    }
                    else
                    {
                        if (gen.mapData.gridMatrix[y - 1, x] != (int)PointType.borderTop
                        && gen.mapData.gridMatrix[y - 1, x] != (int)PointType.tile)
                        {
                            if (gen.mapData.gridMatrix[y, x - 1] != (int)PointType.borderTop
                                && gen.mapData.gridMatrix[y, x - 1] != (int)PointType.tile
                                && gen.mapData.gridMatrix[y, x + 1] != (int)PointType.borderTop
                                && gen.mapData.gridMatrix[y, x + 1] != (int)PointType.tile)
                            {
                                sp = mT.tileMid;
                                showStair[x] = true;
                            }
                            else if (gen.mapData.gridMatrix[y, x - 1] != (int)PointType.borderTop
                                && gen.mapData.gridMatrix[y, x - 1] != (int)PointType.tile)
                            {
                                sr.flipX = true;
                                sp = mT.stairLR;
                                showStair[x] = true;
                            }
                            else if (gen.mapData.gridMatrix[y, x + 1] != (int)PointType.borderTop
                                && gen.mapData.gridMatrix[y, x + 1] != (int)PointType.tile)
                            {
                                sp = mT.stairLR;
                                showStair[x] = true;
                            }
                        }
                    }
                }
                #endregion
                sr.sprite = sp;
            }
        }

        //Vertical
        //handle side
        Vector2 lastPoints = -Vector2.one;
        // Scans each column from top to bottom. It tracks the last cell with value borderTop,
        // tile, 3 or 10, starting from (-1,-1). A later borderBottom cell in the same column gets
        // a stair1 fill, named "x | y". The x check stops a cell from an earlier column from
        // counting.
        for (int x = 0; x < gen.mapData.gridMatrix.GetLength(1); x++)
        {
            for (int y = 0; y < gen.mapData.gridMatrix.GetLength(0); y++)
            {
                if (gen.mapData.gridMatrix[y, x] == (int)PointType.borderTop
                    || gen.mapData.gridMatrix[y, x] == (int)PointType.tile
                    || gen.mapData.gridMatrix[y, x] == 3
                    || gen.mapData.gridMatrix[y, x] == 10)
                {
                    lastPoints = new Vector2(x, y);
                    continue;
                }
                if (gen.mapData.gridMatrix[y, x] == (int)PointType.borderBottom && x == lastPoints.x && y > lastPoints.y)
                {
                    Sprite sp = mT.stair1;
                    GameObject spriteGO = new GameObject(x + " | " + y, typeof(SpriteRenderer));
                    SpriteRenderer sr = spriteGO.GetComponent<SpriteRenderer>();
                    sr.transform.SetParent(transform);
                    sr.transform.localPosition = new Vector2(x * scale, -y * scale);
                    sr.sprite = sp;
                    sr.transform.localScale = Vector3.one / (((sp.texture.width - 5)) / 100.0f);
                }
            }
        }

    }
}
