/*
 * Tracks app pause state: pausing sets the counting flag and zeroes the elapsed counter, and
 * resuming clears the flag.
 */
using UnityEngine;

public class ApplicationOut : MonoBehaviour
{
    private bool isStartCountTime;
    private float targetTime = 15f;
    private float countTime;

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            isStartCountTime = true;
            countTime = 0;
        }
        else
        {
            isStartCountTime = false;
        }
    }
}
