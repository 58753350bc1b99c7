using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// Reaches a service component: the T standing in the scene, or, when there is none, a T on a
    /// new object that is kept across scene loads.
    /// </summary>
    public static class MonoService<T> where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        var go = new GameObject("[" + typeof(T).Name + "]");
                        Object.DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
