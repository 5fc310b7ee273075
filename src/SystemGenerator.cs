/*
 * Instantiates the configured system prefabs once per run and starts each one that has an ISystem
 * component. It reports overall loading progress as the average of their progress values.
 */
using System.Collections.Generic;
using UnityEngine;


public class SystemGenerator : MonoBehaviour
{
    /// <summary>
    /// Static, so the guard holds across scenes and generator instances, and only the first call
    /// creates systems.
    /// </summary>
    public static bool isInitSystem = false;
    public bool startSystemAtStartup = false;

    [SerializeField]
    private GameObject[] systemObjects;
    private List<ISystem> systems = new List<ISystem>();
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        if (startSystemAtStartup)
        {
            StartSystemAsync();
        }
    }

    public void StartSystemAsync()
    {
        if (!isInitSystem)
        {
            isInitSystem = true;
            foreach (GameObject systemObject in systemObjects)
            {
                GameObject instance = Instantiate(systemObject);
                ISystem system = instance.GetComponent<ISystem>();
                if (system != null)
                {
                    systems.Add(system);
                }
                else
                {
                    // Clones without an ISystem are destroyed and never count toward progress.
                    Destroy(instance);
                }
            }

            // All systems are instantiated before any StartSystem call, so each can rely on the
            // others already existing.
            for (int i = 0; i < systems.Count; i++)
            {
                systems[i].StartSystem();
            }
        }
    }

    public float GetLoadingProgress()
    {
        if (systems == null || systems.Count == 0)
        {
            return 1;
        }
        float sum = 0;
        for (int i = 0; i < systems.Count; i++)
        {
            sum += systems[i].progress;
        }
        // Progress values 1, 0.5 and 0 average to 0.5; with no systems, or before StartSystemAsync
        // has run on this generator, the result is 1.
        return sum / systems.Count;
    }

    public bool IsLoadingDone()
    {
        if (GetLoadingProgress() >= 1)
        {
            return true;
        }
        return false;
    }
}
