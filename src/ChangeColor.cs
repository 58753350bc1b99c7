/*
 * Waits one frame after Start begins, then sets the _Color property of the renderer's material to
 * red.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    public SkeletonAnimation _anim;
    public MeshRenderer _render;

    private IEnumerator Start()
    {
        yield return null;
        _render.material.SetColor("_Color", Color.red);
    }
}
