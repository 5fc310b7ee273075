/*
 * Singleton mapping string ids to sprites through an inspector array, which the static GetSprite
 * searches linearly on the registered instance.
 */
using UnityEngine;

public class DynamicResourceSystem : SingletonSystem<DynamicResourceSystem>
{
    [SerializeField]
    DynamicResource[] resources;

    /// <summary>
    /// Returns the first sprite whose id equals the code by ordinal comparison, or null when none
    /// match.
    /// </summary>
    Sprite _GetSprite(string code)
    {
        for (int i = 0; i < resources.Length; i ++)
        {
            if (string.Equals(code, resources[i].id))
            {
                return resources[i].sprite;
            }
        }
        return null;
    }

    public static Sprite GetSprite(string id)
    {
        return DynamicResourceSystem.Instance._GetSprite(id);
    }

    /// <summary>
    /// Editor context-menu helper copying each sprite's name into its id, starting from index 20.
    /// </summary>
    [ContextMenu("Super lazy")]
    void SuperLazy()
    {
        for (int i = 20; i < resources.Length; i ++)
        {
            resources[i].id = resources[i].sprite.name;
        }
    }

}

[System.Serializable]
public class DynamicResource
{
    public string id;
    public Sprite sprite;
}
