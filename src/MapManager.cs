using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The level the player is in: its arenas, the edges and gates of the area being fought in, the
/// container and pool of its background pieces, and the black backdrop of ultimates.
/// </summary>
public class MapManager : MonoBehaviour
{
    public static MapManager Instance;

    /// <summary>
    /// Left and right edge of the area being fought in; enemies keep their moves between them.
    /// </summary>
    public Transform LimitLeft;
    public Transform LimitRight;
    /// <summary>
    /// The walls that close the fight area, standing on its edges.
    /// </summary>
    public GameObject Gate1;
    public GameObject Gate2;
    public Transform _backgroundContain;
    public GameObject Black;
    public SpawnPool BackgroundPool;
    /// <summary>
    /// The arenas of the loaded story map, in the order the player meets them.
    /// </summary>
    public List<SceneInforObj> SceneInforObjs = new List<SceneInforObj>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Moves the edges and gates onto the area being fought in: the arena just entered, or else the
    /// camera's boundaries.
    /// </summary>
    public void UpdateLimitPos()
    {
        float left, right;
        var scene = SceneInforObj.CurScene;
        if (scene != null)
        {
            left = scene.TriggerBoundaries.LeftBoundary + scene.transform.position.x;
            right = scene.TriggerBoundaries.RightBoundary + scene.transform.position.x;
        }
        else
        {
            var bounds = SingletonBind<CameraController>.Instance.ProCamBounds;
            left = bounds.LeftBoundary;
            right = bounds.RightBoundary;
        }

        LimitLeft.position = new Vector3(left, LimitLeft.position.y, LimitLeft.position.z);
        LimitRight.position = new Vector3(right, LimitRight.position.y, LimitRight.position.z);
        Gate1.transform.position = new Vector3(left, Gate1.transform.position.y, Gate1.transform.position.z);
        Gate2.transform.position = new Vector3(right, Gate2.transform.position.y, Gate2.transform.position.z);
    }
}
