/*
 * Starts each configured third-party component in two passes, running every Init before any Setup,
 * and finds a component by its exact type.
 */
using UnityEngine;

public class ThirdPartySystem : SingletonSystem<ThirdPartySystem>
{
    [SerializeField]
    BaseThirdParty[] parties;

    public override void StartSystem()
    {
        base.StartSystem();

        foreach (var party in parties)
        {
            party.Init();
        }

        foreach (var party in parties)
        {
            party.Setup();
        }

    }

    public static T Get<T>()
        where T : BaseThirdParty
    {
        foreach (var party in Instance.parties)
        {
            // Matches the exact runtime type, so asking for a base class finds nothing and returns
            // null.
            if (party.GetType().Equals(typeof(T)))
            {
                return party as T;
            }
        }

        return default(T);
    }
}
