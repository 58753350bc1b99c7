/*
 * On Awake, sets the camera trigger's right boundary to the child Ground tilemap's grid width
 * multiplied by 0.64.
 */
using UnityEngine;

public class UpdateBoundsSize : MonoBehaviour
{
    private void Awake()
    {
        var ground = transform.Find("Ground").GetComponent<CreativeSpore.SuperTilemapEditor.STETilemap>();
        GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerBoundaries>().RightBoundary = ground.GridWidth * 0.64f;
    }
}
