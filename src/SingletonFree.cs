using UnityEngine;

/// <summary>
/// Singleton that needs no object in the scene: the first read takes the T standing in the scene,
/// or creates a new object carrying a T when there is none. T need not derive from this class, so
/// a service component can be reached through it too.
/// </summary>
public class SingletonFree<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
