using UnityEngine;

/// <summary>
/// Singleton set by its own Awake: the first T to wake is Instance until it is destroyed, and it
/// stays Instance while its object is inactive. Before any T has woken, Instance is null. Derived
/// classes do their start-up in OnAwake.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = (T)this;
        }
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
