/*
 * Gives each MonoBehaviour subclass one lazily resolved instance: the getter returns the cached
 * one, else searches the scene, else creates a GameObject carrying the component.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {

    private static T m_Instance = null;
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    // Init runs only for created instances, not for ones found in the scene or set
                    // in Awake.
                    m_Instance.Init();
                }
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
    }

    public virtual void Init()
    {

    }

    private void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
