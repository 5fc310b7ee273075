// Stand-in for LeanTween's delayedCall: the action runs after the delay in scaled seconds.
using System;
using System.Collections;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;

    public static void delayedCall(float delayTime, Action callback)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        runner.StartCoroutine(Delay(delayTime, callback));
    }

    static IEnumerator Delay(float delayTime, Action callback)
    {
        yield return new WaitForSeconds(delayTime);
        callback();
    }
}
