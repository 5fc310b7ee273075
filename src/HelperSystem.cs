/*
 * Singleton holding the scene's HelperLog, which it initialises at startup and exposes statically
 * as Log.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperSystem : SingletonSystem<HelperSystem>
{
    [SerializeField]
    HelperLog log;
    public static HelperLog Log
    {
        get
        {
            return Instance.log;
        }
    }

    public override void StartSystem()
    {
        base.StartSystem();

        log.Init();
    }
}
