/*
 * Drives the startup screen. Start fixes the frame rate at 30 and keeps the screen awake. When
 * forceLoading is on, a coroutine fades a black overlay out, waits, starts the system generator
 * and fades back to black, then loads the scene at build index 1. When forceLoading is off, that
 * scene loads at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static EUtils;
public class Loading : MonoBehaviour
{
    [SerializeField]
    private SystemGenerator generator;
    [SerializeField]
    private Image blackScreen;
    [SerializeField]
    private float fadeTime;
    [SerializeField]
    private float loadingTime;
    [SerializeField]
    private bool forceLoading = true;

    private void Start()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (forceLoading)
        {
            StartCoroutine(loadingCour());
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }

    IEnumerator loadingCour()
    {
        var color = Color.black;
        blackScreen.color = color;
        float timer = 0f;
        while (timer < fadeTime)
        {
            // Alpha falls linearly with elapsed time; with fadeTime 2 and timer 0.5, alpha is
            // 0.75. A fadeTime of zero skips the loop, and the lines after it set the final alpha.
            color.a = 1f - (timer / fadeTime);
            blackScreen.color = color;

            timer += Time.deltaTime;
            yield return Yielder.waitForEndOfFrame;
        }
        color.a = 0f;
        blackScreen.color = color;
        HeavyLoading();
        
        yield return Yielder.GetTimeYielder(loadingTime);
        generator.StartSystemAsync();


        timer = 0f;
        while (timer < fadeTime)
        {
            color.a = timer / fadeTime;
            blackScreen.color = color;

            timer += Time.deltaTime;
            yield return Yielder.waitForEndOfFrame;
        }
        color.a = 1f;
        blackScreen.color = color;
        yield return Yielder.waitForEndOfFrame;
        SceneManager.LoadScene(1);
        Debug.Log("Loading?");
    }

    private void HeavyLoading()
    {
        
    }
}
