using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// What the device's back key does for the page this sits on; BackButtonController runs it while
/// the page is the last one shown.
/// </summary>
public class BackButtonEvent : MonoBehaviour
{
    public UnityEvent BackEvent;
}
