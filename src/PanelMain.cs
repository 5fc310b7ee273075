/*
 * Main menu panel: play opens the gameplay panel, and opening starts the serialized background
 * track, passing 0.9.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMain : Panel
{
    [SerializeField]
    private string bgMusic;

    public void PlayGame()
    {
        UISystem.OpenPanel<PanelGameplay>();
    }

    public override void OnPostOpen()
    {
        SoundSystem.soundBGs.PlayBackgroundSound(bgMusic,.9f);
    }
}
