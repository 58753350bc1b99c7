using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's back key (Escape). Pages register their BackButtonEvent as they show and remove it
/// as they hide; the key runs the event of the page shown last. Awake publishes the controller
/// through Instance.
/// </summary>
public class BackButtonController : MonoBehaviour
{
    public static BackButtonController Instance;

    private static readonly List<BackButtonEvent> backs = new List<BackButtonEvent>();

    /// <summary>
    /// True while a fight is paused; the back key does nothing until it resumes.
    /// </summary>
    public bool Pausing;

    /// <summary>
    /// True while the lucky wheel spins; the back key does nothing until it stops.
    /// </summary>
    public bool Spinging;

    /// <summary>
    /// True while the more-games page shows; the back key does nothing until it closes.
    /// </summary>
    public bool MoreGame;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack();
        }
    }

    /// <summary>
    /// Puts the event on top; an event already registered moves to the top.
    /// </summary>
    public static void AddBack(BackButtonEvent backEvent)
    {
        backs.Remove(backEvent);
        backs.Add(backEvent);
    }

    public static void RemoveBack(BackButtonEvent backEvent)
    {
        backs.Remove(backEvent);
    }

    private void OnBack()
    {
        if (Spinging || MoreGame || Pausing)
            return;

        // A page destroyed without hiding leaves its event behind.
        while (backs.Count > 0 && backs[backs.Count - 1] == null)
        {
            backs.RemoveAt(backs.Count - 1);
        }

        if (backs.Count > 0)
        {
            backs[backs.Count - 1].BackEvent.Invoke();
        }
    }
}
