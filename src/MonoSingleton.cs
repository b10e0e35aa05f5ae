/*
 * Gives each MonoBehaviour type one lazily resolved instance: an existing scene object of that
 * type, otherwise a new GameObject named after it.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }

            if (instance == null)
            {
                GameObject go = new GameObject("" + typeof(T));
                instance = go.AddComponent(typeof(T)) as T;
            }

            return instance;
        }
    }

    /// <summary>
    /// Subclasses that override Awake must call base.Awake to keep persisting across scene loads.
    /// </summary>
    public virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
