/*
 * Singleton that wires up audio at startup. It loads the clip dictionary from dictionaryPath and
 * fills the instance pool, then hands both to the effect and background players, which it exposes
 * statically.
 */
using UnityEngine;

public class SoundSystem : SingletonSystem<SoundSystem>
{
    public string dictionaryPath;
    SoundDictionary soundDictionary;

    [SerializeField]
    SoundInstanceFactory soundFactory;

    [SerializeField]
    SoundEffect soundEffect;
    public static SoundEffect soundEffects
    {
        get
        {
            return Instance.soundEffect;
        }
    }

    [SerializeField]
    SoundBG soundBG;
    public static SoundBG soundBGs
    {
        get
        {
            return Instance.soundBG;
        }
    }

    public override void StartSystem()
    {
        base.StartSystem();

        soundDictionary = SoundDictionary.LoadFromPath(dictionaryPath);
        // The pool must be initialised before SoundBG.Init, which takes an instance from it.
        soundFactory.Init();

        soundEffect.Init(soundDictionary, soundFactory);
        soundBG.Init(soundDictionary, soundFactory);
    }
}
