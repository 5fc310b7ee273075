/*
 * Pause popup: gameplay pauses when its animation begins and resumes on close. Replay and back to
 * level selection each show an interstitial before closing. The sound-effect button toggles mute
 * and swaps its sprite to match.
 */
using UnityEngine;

using UnityEngine.UI;

public class PopupPause : AnimatedPopup
{
    [SerializeField]
    private Image img_sfxButton;

    [SerializeField]
    private Sprite spr_on;

    [SerializeField]
    private Sprite spr_off;

    protected override void OnPreAnim()
    {
        SingletonMono<GameplayManager>.Instance.Pause(true);
        UpdateSfxButton();
    }

    protected override void OnPreClose()
    {
        SingletonMono<GameplayManager>.Instance.Pause(false);
    }

    #region Button logic
    public void Replay()
    {
        SG_AdManager.ads.ShowIntertitial();
        Close();
        UISystem.GetPanel<PanelGameplay>().PlayCurrentLevel();
        Debug.Log("Replay");
    }

    public void ToggleSfxButton()
    {
        SoundSystem.soundEffects.Toggle();
        UpdateSfxButton();
    }

    void UpdateSfxButton()
    {
        img_sfxButton.sprite = SoundSystem.soundEffects.isMute ? spr_off : spr_on;
    }

    public void BackToLevelSelection()
    {
        SG_AdManager.ads.ShowIntertitial();
        Close();
        UISystem.OpenPanel<PanelSelectLevel>();
    }

    #endregion

}
