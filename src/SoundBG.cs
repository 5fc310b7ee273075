/*
 * Plays looping background music on one pooled sound instance taken at Init. Its mute state is
 * restored from PlayerPrefs and written back there. Init must run before any other call.
 */
using UnityEngine;

public class SoundBG : MonoBehaviour
{
    SoundDictionary soundDictionary;
    SoundInstance soundInstance;

    string key_soundBG = "__SOUNDBG__";

    public void PlayBackgroundSound(string soundName, float volume = 0.9f)
    {
        // An unknown name yields a null clip and plays nothing, as in SoundEffect.
        AudioClip clip = soundDictionary.GetClip(soundName);
        if (clip != null)
            soundInstance.SetClip(clip, SoundPlayingMode.Looping, volume);
    }

    public void Init(SoundDictionary soundDictionary, SoundInstanceFactory factory)
    {
        this.soundDictionary = soundDictionary;
        soundInstance = factory.GetInstance();
        // A stored 1 means muted; a missing key defaults to 0, which means unmuted.
        soundInstance.SetMute(PlayerPrefs.GetInt(key_soundBG, 0) == 1);
    }

    public void Stop()
    {
        soundInstance.Stop();
    }

    public void Mute()
    {
        soundInstance.SetMute(true);
        PlayerPrefs.SetInt(key_soundBG, 1);
    }

    public void Unmute()
    {
        soundInstance.SetMute(false);
        PlayerPrefs.SetInt(key_soundBG, 0);
    }

    public bool isMute
    {
        get
        {
            return soundInstance.isMute;
        }
    }

    public void Toggle()
    {
        // Flips mute on the source, then stores the new state read back from it: 1 for muted, 0
        // otherwise.
        soundInstance.SetMute(!soundInstance.isMute);
        PlayerPrefs.SetInt(key_soundBG, soundInstance.isMute ? 1 : 0);
    }
}
