/*
 * Exposes a MeshFilter field and a "Count point in mesh" context-menu command in the inspector.
 */
using UnityEngine;

public class ReadMesh : MonoBehaviour
{
    public MeshFilter mesh;

    [ContextMenu("Count point in mesh")]
    public void CountMesh()
    {
    }
}
