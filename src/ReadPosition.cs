/*
 * Copies the transform's local and world positions into public fields every frame, so they show in
 * the inspector.
 */
using UnityEngine;

public class ReadPosition : MonoBehaviour
{
    public Vector3 LocalPosition;
    public Vector3 WorldPosition;
    public void Update()
    {
        LocalPosition = transform.localPosition;
        WorldPosition = transform.position;
    }

}
