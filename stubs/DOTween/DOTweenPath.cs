// Stand-in for DOTween Pro's DOTweenPath component (DG.Tweening): holds the path's waypoints.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
    }
}
