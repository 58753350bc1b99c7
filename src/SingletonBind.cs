using UnityEngine;

/// <summary>
/// Singleton bound to the T that stands in the scene: the first one to wake becomes Instance, and a
/// read before any has woken finds it in the scene. It never creates an object, so Instance is null
/// while no T is in the scene. Derived classes do their start-up in OnAwake.
/// </summary>
public class SingletonBind<T> : MonoBehaviour where T : SingletonBind<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
