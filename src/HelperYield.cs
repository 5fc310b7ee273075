/*
 * Caches coroutine yield objects so repeated waits reuse one instance instead of allocating a new
 * one. End-of-frame and fixed-update waits are shared. Timed waits are kept per exact duration,
 * with game time and real time in separate maps.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelperYield
{
    Dictionary<float,WaitForSeconds> gameTimeYield;
    Dictionary<float,WaitForSecondsRealtime> realTimeYield;

    public HelperYield()
    {
        // These assignments replace the objects from the field initialisers, so each is built
        // twice on construction.
        waitforendofframe = new WaitForEndOfFrame();
        waitforfixedupdate = new WaitForFixedUpdate();

        gameTimeYield = new Dictionary<float, WaitForSeconds> ();
        realTimeYield = new Dictionary<float, WaitForSecondsRealtime>();
    }

    WaitForEndOfFrame waitforendofframe = new WaitForEndOfFrame();
    public WaitForEndOfFrame waitForEndOfFrame
    {
        get
        {
            return waitforendofframe;
        }
    }

    WaitForFixedUpdate waitforfixedupdate = new WaitForFixedUpdate();
    public WaitForFixedUpdate waitForFixedUpdate
    {
        get
        {
            return waitforfixedupdate;
        }
    }

    /// <summary>
    /// Keys are exact floats, so 0.5f and 0.50001f get separate entries, and nothing is ever
    /// removed from the cache.
    /// </summary>
    public WaitForSeconds GetTimeYielder(float second)
    {
        if (!gameTimeYield.ContainsKey(second))
        {
            gameTimeYield.Add(second, new WaitForSeconds(second));
        }

        return gameTimeYield[second];
    }

    public WaitForSecondsRealtime GetRealTimeYielder(float second)
    {
        if (!realTimeYield.ContainsKey(second))
        {
            realTimeYield.Add(second, new WaitForSecondsRealtime(second));
        }

        return realTimeYield[second];
    }
}
