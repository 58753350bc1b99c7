/*
 * Unity component exposing a public, parameterless Generate method for other scripts to call.
 */
using UnityEngine;

public class PlayerGenerator : MonoBehaviour
{
    public void Generate()
    {

    }
}
