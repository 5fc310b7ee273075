/*
 * Drives the game's loaded scenes frame by frame in the test process and checks sound, board,
 * star, UI and layout behavior through direct calls. Start loads scene 0 once, guarded by a static
 * flag, so every test shares that one world and only reopens the gameplay panel before acting.
 * Board tests write a saved row string into PlayerPrefs and start a saved game. They then read the
 * board back through Rows and Points, which turn the active rows into a short text picture
 * compared with expected strings. UI tests that add panels or popups unregister them at the end,
 * so later tests see only the scene's own set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game's scenes run once in this process, for the jobs and rules that are reached by a call
/// rather than by a person's input.
/// </summary>
public class InGameTests
{
    /// <summary>
    /// Static, so it outlives a single test; once set, later tests reuse the scene loaded by the
    /// first one.
    /// </summary>
    static bool started;

    static void Start()
    {
        // The first call registers the scenes, loads scene 0 and runs 4 seconds of frames so it
        // can finish setting up before anything is used.
        if (!started)
        {
            started = true;
            Scenes.Register();
            SceneManager.LoadScene(0);
            Wait(4);
        }
        // Runs on every call, so each test starts on the gameplay panel even if an earlier test
        // left another panel open.
        UISystem.OpenPanel<PanelGameplay>();
        Wait(1.5f);
    }

    static void Wait(float seconds)
    {
        // Converts seconds to whole 60 fps frames: Wait(1.5f) runs 90 frames, Wait(0.5f) runs 30
        // and Wait(4) runs 240, each advancing time by 1/60 s.
        for (int i = 0; i < seconds * 60; i++)
        {
            EngineLoop.RunFrame(1f / 60f);
        }
    }

    static List<AudioSource> Playing(string clip)
    {
        List<AudioSource> playing = new List<AudioSource>();
        // The first child of the sound system's object holds the pooled sound instances; each
        // child carries one AudioSource.
        Transform instances = SoundSystem.Instance.transform.GetChild(0);
        for (int i = 0; i < instances.childCount; i++)
        {
            AudioSource source = instances.GetChild(i).GetComponent<AudioSource>();
            // Counts only sources that are active, currently playing and whose clip name matches
            // exactly, so free pool entries and other clips are ignored.
            if (source.gameObject.activeSelf && source.isPlaying && source.clip.name == clip)
            {
                playing.Add(source);
            }
        }
        return playing;
    }

    [Fact]
    public void SoundPlaysPooledEffectsThrottlesAndKeepsTheMusicMute()
    {
        Start();
        GameplaySoundEffect effects = GameplayManager.Instance.SoundEffect;

        effects.PlayEffect_Laser();
        effects.PlayEffect_Laser();
        effects.PlayEffect_BrickBounce();
        effects.PlayEffect_BrickBounce();
        // Two lasers in a row both play, while the second brick bounce is dropped, so only one
        // "brick_bounce" source is found.
        Assert.Equal(2, Playing("laser").Count);
        Assert.Single(Playing("brick_bounce"));
        Wait(0.5f);
        // After 0.5 s (30 frames) no laser source is playing any more.
        Assert.Empty(Playing("laser"));

        // Effects are muted around the call and unmuted before the check, so an empty result shows
        // that a sound started while muted is not left playing after unmuting.
        SoundSystem.soundEffects.Toggle();
        effects.PlayEffect_Laser();
        SoundSystem.soundEffects.Toggle();
        Assert.Empty(Playing("laser"));

        UISystem.OpenPanel<PanelMain>();
        // An unknown clip name leaves the menu's "title" music as the only playing copy, not a
        // second source.
        SoundSystem.soundBGs.PlayBackgroundSound("no such clip");
        Assert.Single(Playing("title"));
        SoundSystem.soundBGs.Toggle();
        Assert.True(SoundSystem.soundBGs.isMute);
        // Muting the music is stored in PlayerPrefs as 1 and unmuting as 0.
        Assert.Equal(1, PlayerPrefs.GetInt("__SOUNDBG__"));
        SoundSystem.soundBGs.Toggle();
        Assert.Equal(0, PlayerPrefs.GetInt("__SOUNDBG__"));
    }

    #region Board rules

    /// <summary>
    /// Nine identical cells separated by ';' make one saved row; Points shows each of these cells
    /// as a 5.
    /// </summary>
    const string Full = "2,0,5,5,0;2,0,5,5,0;2,0,5,5,0;2,0,5,5,0;2,0,5,5,0;2,0,5,5,0;2,0,5,5,0;2,0,5,5,0;2,0,5,5,0";

    /// <summary>
    /// Plays a saved game whose slots 4 and 6 are full rows of 5-point bricks and whose slot 5
    /// holds them too, with the given object in the middle.
    /// </summary>
    static void PlaySavedBoard(string middle)
    {
        Start();
        // Index 4 is the centre of the nine columns, so the given middle object sits in the middle
        // of the board.
        string[] cells = Full.Split(';');
        cells[4] = middle;
        // Rows are separated by '#': the four leading marks leave slots 0 to 3 empty, then come
        // slots 4, 5 and 6, and the trailing "##" leaves slots 7 and 8 empty.
        PlayerPrefs.SetString(PrefKey.SAVED_ROW, "####" + Full + "#" + string.Join(";", cells) + "#" + Full + "##");
        PlayerPrefs.SetInt(PrefKey.SAVED_MAP_LEVEL, 1);
        GameplayManager.Instance.StartSavedGame();
    }

    static Gameplay_Row[] Rows()
    {
        // Orders rows from top to bottom by world y; the board tests take index 1 as the saved
        // middle row.
        return EngineLoop.Roots.Where(go => go.activeSelf && go.GetComponent<Gameplay_Row>() != null)
            .Select(go => go.GetComponent<Gameplay_Row>()).OrderByDescending(r => r.transform.position.y).ToArray();
    }

    static string Points()
    {
        // Rows with no object at all are dropped. Each remaining row lists a brick's current
        // point, "-" for an empty cell and "i" for any other object, e.g. "5,5,5,5,i,5,5,5,5".
        return string.Join(" | ", Rows().Where(r => r.Objects.Any(o => o != null)).Select(r =>
            string.Join(",", r.Objects.Select(o => o is Gameplay_Brick b ? b.CurrentPoint.ToString() : o == null ? "-" : "i"))));
    }

    [Fact]
    public void RowsSurviveASaveAndALoad()
    {
        // The middle cell "3,2,7,9,4" comes back as a 7-point brick.
        PlaySavedBoard("3,2,7,9,4");
        string saved = PlayerPrefs.GetString(PrefKey.SAVED_ROW);

        // Saving straight after loading must write back exactly the string that was loaded.
        GameplayManager.Instance.SaveState();

        Assert.Equal(saved, PlayerPrefs.GetString(PrefKey.SAVED_ROW));
        Assert.Equal("5,5,5,5,5,5,5,5,5 | 5,5,5,5,7,5,5,5,5 | 5,5,5,5,5,5,5,5,5", Points());
    }

    /// <summary>
    /// Expected pictures: HORIZONTAL removes the whole middle row, so only two rows are listed;
    /// VERTICAL empties column 4 in all three rows; CROSS does both; AREA empties columns 3 to 5 in
    /// every row.
    /// </summary>
    [Theory]
    [InlineData(SquareBrickBombType.HORIZONTAL, "5,5,5,5,5,5,5,5,5 | 5,5,5,5,5,5,5,5,5")]
    [InlineData(SquareBrickBombType.VERTICAL, "5,5,5,5,-,5,5,5,5 | 5,5,5,5,-,5,5,5,5 | 5,5,5,5,-,5,5,5,5")]
    [InlineData(SquareBrickBombType.CROSS, "5,5,5,5,-,5,5,5,5 | 5,5,5,5,-,5,5,5,5")]
    [InlineData(SquareBrickBombType.AREA, "5,5,5,-,-,-,5,5,5 | 5,5,5,-,-,-,5,5,5 | 5,5,5,-,-,-,5,5,5")]
    public void ABombBrickBlastsItsReach(SquareBrickBombType bomb, string left)
    {
        PlaySavedBoard("3,0,5,5," + (int)bomb);
        Gameplay_Brick brick = (Gameplay_Brick)Rows()[1].Objects[4];

        // Taking 5 points sets off the bomb; none of the surrounding bricks lose points outside
        // the cleared cells.
        brick.ReducePoint(5);

        Assert.Equal(left, Points());
    }

    /// <summary>
    /// Expected pictures with a ball point of 2: beam 1 drops the middle row's bricks from 5 to 3,
    /// beam 2 hits column 4, and beam 3 hits both. The item itself stays in place as "i".
    /// </summary>
    [Theory]
    [InlineData(PoolObject.Item_Beam_1, "5,5,5,5,5,5,5,5,5 | 3,3,3,3,i,3,3,3,3 | 5,5,5,5,5,5,5,5,5")]
    [InlineData(PoolObject.Item_Beam_2, "5,5,5,5,3,5,5,5,5 | 5,5,5,5,i,5,5,5,5 | 5,5,5,5,3,5,5,5,5")]
    [InlineData(PoolObject.Item_Beam_3, "5,5,5,5,3,5,5,5,5 | 3,3,3,3,i,3,3,3,3 | 5,5,5,5,3,5,5,5,5")]
    public void ALaserItemHitsItsRowOrColumnWithTheBallsPoint(PoolObject laser, string left)
    {
        PlaySavedBoard(((int)laser).ToString());
        Gameplay_Ball ball = GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Ball>(PoolObject.Ball);
        // The laser takes its damage from the ball's point, so 5-point bricks end at 3.
        ball.point = 2;

        ((Gameplay_Item)Rows()[1].Objects[4]).DoInteract(ball);

        Assert.Equal(left, Points());
    }

    [Fact]
    public void ThePlusItemAddsABallAndThePushItemSendsTheBallUp()
    {
        PlaySavedBoard(((int)PoolObject.Item_Ball_Plus).ToString());
        int balls = GameplayManager.Instance.ballSpawnCount;
        Gameplay_Ball ball = GameplayManager.Instance.Pool.GetPoolObject<Gameplay_Ball>(PoolObject.Ball);
        ((Gameplay_Item)Rows()[1].Objects[4]).DoInteract(ball);
        Assert.Equal(balls + 1, GameplayManager.Instance.ballSpawnCount);
        // The plus item is used up and removed from its cell.
        Assert.Null(Rows()[1].Objects[4]);

        // The ball from the first part is reused on the newly loaded board.
        PlaySavedBoard(((int)PoolObject.Item_Ball_Jump).ToString());
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(0, -5);
        ((Gameplay_Item)Rows()[1].Objects[4]).DoInteract(ball);
        // A ball moving straight down at speed 5 leaves moving mostly upward, with at least 70% of
        // its speed on y, keeps its speed of 5, and the push item stays in its cell.
        Assert.True(body.velocity.y >= body.velocity.magnitude * 0.7f);
        Assert.Equal(5f, body.velocity.magnitude, 3);
        Assert.NotNull(Rows()[1].Objects[4]);
    }

    [Fact]
    public void ABallCountedAfterTheRoundEndedStartsNoSecondRound()
    {
        PlaySavedBoard("2,0,5,5,0");
        GameplayManager.Instance.Shoot(new Vector3(1, 1, 0));
        // Eight seconds lets the shot finish and the round end, so the bottom row's position is
        // the settled one.
        Wait(8);
        float bottom = Rows().Last().transform.position.y;

        // One extra ball report after the round has ended must not move the rows down again.
        GameplayManager.Instance.ObjectSpawner.ReduceWaitBall();
        Wait(1);

        Assert.Equal(bottom, Rows().Last().transform.position.y);
    }

    [Fact]
    public void StarsComeFromTheScoreAgainstTheMapTarget()
    {
        Start();
        GameplayManager game = GameplayManager.Instance;
        game.Map.mapScore = 100;
        // With a map target of 100 the results show the thresholds: any score from 1 gives one
        // star, 70 gives two and 100 gives three, while 0 gives none.
        int[] stars = new[] { 0, 1, 69, 70, 99, 100 }.Select(score =>
        {
            game.gameScore = score;
            return game.GetStar();
        }).ToArray();

        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, stars);
    }

    #endregion

    #region UI system

    class RecordingPanel : Panel
    {
        public int backs;

        public override void OnPhysicBackButtonDown()
        {
            backs++;
        }
    }

    class RecordingPopup : Popup
    {
    }

    class Helper : UIHelper
    {
    }

    class OtherHelper : Helper
    {
    }

    static T Make<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void DefaultPanelIndexFollowsRegistrationAndRemoval()
    {
        Start();
        RecordingPanel before = Make<RecordingPanel>("Before");
        RecordingPanel main = Make<RecordingPanel>("Main");
        // isDefault is a private instance field on Panel, so it is set through reflection.
        typeof(Panel).GetField("isDefault", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, true);
        before.Init();
        main.Init();

        UISystem.OpenPanel<PanelGameplay>();
        // With "Before" removed, the default panel comes from the panels that are still
        // registered, which leaves "Main".
        UISystem.UnregisterPanel(before);
        UISystem.OpenDefaultPanel();
        Assert.True(main.gameObject.activeSelf);

        UISystem.UnregisterPanel(main);
        // With no added default panel left, the scene's PanelSelectLevel is opened as the default.
        UISystem.OpenDefaultPanel();
        Assert.True(UISystem.GetPanel<PanelSelectLevel>().gameObject.activeSelf);
        UISystem.OpenPanel<PanelGameplay>();
    }

    [Fact]
    public void BackKeyGoesToThePopupFirstThenThePanelAndNotWhileInputIsOff()
    {
        Start();
        RecordingPanel panel = Make<RecordingPanel>("Panel");
        RecordingPopup popup = Make<RecordingPopup>("Popup");
        panel.Init();
        popup.Init();
        UISystem.OpenPanel<RecordingPanel>();
        UISystem.ShowPopup<RecordingPopup>();

        // While UI input is off, the back key is ignored and the popup stays open.
        UISystem.EnableUIInteractive(false);
        UISystem.OnUserPressPhysicBackButton();
        Assert.True(popup.isOpened);
        UISystem.EnableUIInteractive(true);
        // With a popup open, the back key closes the popup and does not reach the panel; only the
        // next press calls the panel's handler.
        UISystem.OnUserPressPhysicBackButton();
        Assert.False(popup.isOpened);
        Assert.Equal(0, panel.backs);
        UISystem.OnUserPressPhysicBackButton();
        Assert.Equal(1, panel.backs);

        UISystem.OpenPanel<PanelGameplay>();
        // Unregistering the added panel and popup keeps them out of the shared scene for later
        // tests.
        UISystem.UnregisterPanel(panel);
        UISystem.UnregisterPopup(popup);
    }

    [Fact]
    public void HelpersSharedUIAndTemporaryHide()
    {
        Start();
        Helper first = Make<OtherHelper>("First");
        UISystem.RegisterHelper(first);
        UISystem.RegisterHelper(Make<Helper>("Second"));
        // GetHelper returns the first registered helper that matches the type, here the subclass
        // instance, not the later exact Helper.
        Assert.Same(first, UISystem.GetHelper<Helper>());

        GameObject panel = UISystem.GetPanel<PanelGameplay>().gameObject;
        // Temporary hiding turns off both the current panel and the shared UI; unhiding brings the
        // panel back.
        UISystem.TemporaryHidePanel(true);
        Assert.False(panel.activeSelf);
        Assert.False(UISystem.SharedUI.gameObject.activeSelf);
        UISystem.TemporaryHidePanel(false);
        Assert.True(panel.activeSelf);
        UISystem.SetSharedUIActive(false);
        Assert.False(UISystem.SharedUI.gameObject.activeSelf);
        UISystem.SetSharedUIActive(true);
    }

    #endregion

    [Fact]
    public void ATopBannerMovesTheViewDownAndTheHudWithIt()
    {
        Start();
        PanelGameplay panel = UISystem.GetPanel<PanelGameplay>();

        // A top banner lowers the camera to y 0.8 and puts the HUD's top and bottom groups at 6.85
        // and -8.3.
        GameplayManager.Instance.RefreshBannerMode(BannerMode.TOP);
        Vector3 camera = Scenes.GameplayCamera.transform.position;
        Vector3 top = panel.transform.GetChild(0).GetChild(0).localPosition;
        Vector3 bottom = panel.transform.GetChild(0).GetChild(1).localPosition;
        // With the panel's offset set to x 1, bottom banner mode moves the bottom group to x 1;
        // the offset is set back to zero and bottom mode applied again so later tests start from
        // the default layout.
        Scenes.Set(panel, "offset", new Vector3(1, 0, 0));
        GameplayManager.Instance.RefreshBannerMode(BannerMode.BOTTOM);
        Vector3 offsetBottom = panel.transform.GetChild(0).GetChild(1).localPosition;
        Scenes.Set(panel, "offset", Vector3.zero);
        GameplayManager.Instance.RefreshBannerMode(BannerMode.BOTTOM);

        Assert.Equal(0.8f, camera.y, 3);
        Assert.Equal(6.85f, top.y, 3);
        Assert.Equal(-8.3f, bottom.y, 3);
        Assert.Equal(1f, offsetBottom.x, 3);
    }

    [Fact]
    public void DynamicResourcesFindASpriteById()
    {
        Start();

        Assert.Equal("star", DynamicResourceSystem.GetSprite("star").name);
        // Sprite ids are matched case by case: "Star" finds nothing.
        Assert.Null(DynamicResourceSystem.GetSprite("Star"));
    }
}
