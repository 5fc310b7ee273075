// Stand-in for the cross-promotion screen, an ad service that is not rebuilt: it never has
// anything loaded, and showing it prints one line.
using System;

public class MoreAppController
{
    public static MoreAppController instance = new MoreAppController();

    public bool isLoaded;

    public void ShowSmartMoreApp()
    {
        Console.WriteLine("[ads] more apps");
    }
}
