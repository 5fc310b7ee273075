/*
 * Defines ISystem, a start, shutdown and progress contract, and a MonoBehaviour base that keeps
 * one persistent instance per type T. Later copies are destroyed in Awake, and the first can start
 * itself there.
 */
using UnityEngine;


public interface ISystem
{
    float progress { get; }

    void StartSystem();
    void ShutdownSystem();
}

public class SingletonSystem<T> : MonoBehaviour, ISystem where T : MonoBehaviour, new()
{

    private static T instance;
    [SerializeField]
    protected bool initAtStart = false;

    protected float m_progress;

    protected virtual void Awake()
    {
        if (instance == null)
        {
            // This is typed as SingletonSystem<T>, not T, so the component is fetched; it is null
            // if no T sits on this GameObject.
            instance = this.GetComponent<T>();
            if (initAtStart)
            {
                StartSystem();
            }

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static T Instance
    {
        get
        {
            // Before any Awake has registered an instance, the getter searches the scene and
            // returns null if no T exists.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

            }
            return instance;
        }
    }

    public virtual float progress
    {
        get
        {
            return m_progress;
        }
    }

    public virtual void StartSystem()
    {
        // SystemGenerator treats progress 1 as finished, so the base marks itself complete at
        // once.
        m_progress = 1;
    }

    public virtual void ShutdownSystem()
    {

    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance frees the slot; copies destroyed in Awake leave it.
        if (instance == this)
            instance = null;
    }
}
