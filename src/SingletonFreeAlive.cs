using UnityEngine;

/// <summary>
/// SingletonFree whose object survives scene loads. A copy that wakes while another instance
/// already stands (the one a reloaded scene brings) destroys itself.
/// </summary>
public class SingletonFreeAlive<T> : SingletonFree<T> where T : MonoBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
