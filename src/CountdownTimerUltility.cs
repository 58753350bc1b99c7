using System;
using UniRx;

/// <summary>
/// Counts down in unscaled time: every interval seconds it takes the interval off the time left
/// and reports what remains, and when nothing remains it calls onComplete. DisposeStream stops it.
/// </summary>
public class CountdownTimerUltility
{
    private readonly float interval;
    private readonly Action<float> onTick;
    private readonly Action onComplete;
    private float timeRemain;
    private bool disposed;

    public CountdownTimerUltility(float duration, Action<float> onTick, Action onComplete, float interval)
    {
        this.interval = interval;
        this.onTick = onTick;
        this.onComplete = onComplete;
        timeRemain = duration;
        Scheduler.MainThreadIgnoreTimeScale.Schedule(TimeSpan.FromSeconds(interval), Tick);
    }

    /// <summary>
    /// Stops the countdown; neither onTick nor onComplete is called after this.
    /// </summary>
    public void DisposeStream()
    {
        disposed = true;
    }

    private void Tick(Action<TimeSpan> scheduleAgain)
    {
        if (disposed)
            return;

        timeRemain = Math.Max(0f, timeRemain - interval);
        onTick?.Invoke(timeRemain);
        if (timeRemain > 0f)
            scheduleAgain(TimeSpan.FromSeconds(interval));
        else
            onComplete?.Invoke();
    }
}
