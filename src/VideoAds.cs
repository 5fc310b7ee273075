/*
 * Wraps Unity Ads video playback: Setup initialises the service with the Android id and test flag,
 * and ShowVideo plays an ad when one is ready. The result reaches one stored callback as true for
 * a finished view and false otherwise.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

using Miratia;

public class VideoAds : BaseThirdParty
{
    [SerializeField]
    private string androidId;
    [SerializeField]
    private string iOSId;
    [SerializeField]
    private bool testMode;

    /// <summary>
    /// Holds only the latest caller; each result handler invokes it once and then clears it, so a
    /// later result finds nothing to call.
    /// </summary>
    private OnAction<bool> callback;
    public override void Setup()
    {
        Advertisement.Initialize(androidId, testMode);
    }

    private void Video_OnAdRewarded(object sender, Reward e)
    {
        if(callback != null)   callback(true);
        callback = null;
    }

    void HandleResultCallback(ShowResult result)
    {
        // Only Finished counts as watched; failed, skipped or any other result reports false.
        switch (result)
        {
            case ShowResult.Finished:
                if(callback != null)  callback(true);
                break;
            case ShowResult.Failed:
            case ShowResult.Skipped:
            default:
                if (callback != null) callback(false);
                break;
        }
        callback = null;
    }
    public bool IsAvailable()
    {
       return Advertisement.isSupported && Advertisement.IsReady();
    }
    public void ShowVideo(string zoneId, OnAction<bool> callback )
    {
        this.callback = callback;
        // When no ad is ready, the callback hears at once that nothing was watched.
        if (Advertisement.isSupported && Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleResultCallback };
            Advertisement.Show(zoneId, options);
        }
        else
            HandleResultCallback(ShowResult.Failed);
    }

    public override void Init()
    {
    }
}
