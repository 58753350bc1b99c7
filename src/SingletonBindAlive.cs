using UnityEngine;

/// <summary>
/// SingletonBind whose object survives scene loads. A copy that wakes while another instance
/// already stands (the one a reloaded scene brings) destroys itself and skips OnAwake.
/// </summary>
public class SingletonBindAlive<T> : SingletonBind<T> where T : SingletonBindAlive<T>
{
    protected override void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }
}
