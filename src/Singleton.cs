/*
 * Works like MonoBehaviourSingleton, except that Instance creates a GameObject named after T with
 * a new T when none is found in the scene. Awake keeps the first instance across scene loads and
 * destroys later copies.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Component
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
                    GameObject obj = new GameObject();
                    obj.name = typeof(T).Name;
                    // AddComponent runs the new component's Awake at once while instance is still
                    // null, so the created object registers itself and persists across scene
                    // loads.
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
