/*
 * Panel holding a sceneLoad string that is editable both in the inspector and at runtime;
 * SceneLoaded forwards to the overridable OnSceneLoaded hook.
 */
using UnityEngine;

public class ScenePanel : Panel
{
    public string SceneLoad
    {
        get
        {
            return sceneLoad;
        }
        set
        {
            sceneLoad = value;
        }
    }

    [SerializeField]
    string sceneLoad;

    public void SceneLoaded()
    {
        OnSceneLoaded();
    }

    protected virtual void OnSceneLoaded()
    {

    }
}
