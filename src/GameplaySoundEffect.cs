/*
 * Plays named clips through SoundSystem for gameplay events. Each public method hands one
 * inspector-configured SoundInfo to PlayEffect, which can throttle rapid repeats of the same clip.
 */
using UnityEngine;

public class GameplaySoundEffect : GameplayManagerBase
{
    #region Class

    /// <summary>
    /// Per-sound settings set in the inspector; savedTime is runtime-only and records when the clip
    /// last played.
    /// </summary>
    [System.Serializable]
    private class SoundInfo
    {
        [SerializeField]
        public string clipName;

        [SerializeField]
        public bool enableDistance;

        [SerializeField]
        public float minDistance;

        [System.NonSerialized]
        public float savedTime;
    }
    #endregion

    #region Fields and methods of class

    [SerializeField]
    SoundInfo ball_collect;

    [SerializeField]
    SoundInfo bomb_blast;

    [SerializeField]
    SoundInfo brick_bounce;

    [SerializeField]
    SoundInfo earn_star;

    [SerializeField]
    SoundInfo end_game_fail;

    [SerializeField]
    SoundInfo end_game_show_ads;

    [SerializeField]
    SoundInfo end_game_win;

    [SerializeField]
    SoundInfo item_ball_plus;

    [SerializeField]
    SoundInfo laser;

    [SerializeField]
    SoundInfo near_death;

    [SerializeField]
    SoundInfo tick_tock;

    [SerializeField]
    SoundInfo start_game;

    #endregion

    #region Attribute

    #endregion

    #region Unity methodss

    #endregion

    #region Methods

    /// <summary>
    /// With enableDistance off, every call plays at volume 1. With it on, a call plays only when
    /// more than minDistance unscaled seconds have passed since the last play: with minDistance 0.1
    /// and a play at 5.00, calls are blocked until after 5.10.
    /// </summary>
    private void PlayEffect(SoundInfo si)
    {
        if (si.enableDistance == false)
        {
            SoundSystem.soundEffects.PlaySoundEffect(si.clipName, 1f);
        }
        else
        {
            if (Time.unscaledTime > si.savedTime + si.minDistance)
            {
                SoundSystem.soundEffects.PlaySoundEffect(si.clipName, 1f);
                // SoundInfo is a class, so this write updates the stored field's object. It runs
                // only when the clip plays, so blocked calls don't extend the wait, and unscaled
                // time keeps throttling working while time is scaled or paused.
                si.savedTime = Time.unscaledTime;
            }
        }
    }

    public void PlayEffect_BallCollect()
    {
        PlayEffect(ball_collect);
    }

    public void PlayEffect_BombBlast()
    {
        PlayEffect(bomb_blast);
    }

    public void PlayEffect_BrickBounce()
    {
        PlayEffect(brick_bounce);
    }

    public void PlayEffect_EarnStar()
    {
        PlayEffect(earn_star);
    }

    public void PlayEffect_EndGameFail()
    {
        PlayEffect(end_game_fail);
    }

    public void PlayEffect_EndGameShowAds()
    {
        PlayEffect(end_game_show_ads);
    }

    public void PlayEffect_EndGameWin()
    {
        PlayEffect(end_game_win);
    }

    public void PlayEffect_ItemBallPlus()
    {
        PlayEffect(item_ball_plus);
    }

    public void PlayEffect_Laser()
    {
        PlayEffect(laser);
    }

    public void PlayEffect_NearDeath()
    {
        PlayEffect(near_death);
    }

    public void PlayEffect_TickTock()
    {
        PlayEffect(tick_tock);
    }

    public void PlayEffect_StartGame()
    {
        PlayEffect(start_game);
    }
    #endregion
}
