/*
 * Win or lose result popup. ShowResult sets the texts, command objects and star count, and logs
 * analytics; the animation then reveals the earned stars one by one with sounds. A static
 * placement, drawn at random from remote before and after weights, decides when the interstitial
 * shows: as the result appears, or on leaving through Next, Retry or Back. After showing, and
 * again after the stars when showIads is set, UI interaction is off for the configured ad wait
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using UnityEngine.Analytics;

public class PopupEnd : AnimatedPopup
{
    [SerializeField]
    private GameObject obj_command_Win;
    [SerializeField]
    private GameObject obj_command_Lose;
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private GameObject obj_text_clear;
    [SerializeField]
    private GameObject obj_text_fail;

    [SerializeField]
    private TextMeshProUGUI text_level;

    [SerializeField]
    private bool showIads;

    private int starShow;
    private bool isWin;

    private enum PlacementIntersAds
    {
        BEFORE, AFTER
    }

    private float delayNextScene;

    /// <summary>
    /// Static, so a drawn placement is shared by all instances and stays until the next ShowResult.
    /// </summary>
    private static PlacementIntersAds placementIntersAds = PlacementIntersAds.BEFORE;

    protected override void OnPostShow()
    {
        StartCoroutine(WaitForShowAds());       
    }

    protected override void OnPreAnim()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActiveSelf(false);
        }
    }

    protected override void OnPostAnim()
    {
        StartCoroutine(AnimateStar());       
    }

    /// <summary>
    /// Lights only the first starShow stars, half a second apart in real time so Time.timeScale
    /// does not slow them, then plays the win or fail sound.
    /// </summary>
    IEnumerator AnimateStar()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < starShow)
            {
                stars[i].SetActiveSelf(true);
                SingletonMono<GameplayManager>.Instance.SoundEffect.PlayEffect_EarnStar();
                yield return new WaitForSecondsRealtime(.5f);
            }
        }

        if (isWin)
        {
            SingletonMono<GameplayManager>.Instance.SoundEffect.PlayEffect_EndGameWin();
        }
        else
        {
            SingletonMono<GameplayManager>.Instance.SoundEffect.PlayEffect_EndGameFail();
        }

        if (showIads)
        {
            yield return WaitForShowAds();
        }
    }

    IEnumerator WaitForShowAds()
    {
        float waitTime = SingletonMono<GameplayManager>.Instance.Config.time_wait_to_show_ads;
        UISystem.EnableUIInteractive(false);
        yield return EUtils.Yielder.GetRealTimeYielder(waitTime);
        UISystem.EnableUIInteractive(true);

    }

    public void ShowResult(bool isWin, int star)
    {
        // Random.Range with ints excludes the upper bound. So with weights 3 before and 1 after,
        // draws 0 to 2 pick BEFORE and 3 picks AFTER, a 3 in 4 chance. If both weights are 0 the
        // draw is 0 and AFTER is chosen.
        int rand = Random.Range(0, RemoteSettingsHandler.remoteSettingsHandler.inters_ads_before_ratio + RemoteSettingsHandler.remoteSettingsHandler.inters_ads_after_ratio);
        if (rand < RemoteSettingsHandler.remoteSettingsHandler.inters_ads_before_ratio)
        {
            placementIntersAds = PlacementIntersAds.BEFORE;
        }
        else
        {
            placementIntersAds = PlacementIntersAds.AFTER;
        }

        if (placementIntersAds == PlacementIntersAds.BEFORE)
        {
            SG_AdManager.ads.ShowIntertitial();
        }
       

        text_level.text = string.Format("Stage {0}", SingletonMono<GameplayManager>.Instance.Save.level);

        if (isWin)
        {
            obj_command_Win.SetActiveSelf(true);
            obj_command_Lose.SetActiveSelf(false);
            obj_text_clear.SetActiveSelf(true);
            obj_text_fail.SetActiveSelf(false);
            Analytics.CustomEvent("game_win");
            Analytics.CustomEvent("game_win_level", new Dictionary<string, object>()
            {
                { "level_number", SingletonMono<GameplayManager>.Instance.Save.level }
            });
        }
        else
        {
            obj_command_Win.SetActiveSelf(false);
            obj_command_Lose.SetActiveSelf(true);
            obj_text_clear.SetActiveSelf(false);
            obj_text_fail.SetActiveSelf(true);
            Analytics.CustomEvent("game_lose");
            Analytics.CustomEvent("game_lose_level", new Dictionary<string, object>()
            {
                { "level_number", SingletonMono<GameplayManager>.Instance.Save.level }
            });
        }

        // AnimateStar reads these after the opening animation, so ShowResult has to run before
        // that animation ends.
        this.starShow = star;
        this.isWin = isWin;

    }


    #region Button logic

    public void OnClick_Rate()
    {
        SG_AdManager.Rate();
    }

    /// <summary>
    /// With AFTER, the interstitial shows and the level change waits 0.3 seconds; with BEFORE, the
    /// change is scheduled with no delay. Retry and back to level select use the same pattern.
    /// </summary>
    public void OnClick_Next()
    {
        if (placementIntersAds == PlacementIntersAds.AFTER)
        {
            delayNextScene = .3f;
            SG_AdManager.ads.ShowIntertitial();
        }
        else
        {
            delayNextScene = 0;
        }

        LeanTween.delayedCall(delayNextScene, () =>
        {
            Close(); 
            UISystem.GetPanel<PanelGameplay>().PlayNextLevel();
        });
    }

    public void OnClick_Retry()
    {
        if (placementIntersAds == PlacementIntersAds.AFTER)
        {
            delayNextScene = .3f;
            SG_AdManager.ads.ShowIntertitial();
        }
        else
        {
            delayNextScene = 0;
        }

        LeanTween.delayedCall(delayNextScene, () =>
        {
            Close(); 
            UISystem.GetPanel<PanelGameplay>().PlayCurrentLevel();
        });
    }

    public void OnClick_BackToSelectLevel()
    {
        if (placementIntersAds == PlacementIntersAds.AFTER)
        {
            delayNextScene = .3f;
            SG_AdManager.ads.ShowIntertitial();
        }
        else
        {
            delayNextScene = 0;
        }

        LeanTween.delayedCall(delayNextScene, () => 
        {
            Close(); 
            UISystem.OpenPanel<PanelSelectLevel>();
        });
    }

    #endregion

}
