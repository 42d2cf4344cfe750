/*
 * Base for single-instance components: on first use, Instance finds an existing T in the scene,
 * and when there is none it logs an error and returns null. Awake keeps the first instance across
 * scene loads and destroys the whole GameObject of any later copy.
 */
using UnityEngine;

public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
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
                    Debug.LogErrorFormat("Trying to access an uninitialized MonoBehaviourSingleton!!!");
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
