/*
 * Scrolls a mesh's material texture sideways, either every frame through a coroutine while the
 * component is enabled and ScrollAuto is set, or by the amount passed to UpdateMesh, and moves the
 * object vertically through UpdatePositionY.
 */
using System.Collections;
using UnityEngine;

public class ScrollMesh : MonoBehaviour
{
    public float ScrollSpeed;
    public float VerticalSpeed;
    public bool ScrollAuto;

    private MeshRenderer _meshRender;

    private void Awake()
    {
        _meshRender = GetComponent<MeshRenderer>();
    }

    private void OnEnable()
    {
        if (ScrollAuto)
        {
            StartCoroutine("AutoUpdate");
        }
    }

    private void OnDisable()
    {
        if (ScrollAuto)
        {
            StopAllCoroutines();
        }
    }

    private IEnumerator AutoUpdate()
    {
        while (true)
        {
            // Checked on each frame, so clearing ScrollAuto at runtime pauses the scroll without
            // ending the coroutine.
            if (ScrollAuto)
            {
                _meshRender.material.mainTextureOffset +=
                    Vector2.right * ScrollSpeed * Time.deltaTime;
            }

            yield return null;
        }
    }

    public void UpdateMesh(float delta)
    {
        // Unlike the automatic scroll, delta is applied unscaled, without ScrollSpeed or
        // deltaTime.
        _meshRender.material.mainTextureOffset += Vector2.right * delta;
    }

    public void UpdatePositionY(float delta)
    {
        // Delta is scaled by VerticalSpeed, so a speed of zero leaves the position unchanged.
        transform.position += Vector3.up * delta * VerticalSpeed;
    }
}
