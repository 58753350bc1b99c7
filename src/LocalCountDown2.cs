/*
 * A per-object countdown kept in PlayerPrefs so that it survives disables and restarts.
 * StartCountDown sets the time and starts a realtime coroutine that ticks once per second. The
 * coroutine fires OnTick on every tick and OnComplete once the time drops below zero. On disable
 * or destroy, the remaining seconds and the wall-clock time are saved. OnEnable restores them
 * minus the real time that has elapsed, then resumes the countdown unless it is already done. Done
 * is also stored, and setting it raises OnStateChanged.
 */
using System;
using System.Collections;
using UnityEngine;

public class LocalCountDown2 : MonoBehaviour
{
    public int MaxTime = 60;
    public Action OnStateChanged = null;
    public Action OnComplete = null;
    public Action OnTick = null;
    public TimeSpan TimeCount;
    /// <summary>
    /// This is the negative one-second step added on every tick.
    /// </summary>
    private TimeSpan _deltaTime = new TimeSpan(0, 0, 0, -1);
    private string _lastTime;
    private string _countTime;
    private string _done;

    public bool Done
    {
        // A missing key reads as 1, so a timer that was never started counts as done and OnEnable
        // leaves it idle.
        get { return PlayerPrefs.GetInt(_done, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(_done, value ? 1 : 0);
            if (OnStateChanged != null)
            {
                OnStateChanged();
            }
        }
    }

    void Awake()
    {
        // The keys are built from the object name, so two objects with the same name share saved
        // state.
        _lastTime = name + "l";
        _countTime = name + "c";
        _done = name + "d";
    }

    public void OnEnable()
    {
        if (Done == false)
        {
            RestoreCountDown();

            if (Done == false)
            {
                // RestoreCountDown can set Done, so the flag is checked again. The countdown then
                // resumes without resetting TimeCount.
                StartCountDown(false);
            }
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
        SaveCountDown();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        SaveCountDown();
    }

    public void StartCountDown(bool fromStart = true)
    {
        if (fromStart)
        {
            Done = false;
            TimeCount = TimeSpan.FromSeconds(MaxTime);
        }

        if (OnTick != null)
        {
            OnTick();
        }

        // On an inactive object no coroutine starts. OnEnable later restores the state and
        // resumes.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Tick());
        }
    }

    private IEnumerator Tick()
    {
        while (true)
        {
            TimeCount=TimeCount.Add(_deltaTime);

            if (OnTick != null)
            {
                OnTick();
            }

            // Completion fires one tick after zero. Starting from 2 seconds, the ticks give 1, 0
            // and -1, and -1 triggers Done. StopAllCoroutines also ends this loop.
            if (TimeCount.TotalSeconds < 0)
            {
                Done = true;
                StopAllCoroutines();
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }

    public string GetTime()
    {
        if (TimeCount.TotalSeconds < 3600)
        {
            // For example, 125 seconds gives 2:05. Past a day, the days are folded into the hours,
            // so 90061 seconds gives 25:01:01.
            var s = string.Format("{0}:{1:00}", TimeCount.Minutes, TimeCount.Seconds);
            return s;
        }
        else if (TimeCount.TotalSeconds < 3600 * 24)
        {
            return string.Format("{0}:{1:00}:{2:00}", TimeCount.Hours, TimeCount.Minutes, TimeCount.Seconds);
        }
        else
        {
            return string.Format("{0}:{1:00}:{2:00}", TimeCount.Days * 24 + TimeCount.Hours, TimeCount.Minutes, TimeCount.Seconds);
        }
    }

    #region time saving

    private void SaveCountDown()
    {
        // The wall-clock time is stored as culture-formatted text, and GetTimeSaved parses it back
        // with DateTime.Parse.
        PlayerPrefs.SetString(_lastTime, DateTime.Now.ToString());
        PlayerPrefs.SetInt(_countTime, (int)TimeCount.TotalSeconds);
    }

    private void RestoreCountDown()
    {
        DateTime lastTime = GetTimeSaved();

        // If the clock has moved backward, the elapsed time is clamped to zero.
        if (DateTime.Now > lastTime)
            TimeCount = DateTime.Now - lastTime;
        else
            TimeCount = new TimeSpan();

        int totalSeconds = PlayerPrefs.GetInt(_countTime);
        // A saved 0 is treated as unsaved and replaced by MaxTime. Example: 60 saved and 45
        // seconds elapsed leaves 15; 70 seconds elapsed marks the timer done.
        if (totalSeconds == 0)
        {
            totalSeconds = MaxTime;
        }

        if (TimeCount.TotalSeconds > totalSeconds)
        {
            Done = true;
            StopAllCoroutines();
            if (OnComplete != null)
            {
                OnComplete();
            }
        }
        else
            TimeCount = TimeSpan.FromSeconds(totalSeconds - TimeCount.TotalSeconds);
    }

    public DateTime GetTimeSaved()
    {
        var str = PlayerPrefs.GetString(_lastTime);
        // With nothing saved, the elapsed time comes out as zero.
        if (str == string.Empty)
        {
            str = DateTime.Now.ToString();
        }

        return DateTime.Parse(str);
    }

    public void AddTime(int second)
    {
        TimeCount = TimeCount.Add(TimeSpan.FromSeconds(second));

        // When the timer is already done, the added seconds become the new MaxTime and the
        // countdown restarts from them. Otherwise they only extend the running count.
        if (Done)
        {
            MaxTime = second;
            StartCountDown();
            Debug.Log("is done");
        }
        else
        {
            Debug.Log("other done");
        }

        if (OnTick != null)
        {
            OnTick();
        }
    }

    #endregion
}
