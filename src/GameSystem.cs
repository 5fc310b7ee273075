using UnityEngine;

/// <summary>
/// Builds the data modules and loads them once when the system starts.
/// </summary>
public class GameSystem : SingletonSystem<GameSystem>
{
    Managers manager;
    public static Managers Manager
    {
        get
        {
            return Instance.manager;
        }
    }
    public override void StartSystem()
    {
        base.StartSystem();

        manager = new Managers();
        // Load runs on every module, then Setup runs on every module.
        manager.LoadData();
    }

}
