/*
 * Component whose Start and Update bodies are empty, so it adds no per-frame work.
 */
using UnityEngine;

public class ItemData : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
