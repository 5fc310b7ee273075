/*
 * Each test starts the host as a separate process through HostRun, feeds it a script of waits,
 * touches, drags, presses, key, scroll and app background and foreground commands, and checks what
 * it prints. Scripts are built from the constants below joined by "; ", which HostRun turns into
 * one command per line. Output split on "> show" puts everything before the first show in
 * screens[0] and the n-th screen in screens[n]. Refusals lists the inputs the host reports as
 * having no effect, so each test pins exactly which presses it expects to be ignored.
 */
using Xunit;

/// <summary>
/// The game's jobs, played through the host as a person would.
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// Every script that plays begins with these 3.5 seconds of waiting, so the tests assume the
    /// opening sequence is over and the board takes input by then.
    /// </summary>
    const string Started = "wait 3.5; ";
    /// <summary>
    /// One shot straight up: touch at the origin, drag one unit up, release.
    /// </summary>
    const string AimUp = "touch 0 0; move 0 1; release; ";
    /// <summary>
    /// WinLevel1 relies on that single shot plus four seconds clearing level 1; the level map test
    /// then finds level 2 open.
    /// </summary>
    const string WinLevel1 = Started + AimUp + "wait 4; ";

    [Fact]
    public void StartFadesInStartsTheSystemsAndPlaysTheHighestLevel()
    {
        // Shows fall at 0.3 s and 3.5 s (0.3 + 1.7 + 1.5), and Pause is pressed at 2.0 s, before
        // the UI accepts input, so it must be the one refusal.
        string output = new HostRun().Run("wait 0.3; show; wait 1.7; press Pause; wait 1.5; show");

        // Everything printed before the second wait, which is the screen at 0.3 s, where a
        // BlackScreen object must exist.
        string loading = output.Substring(0, output.IndexOf("> wait 1.7"));
        Assert.NotNull(HostRun.Line(loading, "BlackScreen"));
        Assert.Equal(new[] { "press Pause: nothing happens, the UI takes no input now" }, HostRun.Refusals(output));
        string screen = HostRun.LastScreen(output);
        foreach (string system in new[] { "GameSystem", "UISystem", "SoundSystem", "HelperSystem", "ThirdPartySystem", "DynamicResourceSystem" })
        {
            Assert.NotNull(HostRun.Line(screen, system + "(Clone)"));
        }
        Assert.Null(HostRun.Line(screen, "Loading"));
        Assert.Contains("Stage \"1\"", screen);
        Assert.Null(HostRun.Line(screen, "PopupLevelStart"));
        Assert.Null(HostRun.Line(screen, "PanelSelectLevel"));
    }

    [Fact]
    public void PlayAimsShootsBreaksBricksAndMovesTheRows()
    {
        string output = new HostRun().Unlocked(3).Run(Started
            + "touch 0 0; move 0 -5.3; release; wait 0.5; show; "
            + "touch 0 0; move 0 1; show; release; wait 0.3; show; wait 5; show");
        Assert.Empty(HostRun.Refusals(output));
        // screens[2] is taken while the finger is still down after the upward drag, so it shows
        // the aim line; screens[3] comes 0.3 s after release, and screens[4] five seconds later.
        string[] screens = output.Split("> show");

        Assert.Contains("Balls \"x5\"", screens[1]);
        Assert.Contains("Skip [button off]", screens[1]);
        Assert.Contains("BounceBall (0.00, 2.90", screens[2]);
        Assert.Contains("SampleBall(Clone) (0.00, 2.", screens[2]);
        Assert.Contains("Skip [button]", screens[3]);
        // Splitting on "Ball(Clone)" gives more than three parts only if the text holds at least
        // three matches, and SampleBall(Clone) lines match as well.
        Assert.True(screens[3].Split("Ball(Clone)").Length > 3, "balls fly one after another");

        string end = screens[4];
        Assert.Contains("Score \"210\"", end);
        Assert.Contains("Balls \"x5\"", end);
        Assert.NotNull(HostRun.Line(end, "On"));
        Assert.Contains("Bomb sprite=bomb_h (-2.00, 3.50", end);
        Assert.DoesNotContain("Brick_Square(Clone) (0.00,", end);
        Assert.DoesNotContain("item_laser_v", end);
        // StartsWith here runs on untrimmed lines, unlike HostRun.Line, so only lines with no
        // leading whitespace are counted, and exactly one must remain.
        Assert.Single(end.Split('\n'), l => l.StartsWith("Ball(Clone)"));
        Assert.Contains("Ball(Clone) (0.00, -5.50", end);
    }

    [Fact]
    public void SpeedRisesWhileBallsFlyTogglesAndSkipEndsTheRound()
    {
        string output = new HostRun().Run(Started + "press Skip; press Speed; show; "
            + "touch 0 0; move 4 1; release; wait 1.2; show; press Pause; wait 1.5; show; key Escape; wait 0.5; "
            + "press Skip; wait 1; show");
        // screens[1] follows the Speed press before any shot, screens[2] comes 1.2 s into a shot,
        // screens[3] comes with the pause popup open, and screens[4] after Escape and a Skip that
        // ends the round with one ball left.
        string[] screens = output.Split("> show");

        // Only the first Skip press is refused, because it comes before any shot, while the button
        // is off.
        Assert.Equal(new[] { "press Skip: nothing happens, the button is not interactable" }, HostRun.Refusals(output));
        Assert.Contains("time scale 2", screens[1]);
        Assert.Contains("Speed sprite=speed_fast", screens[1]);
        Assert.Contains("time scale 1.25", screens[2]);
        Assert.Contains("time scale 0", screens[3]);
        Assert.Contains("time scale 1", screens[4]);
        Assert.Contains("Skip [button off]", screens[4]);
        Assert.Single(screens[4].Split('\n'), l => l.StartsWith("Ball(Clone)"));
    }

    [Fact]
    public void WinStoresStarsUnlocksTheNextLevelAndOffersNext()
    {
        HostRun host = new HostRun();
        // The Next press 2.4 s after the shot is refused, and the second Next, after Rate, is the
        // one that opens level 2.
        string output = host.Run(Started + AimUp + "wait 2.4; press Next; wait 2; show; press Rate; press Next; wait 2; show");
        string[] screens = output.Split("> show");

        Assert.Equal(new[] { "press Next: nothing happens, the UI takes no input now" }, HostRun.Refusals(output));
        Assert.Contains("Stage \"Stage 1\"", screens[1]);
        Assert.NotNull(HostRun.Line(screens[1], "Clear"));
        Assert.NotNull(HostRun.Line(screens[1], "Star3"));
        Assert.Contains("[ads] rate", output);
        Assert.Contains("Stage \"2\"", screens[2]);
        // This HostRun has its own prefs file that does not exist at the start, so the stored line
        // comes entirely from this run; the test pins its exact text.
        Assert.Contains("MAP_LEVELS\t4,1,0", System.IO.File.ReadAllText(host.PrefsFile));
    }

    /// <summary>
    /// One losing round: shoot left, skip after 0.3 s, wait a second. Lose plays four of them, the
    /// last with a shorter wait, and the tests rely on this to end a level 2 board.
    /// </summary>
    const string LoseRound = "touch 0 0; move -3 1; release; wait 0.3; press Skip; wait 1; ";
    const string Lose = LoseRound + LoseRound + LoseRound + "touch 0 0; move -3 1; release; wait 0.3; press Skip; wait 0.5; ";

    [Fact]
    public void LosingOffersContinuesThenTheFailPopup()
    {
        string output = new HostRun().Unlocked(2).Run(Started + Lose + "press Watch video; wait 0.5; show; press Watch video; wait 2; show; "
            + Lose + "wait 0.5; press No thanks; wait 1; show");
        string[] screens = output.Split("> show");

        // Exactly one of the two Watch video presses is refused; screens[2] then shows the
        // continued game with the popup gone and a brick still on the board.
        Assert.Equal(new[] { "press Watch video: nothing happens, the UI takes no input now" }, HostRun.Refusals(output));
        Assert.Contains("Countdown \"", screens[1]);
        Assert.Null(HostRun.Line(screens[2], "PopupContinue"));
        Assert.Contains("Brick_Square(Clone) (-4.00, 0.", screens[2]);
        Assert.NotNull(HostRun.Line(screens[3], "Fail"));
        Assert.NotNull(HostRun.Line(screens[3], "Retry"));
    }

    [Fact]
    public void ContinuesRunOutAfterMaxContinueTime()
    {
        // Waiting 13 s after losing must end on Fail without any press. Retry then rebuilds a
        // board of 13 bricks, and after two continues taken by video, the third loss goes straight
        // to Fail with no continue offered.
        string output = new HostRun().Unlocked(2).Run(Started + Lose + "wait 13; show; press Retry; wait 2.5; show; "
            + Lose + "wait 0.5; press Watch video; wait 2; " + Lose + "wait 0.5; press Watch video; wait 2; " + Lose + "wait 0.5; show");
        Assert.Empty(HostRun.Refusals(output));
        string[] screens = output.Split("> show");

        Assert.NotNull(HostRun.Line(screens[1], "Fail"));
        Assert.Equal(13, HostRun.Bricks(screens[2]));
        Assert.Null(HostRun.Line(screens[3], "PopupContinue"));
        Assert.NotNull(HostRun.Line(screens[3], "Fail"));
    }

    [Fact]
    public void PauseStopsTimeAndAimingAndItsButtonsWork()
    {
        // The first Sound press comes while the pause popup does not yet take input; the second,
        // 0.5 s later, turns sound off. AimUp while paused must not shoot, so three balls remain
        // and no aim line appears.
        string output = new HostRun().Run(Started + "press Pause; press Sound; wait 0.5; press Sound; "
            + AimUp + "show; key Escape; show; press Pause; wait 0.5; press Replay; wait 2; show; press Pause; wait 0.5; press Levels; show");
        string[] screens = output.Split("> show");

        Assert.Equal(new[] { "press Sound: nothing happens, the UI takes no input now" }, HostRun.Refusals(output));
        Assert.Contains("time scale 0", screens[1]);
        Assert.Contains("Sound sprite=sound_off", screens[1]);
        Assert.Contains("Balls \"x3\"", screens[1]);
        Assert.Null(HostRun.Line(screens[1], "SampleBall(Clone)"));
        Assert.Contains("time scale 1", screens[2]);
        Assert.Null(HostRun.Line(screens[2], "PopupPause"));
        Assert.Contains("Stage \"1\"", screens[3]);
        Assert.Equal(1, HostRun.Bricks(screens[3]));
        Assert.Null(HostRun.Line(screens[3], "PopupPause"));
        Assert.NotNull(HostRun.Line(screens[4], "PanelSelectLevel"));
        Assert.Null(HostRun.Line(screens[4], "PanelGameplay"));
    }

    [Fact]
    public void LevelMapLaysOutLevelsScrollsPlaysAndBackQuits()
    {
        // On the map, level 3 is still locked, so pressing it is refused; scrolling 300 hides
        // level 1 and reaches level 11, and scrolling back restores level 6 to its place.
        string output = new HostRun().Run(WinLevel1 + "press Levels; wait 0.5; show; press 3; scroll 300; wait 1; show; "
            + "scroll -300; wait 1; show; press 2; wait 2.5; press Pause; wait 0.5; press Levels; wait 0.5; press 2; wait 2.5; show; "
            + "press Pause; wait 0.5; press Levels; wait 0.5; key Escape; show");
        string[] screens = output.Split("> show");

        string map = screens[1];
        Assert.Contains("MapItem(Clone) (-300.00, 0.00", map);
        Assert.Contains("MapItem(Clone) (300.00, -150.00", map);
        Assert.Contains("Level \"6\" (300.00, -150.00", map);
        Assert.Contains("Button [button] (-300.00, 0.00", map);
        Assert.Contains("Lock (0.00, 0.00", map);
        Assert.Contains("Button [button off] (0.00, 0.00", map);
        Assert.Equal(new[] { "press 3: nothing happens, the button is not interactable" }, HostRun.Refusals(output));
        Assert.DoesNotContain("Level \"1\"", screens[2]);
        Assert.Contains("Level \"11\"", screens[2]);
        Assert.Contains("Level \"6\" (300.00, -150.00", screens[3]);
        Assert.Contains("Stage \"2\"", screens[4]);
        Assert.Equal(13, HostRun.Bricks(screens[4]));
        // The script has five show commands, which would give six parts; five parts mean the host
        // stopped on the Escape pressed on the map, before the last show printed.
        Assert.Equal(5, screens.Length);
    }

    [Fact]
    public void ResumeBringsBackTheBoardScoreAndBallCount()
    {
        // Both runs share this HostRun's prefs file, so the second run starts from whatever the
        // first one saved.
        HostRun host = new HostRun().Unlocked(3);
        string first = host.Run(Started + "touch 0 0; move 0 -5.3; release; " + AimUp + "wait 5; show");
        string second = host.Run(Started + "show");
        Assert.Empty(HostRun.Refusals(first));
        string before = HostRun.LastScreen(first);
        string after = HostRun.LastScreen(second);

        Assert.Contains("Score \"210\"", after);
        Assert.Contains("Balls \"x5\"", after);
        Assert.Contains("Bomb sprite=bomb_h (-2.00, 3.50", after);
        Assert.Contains("Item(Clone) (4.00, 1.50", after);
        // Equal counts of "Point \"" occurrences before and after mean the restored board carries
        // as many point labels as the saved one.
        Assert.Equal(before.Split("Point \"").Length, after.Split("Point \"").Length);
        Assert.DoesNotContain("Brick_Square(Clone) (0.00,", after);
    }

    [Fact]
    public void LogHelperOpensOnDoubleTapAndTheBannerMovesTheView()
    {
        // Two taps one second apart leave the panel shut; the third tap, right after the second,
        // opens it, and Close shuts it again.
        string output = new HostRun().Run(Started + "tap LogPicker; wait 1; tap LogPicker; show; tap LogPicker; show; press Close; show");
        Assert.Empty(HostRun.Refusals(output));
        string[] screens = output.Split("> show");

        Assert.Null(HostRun.Line(screens[1], "LogPanel"));
        Assert.Contains("LogText \"<color=white>[", screens[2]);
        Assert.Contains("Start highest game</color>", screens[2]);
        Assert.Null(HostRun.Line(screens[3], "LogPanel"));
        Assert.Contains("GameplayCamera (0.00, -0.80", screens[3]);
        Assert.Contains("TopUI (0.00, 8.30", screens[3]);
        Assert.Contains("BotUI (0.00, -6.85", screens[3]);
    }

    [Fact]
    public void ReturningToTheAppShowsAnAdButNotOverTheContinuePopup()
    {
        string output = new HostRun().Unlocked(2).Run(Started + "background; foreground; background; foreground; "
            + Lose + "wait 0.5; show; background; foreground; show");
        Assert.Empty(HostRun.Refusals(output));
        // steps[1] and steps[2] are the output following the first two foreground commands, and
        // each must begin with an ad line; steps[2] also holds the later show with the continue
        // popup, and steps[3], the return over that popup, must have no ad line.
        string[] steps = output.Split("> foreground");

        Assert.Matches(@"^\s*\[ads\] (interstitial|more apps)", steps[1]);
        Assert.Matches(@"^\s*\[ads\] (interstitial|more apps)", steps[2]);
        Assert.Contains("PopupContinue", steps[2]);
        Assert.DoesNotContain("[ads]", steps[3]);
    }
}
