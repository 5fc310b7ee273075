/*
 * Loads every AudioClip under a Resources path once and indexes the clips by name; unknown names
 * return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundDictionary
{
    Dictionary<string, AudioClip> dicts;

    private SoundDictionary(string path)
    {
        dicts = new Dictionary<string, AudioClip>();

        var statics = Resources.LoadAll<AudioClip>(path);

        foreach (AudioClip clip in statics)
        {
            // Two clips with the same name under the path make Add throw.
            dicts.Add(clip.name, clip);
        }
    }

    public static SoundDictionary LoadFromPath(string path)
    {
        return new SoundDictionary(path);
    }

    public AudioClip GetClip(string name)
    {
        if(dicts.ContainsKey(name))
        {
            return dicts[name];
        }
        return null;
    }
}
