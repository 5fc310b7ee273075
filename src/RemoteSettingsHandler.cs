/// <summary>
/// The game's remotely tuned values. No settings server can be had here, so they keep these
/// defaults.
/// </summary>
public class RemoteSettingsHandler
{
    public static RemoteSettingsHandler remoteSettingsHandler = new RemoteSettingsHandler();

    public int inters_ads_before_ratio = 1;
    public int inters_ads_after_ratio = 1;
    public int ball_bonus = 0;
    public int home_ads_ratio = 1;
    public int inters_ads_ratio = 1;
    public bool display_home_ads = true;
}
