// Stand-in for the ad manager, an ad service that is not rebuilt: each call prints one line.
using System;

public class SG_AdManager
{
    public static SG_AdManager ads = new SG_AdManager();

    public void ShowIntertitial()
    {
        Console.WriteLine("[ads] interstitial");
    }

    public void RequestAds()
    {
        Console.WriteLine("[ads] request");
    }

    public static void Rate()
    {
        Console.WriteLine("[ads] rate");
    }
}
