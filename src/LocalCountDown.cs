using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A countdown kept on this device. Its end time is saved in PlayerPrefs under the object's name,
/// so it goes on while the game is closed or the object inactive, and it resumes when the object is
/// enabled. While it runs, OnTick is raised once a second of real time; at its end Done turns true
/// and OnStateChanged and OnComplete are raised.
/// </summary>
public class LocalCountDown : MonoBehaviour
{
    /// <summary>
    /// Length of a countdown in seconds.
    /// </summary>
    public int MaxTime;

    /// <summary>
    /// Time left.
    /// </summary>
    [NonSerialized]
    public TimeSpan _timeCount;

    public event Action OnTick;
    public event Action OnComplete;

    /// <summary>
    /// Raised when a countdown starts and when it ends.
    /// </summary>
    public event Action OnStateChanged;

    private bool done = true;

    /// <summary>
    /// True when no countdown runs. Setting it true ends the saved countdown without raising
    /// anything; stopping the coroutine is then up to the caller.
    /// </summary>
    public bool Done
    {
        get { return done; }
        set
        {
            done = value;
            if (value)
                PlayerPrefs.DeleteKey(Key);
        }
    }

    private string Key
    {
        get { return "LocalCountDown" + gameObject.name; }
    }

    /// <summary>
    /// A countdown saved earlier is still running if its end time has not passed; one that ended
    /// while the game was closed just leaves Done true.
    /// </summary>
    private void Awake()
    {
        if (!PlayerPrefs.HasKey(Key))
            return;

        if (long.TryParse(PlayerPrefs.GetString(Key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks)
            && new DateTime(ticks) > DateTime.Now)
        {
            _timeCount = new DateTime(ticks) - DateTime.Now;
            done = false;
        }
        else
        {
            PlayerPrefs.DeleteKey(Key);
        }
    }

    private void OnEnable()
    {
        if (done)
            return;

        if (long.TryParse(PlayerPrefs.GetString(Key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks))
        {
            _timeCount = new DateTime(ticks) - DateTime.Now;
        }
        StartCoroutine(Count());
    }

    /// <summary>
    /// Starts counting: from MaxTime when restart is set, else from the time left.
    /// </summary>
    public void StartCountDown(bool restart)
    {
        if (restart)
            _timeCount = TimeSpan.FromSeconds(MaxTime);
        done = false;
        Save();
        OnStateChanged?.Invoke();
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
            StartCoroutine(Count());
    }

    /// <summary>
    /// Time left as hours:minutes:seconds, e.g. "01:00:00".
    /// </summary>
    public string GetTime()
    {
        return string.Format("{0:00}:{1:00}:{2:00}", (int)_timeCount.TotalHours, _timeCount.Minutes, _timeCount.Seconds);
    }

    private IEnumerator Count()
    {
        while (_timeCount > TimeSpan.Zero)
        {
            OnTick?.Invoke();
            yield return new WaitForSecondsRealtime(1f);
            _timeCount -= TimeSpan.FromSeconds(1);
            Save();
        }

        _timeCount = TimeSpan.Zero;
        Done = true;
        OnStateChanged?.Invoke();
        OnComplete?.Invoke();
    }

    private void Save()
    {
        PlayerPrefs.SetString(Key, (DateTime.Now + _timeCount).Ticks.ToString(CultureInfo.InvariantCulture));
    }
}
