/*
 * Pooled wrapper around an AudioSource; the instance counts as available while its object is
 * inactive. SetClip activates it and either plays once, deactivating after the clip's length so
 * the pool can reuse it, or loops, restarting playback only when the clip changes. Stop halts
 * playback and drops the clip but does not deactivate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class SoundInstance : FactoryInstance
{
    [SerializeField]
    AudioSource m_source;

    Coroutine coroutine;

    public override void Init()
    {
        gameObject.SetActive(false);
    }

    public override bool isAvaiable
    {
        get
        {
            return !gameObject.activeInHierarchy;
        }
    }

    public void SetClip(AudioClip clip, SoundPlayingMode mode = SoundPlayingMode.OneShot, float volume = 0.6f)
    {
        gameObject.SetActive(true);

        // Compared before the clip is replaced, so a looping call with the same clip keeps the
        // track going instead of restarting it.
        bool equal = clip.Equals(m_source.clip);
        
        m_source.clip = clip;

        m_source.volume = volume;

        switch (mode)
        {
            case SoundPlayingMode.OneShot:
                // Cancels a pending deactivation from an earlier one-shot, so it cannot hide this
                // new sound early.
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                    coroutine = null;
                }
                m_source.loop = false;
                m_source.Play();
                coroutine = StartCoroutine(Wait(clip.length));
                break;

            case SoundPlayingMode.Looping:
                if (!equal)
                {
                    m_source.Play();
                }
                m_source.loop = true;
               

                break;
        }
    }

    public void Stop()
    {
        m_source.Stop();
        m_source.clip = null;
    }

    IEnumerator Wait(float length)
    {
        yield return EUtils.Yielder.GetTimeYielder(length);

        gameObject.SetActive(false);
    }


    public void SetMute(bool mute)
    {
        m_source.mute = mute;
    }

    public bool isMute
    {
        get
        {
            return m_source.mute;
        }
    }

}
