/*
 * Plays one-shot effects, taking an available pooled sound instance for each play so that effects
 * can overlap. Mute is held only in memory, and Init resets it to off.
 */
using UnityEngine;
public class SoundEffect : MonoBehaviour
{
    SoundDictionary dictionary;
    SoundInstanceFactory factory;

    /// <summary>
    /// Checked before each play; muting does not stop effects that are already playing.
    /// </summary>
    bool m_isMute;

    string key_soundFx = "__SOUNDFX__";

    public void Init(SoundDictionary dictionary, SoundInstanceFactory factory)
    {
        this.dictionary = dictionary;
        this.factory = factory;
        m_isMute = false;
    }


    public void PlaySoundEffect(string soundName, float volume = 1)
    {
        if (m_isMute)
        {
            return;
        }
        // Before Init, and for unknown names, the sound is skipped silently instead of failing.
        if (dictionary != null && factory != null)
        {
            AudioClip clip = dictionary.GetClip(soundName);
            if (clip != null)
            {
                SoundInstance instance = factory.GetInstance();
                instance.SetClip(clip, SoundPlayingMode.OneShot, volume);
            }
        }
    }

    public bool isMute
    {
        get
        {
            return m_isMute;

        }
    }

    public void Mute()
    {
        m_isMute = true;
    }

    public void Unmute()
    {
        m_isMute = false;
    }

    public void Toggle()
    {
        m_isMute = !m_isMute;
    }

}
