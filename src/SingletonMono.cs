/*
 * Two lazy singletons. Singleton creates a plain object on first access. SingletonMono searches
 * the scene for the component on first access, or claims itself in Awake when no instance is set
 * yet. Only the first Awake to run assigns the instance and runs OnInit.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<T>();
            }
            return instance;
        }
    }
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = GetComponent<T>();
            Init();
        }
    }

    private void Init()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {
        if (instance == null)
        {
            instance = GetComponent<T>();
            Init();
        }
    }
}
