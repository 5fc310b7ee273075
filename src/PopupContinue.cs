/*
 * Out-of-moves popup that counts down once a second in real time. When it closes, it either
 * resumes play after a watched video or shows the lose screen. The static isShowing flag is set
 * while it is up. ShowCooldown must set cdTime before the opening animation ends, because
 * OnPostAnim starts the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using UnityEngine.Analytics;

public class PopupContinue : AnimatedPopup {

    [SerializeField]
    private TextMeshProUGUI text_cdNumb;

    [SerializeField]
    private Animator anim_textNumb;

    private int cdTime;

    public static bool isShowing = false;

    private bool isVideoWatched = false;

    protected override void OnPostShow()
    {
        isVideoWatched = false;
        isShowing = true;
        Analytics.CustomEvent("game_out_of_move");
        Analytics.CustomEvent("game_out_of_move_level", new Dictionary<string, object>()
        {
            { "level_number", SingletonMono<GameplayManager>.Instance.Save.level }
        });
    }  

    public void ShowCooldown(int cdTime)
    {
        this.cdTime = cdTime;
    }

    protected override void OnPreAnim()
    {
        text_cdNumb.gameObject.SetActiveSelf(false);
    }

    protected override void OnPostAnim()
    {
        text_cdNumb.gameObject.SetActiveSelf(true);
        StartCoroutine(Cooldown());
    }

    [ContextMenu("Test show")]
    public void TestShow()
    {
        Show();
        ShowCooldown(10);
    }

    /// <summary>
    /// Counts from cdTime down to 0 inclusive: a value of 10 shows eleven ticks before the popup
    /// closes itself.
    /// </summary>
    IEnumerator Cooldown()
    {
        while (cdTime >= 0)
        {          
            ShakeNumb(cdTime);
            SingletonMono<GameplayManager>.Instance.SoundEffect.PlayEffect_TickTock();
            yield return EUtils.Yielder.GetRealTimeYielder(1);
            cdTime -= 1;
        }
        Close();
        isShowing = false;
    }

    /// <summary>
    /// Without a successful video, shows PopupEnd as a loss with the current star count; otherwise
    /// gameplay continues.
    /// </summary>
    protected override void OnPreClose()
    {
        if (!isVideoWatched)
        {
            UISystem.ShowPopup<PopupEnd>().ShowResult(false, SingletonMono<GameplayManager>.Instance.GetStar());
            SingletonMono<GameplayManager>.Instance.SoundEffect.PlayEffect_EndGameShowAds();
        }
        else
        {
            SingletonMono<GameplayManager>.Instance.ContinuePlay();
        }     
    }

    public void WatchVideo()
    {
        ThirdPartySystem.Get<VideoAds>().ShowVideo(string.Empty, OnWatchVideoResult);
        Analytics.CustomEvent("game_out_of_move_watch_video");
    }

    /// <summary>
    /// Stopping coroutines ends the countdown so it cannot close the popup again. A failed video
    /// still closes the popup, which leads to the lose screen.
    /// </summary>
    void OnWatchVideoResult(bool isSuccess)
    {
        StopAllCoroutines();

        if (isSuccess)
        {
            isVideoWatched = true;
        }
        Close();
        isShowing = false;       
    }

    public void ClosePopup()
    {
        Close();
        isShowing = false;
    }

    private void ShakeNumb(int numb)
    {
        text_cdNumb.text = numb.ToString();
        anim_textNumb.Play("shake");
    }
}
