/*
 * Coordinates one game session in a ball-and-brick game by passing each lifecycle step (Init,
 * StartGame, SaveState, LoadState, ClearGame) to the nine sub-components in the same fixed order,
 * and exposes those components as properties. A level is either started fresh or restored from
 * PlayerPrefs, and a level-start popup plays before play begins. Each shot starts a coroutine that
 * raises Time.timeScale in steps. Each round ends by moving the rows, and that move's completion
 * callback either spawns a row, declares the level won, or ends the game with an optional
 * continue. Scoring, star ratings, pausing, banner-based camera placement and ads on app resume
 * are also handled here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityStandardAssets.ImageEffects;

public class GameplayManager : SingletonMono<GameplayManager>
{
    [SerializeField]
    private GameplayPool        pool;
    [SerializeField]
    private GameplayConfig      config;
    [SerializeField]
    private GameplayObjectSpawner objectSpawner;
    [SerializeField]
    private GameplayLine        line;
    [SerializeField]
    private GameplayStatus      status;
    [SerializeField]
    private GameplayRowManage rowManage;
    [SerializeField]
    private GameplaySoundEffect soundEffect;
    [SerializeField]
    private GameplayMap map;
    [SerializeField]
    private GameplaySave save;

    /// <summary>
    /// Half of the visible field width in world units, which ResizeScreen preserves on screens
    /// narrower than 9:16.
    /// </summary>
    [SerializeField]
    private float expectedFieldWidth;
    [SerializeField]
    private float normalSpeed;
    /// <summary>
    /// Time scale that ModifySpeed uses when fast-forward is on; normalSpeed is used when it is
    /// off.
    /// </summary>
    [SerializeField]
    private float forwardSpeed;
    /// <summary>
    /// Time scale at the start of each shot and each round; SpeedLoop adds speedPerTick every
    /// tickTime real seconds, up to maxSpeedStack increments.
    /// </summary>
    [SerializeField]
    private float baseSpeed;
    [SerializeField]
    private float speedPerTick;
    [SerializeField]
    private float tickTime;
    [SerializeField]
    private int maxSpeedStack;
    [SerializeField]
    private Camera gameplayCamera;
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Transform cam_botBanner;
    [SerializeField]
    private Transform cam_topBanner;
    [SerializeField]
    private GameObject tutorial;

    [SerializeField]
    private GameObject obj_boundary;
    [SerializeField]
    private GameObject obj_speedUp;

    [SerializeField]
    private int level;

    /// <summary>
    /// ballSpawnCount and gameScore are written to PlayerPrefs by SaveState and read back by
    /// LoadState.
    /// </summary>
    [Header("Ingame numbers")]
    public int ballSpawnCount;
    public int gameScore;
    public int match_play;
    /// <summary>
    /// Continues still allowed. A fresh game sets it from config.max_continue_time, SaveState
    /// stores it, and EndGame decrements it only when a video ad is available.
    /// </summary>
    private int continueNumb;

    private float   currentSpeed;
    /// <summary>
    /// Bricks scored since the last row move; each further brick is worth one more multiple of
    /// score_base.
    /// </summary>
    private int     currentBrickStack;
    private int     currentSpeedStack;
    /// <summary>
    /// Set by ContinuePlay so the next row-move completion skips creating a new row; StartNewRound
    /// clears it.
    /// </summary>
    bool ignoreSpawnRow;
    int currentHighestScore;
    /// <summary>
    /// Handle of the running SpeedLoop, kept so Shoot and StartNewRound can stop it.
    /// </summary>
    Coroutine cour_speedLoop;

    #region Properties

    public GameplayPool         Pool
    {
        get { return pool; }
    }
    public GameplayConfig       Config
    {
        get { return config; }
    }
    public GameplayObjectSpawner   ObjectSpawner
    {
        get { return objectSpawner; }
    }
    public GameplayLine         Line
    {
        get { return line; }
    }
    public GameplayStatus       Status
    {
        get { return status; }
    }
	public GameplayRowManage RowManage
    {
        get { return rowManage; }
    }
    public GameplaySoundEffect  SoundEffect
    {
        get { return soundEffect; }
    }
    public GameplayMap          Map
    {
        get { return map; }
    }
    public GameplaySave         Save
    {
        get { return save; }
    }
    public float                CurrentGameSpeed
    {
        get { return currentSpeed; }
    }
    public int                  CurrentHighestScore
    {
        get { return currentHighestScore; }
    }

    #endregion

    /// <summary>
    /// Sets currentSpeed as well as Time.timeScale, so Pause can restore the chosen speed on
    /// resume.
    /// </summary>
    public void ModifySpeed(bool fastforward)
    {
        currentSpeed = fastforward ? forwardSpeed : normalSpeed;
        Time.timeScale = currentSpeed;
    }

    /// <summary>
    /// ResizeScreen runs before the components initialize, and ClearGame runs last so every
    /// component starts from a cleared game.
    /// </summary>
    protected override void OnInit()
    {
        ResizeScreen();

        pool.Init(this);
        config.Init(this);
        objectSpawner.Init(this);
        line.Init(this);
        status.Init(this);
        rowManage.Init(this);
        soundEffect.Init(this);
        map.Init(this);
        save.Init(this);

        ClearGame();
    }

    /// <summary>
    /// Only screens narrower than 18:32 change. The orthographic size becomes expectedFieldWidth ×
    /// height / width, which keeps the half-width at expectedFieldWidth. With width 1080, height
    /// 2340 and expectedFieldWidth 5, the size is about 10.83.
    /// </summary>
    private void ResizeScreen()
    {
        if (gameplayCamera.aspect < 18f / 32f)
        {
            float proportion = (expectedFieldWidth * Screen.height) / Screen.width;
            gameplayCamera.orthographicSize = proportion;
            uiCamera.orthographicSize = proportion;
        }
    }

    /// <summary>
    /// Editor menu action that applies the same formula for a fixed 1080×1920 portrait screen,
    /// whatever the current aspect.
    /// </summary>
    [ContextMenu("Resize Force")]
    private void ResizeScreenForce()
    {
        float proportion = (expectedFieldWidth * 1920f) / 1080f;
        gameplayCamera.orthographicSize = proportion;
        uiCamera.orthographicSize = proportion;
    }

    /// <summary>
    /// Starts at time scale 1 with gameplay blurred. On the first launch only the PlayerPrefs flag
    /// is set; on later launches the more-apps prompt is shown if it has loaded.
    /// </summary>
    private void Start()
    {
        currentSpeed = 1;
        Time.timeScale = currentSpeed;

        EnableBlurGameplay(true);

        if (PlayerPrefs.GetInt("is_first_star_tup", 0) != 0 && MoreAppController.instance.isLoaded)
        {
            MoreAppController.instance.ShowSmartMoreApp();
        }
        else
        {
            PlayerPrefs.SetInt("is_first_star_tup", 1);
        }
    }

    /// <summary>
    /// Moves the gameplay camera to the marker for the banner's position, then has the gameplay
    /// panel reposition its UI from the new camera position and the UI camera size. Any other mode
    /// leaves the camera in place.
    /// </summary>
    public void RefreshBannerMode(BannerMode mode)
    {
        switch (mode)
        {
            case BannerMode.BOTTOM:
                gameplayCamera.transform.position = cam_botBanner.position;
                break;
            case BannerMode.TOP:
                gameplayCamera.transform.position = cam_topBanner.position;
                break;
            default:
                break;
        }

        Debug.Log(UISystem.GetPanel<PanelGameplay>() == null);
        UISystem.GetPanel<PanelGameplay>().RepositionUI(gameplayCamera.transform.position, uiCamera.orthographicSize, mode);
    }
    /// <summary>
    /// Restores a saved level. Each component's StartGame runs before LoadState, so the loaded
    /// values overwrite the reset ones. LoadMap then rereads the level file, which keeps the
    /// restored map pointer but recomputes mapScore.
    /// </summary>
    [ContextMenu("Start Game")]
    public void StartSavedGame()
    {
        ClearGame();

        obj_boundary.SetActiveSelf(true);

        EnableBlurGameplay(false);

        pool        .StartGame();
        config      .StartGame();
        objectSpawner.StartGame();
        line        .StartGame();
        status      .StartGame();
        rowManage     .StartGame();
        soundEffect .StartGame();
        map         .StartGame();
        save        .StartGame();

        currentBrickStack = 0;
        LoadState();
        map.LoadMap();
        CorrectColor();

        SoundEffect.PlayEffect_StartGame();
        UISystem.GetPanel<PanelGameplay>().ClearScore();
        UISystem.GetPanel<PanelGameplay>().SetStage(save.level);
        UISystem.GetPanel<PanelGameplay>().SetScoreSpawn(ballSpawnCount);
        UISystem.GetPanel<PanelGameplay>().SetButtonSkip(false);
        UISystem.GetPanel<PanelGameplay>().SetMapTargetScore(map.mapScore);
        UISystem.GetPanel<PanelGameplay>().SetScore(gameScore);
        UISystem.ShowPopup<PopupLevelStart>().ShowLevel(save.level, OnAfterShowLevelStart);
        Analytics.CustomEvent("game_play");
        Analytics.CustomEvent("game_play_level", new System.Collections.Generic.Dictionary<string, object>
        {
            { "level_number", SingletonMono<GameplayManager>.Instance.Save.level }
        });


        // firstLoaded is static, so the delayed ad request is only made for games started after
        // the first one in this process.
        if (firstLoaded == true)
            LeanTween.delayedCall(3, () =>
            {
                SG_AdManager.ads.RequestAds();
            });

        firstLoaded = true;
    }

    /// <summary>
    /// Components save first, then the session numbers, and PlayerPrefs.Save writes everything out.
    /// OnMoveRowCompleted calls this after every row move that leaves the game playable.
    /// </summary>
    public void SaveState()
    {
        pool        .SaveState();
        config      .SaveState();
        objectSpawner.SaveState();
        line        .SaveState();
        status      .SaveState();
        rowManage     .SaveState();
        soundEffect .SaveState();
        map         .SaveState();
        save        .SaveState();

        PlayerPrefs.SetInt(PrefKey.SAVED_GAME_SCORE, gameScore);
        PlayerPrefs.SetInt(PrefKey.SAVED_BALL, ballSpawnCount);
        PlayerPrefs.SetInt(PrefKey.CONTINUE_TIME, continueNumb);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads back what SaveState wrote, in the same component order; missing keys read as 0.
    /// </summary>
    public void LoadState()
    {
        pool        .LoadState();
        config      .LoadState();
        objectSpawner.LoadState();
        line        .LoadState();
        status      .LoadState();
        rowManage     .LoadState();
        soundEffect .LoadState();
        map         .LoadState();
        save        .LoadState();

        gameScore = PlayerPrefs.GetInt(PrefKey.SAVED_GAME_SCORE, 0);
        ballSpawnCount = PlayerPrefs.GetInt(PrefKey.SAVED_BALL);
        continueNumb = PlayerPrefs.GetInt(PrefKey.CONTINUE_TIME, 0);
    }

    /// <summary>
    /// Starts save.level from its map file. The starting ball count (the per-level value plus the
    /// remote bonus) is set before the components start, and the map pointer is reset before
    /// LoadMap so spawning begins at pointer 0.
    /// </summary>
    [ContextMenu("Start Fresh Game")]
    public void StartFreshGame()
    {
        ClearGame();

        obj_boundary.SetActiveSelf(true);

        EnableBlurGameplay(false);

        ballSpawnCount = (Map.GetStartingBallCount() + RemoteSettingsHandler.remoteSettingsHandler.ball_bonus);

        pool        .StartGame();
        config      .StartGame();
        objectSpawner.StartGame();
        line        .StartGame();
        status      .StartGame();
        rowManage     .StartGame();
        soundEffect .StartGame();
        map         .StartGame();
        save        .StartGame();

        currentBrickStack = 0;
        map.ResetPointer();
        map.LoadMap();
        objectSpawner.LoadObjectFromMap();
        CorrectColor();

        // Continues and score are assigned after the components start, so a fresh game does not
        // keep values from a saved one.
        continueNumb = config.max_continue_time;
        gameScore = 0;

        SoundEffect.PlayEffect_StartGame();
        UISystem.GetPanel<PanelGameplay>().ClearScore();
        UISystem.GetPanel<PanelGameplay>().SetStage(save.level);
        UISystem.GetPanel<PanelGameplay>().SetScoreSpawn(ballSpawnCount);
        UISystem.GetPanel<PanelGameplay>().SetScore(gameScore);
        UISystem.GetPanel<PanelGameplay>().SetButtonSkip(false);
        UISystem.GetPanel<PanelGameplay>().SetMapTargetScore(map.mapScore);
        UISystem.ShowPopup<PopupLevelStart>().ShowLevel(save.level, OnAfterShowLevelStart);
        Analytics.CustomEvent("game_play");
        Analytics.CustomEvent("game_play_level", new System.Collections.Generic.Dictionary<string, object>
        {
            { "level_number", SingletonMono<GameplayManager>.Instance.Save.level }
        });

        if (firstLoaded == true) 
        LeanTween.delayedCall(3, () =>
        {
            SG_AdManager.ads.RequestAds();
        });

        firstLoaded = true;
    }

    static bool firstLoaded = false;
    /// <summary>
    /// Stores the row manager's current highest score in currentHighestScore, then recolors all
    /// bricks.
    /// </summary>
    private void CorrectColor()
    {
        currentHighestScore = rowManage.GetCurrentHighestScore();
        rowManage.UpdateBrickColorAll();
	}
    /// <summary>
    /// Callback from the level-start popup. Level 1 also shows the tutorial overlay, which
    /// ClearTutorial hides.
    /// </summary>
    void OnAfterShowLevelStart()
    {
        if (save.level == 1)
            tutorial.SetActiveSelf(true);

        OnStartPlayingGame();
    }

    /// <summary>
    /// Editor action that plays the level set in the inspector field level.
    /// </summary>
    [ContextMenu("Start Custom Game")]
    public void StartCustomGame()
    {
        Save.level = level;
        StartFreshGame();
    }

    /// <summary>
    /// Lets the save component pick the highest level, then starts that level fresh.
    /// </summary>
    public void StartHighestLevel()
    {
        Save.FindHighestLevel();
        StartFreshGame();
	}

	void OnStartPlayingGame() { }

    public void ClearTutorial()
    {
        tutorial.SetActiveSelf(false);
    }

    /// <summary>
    /// Stops every coroutine on this object, including SpeedLoop and any pending speed-up
    /// indicator. The handle is dropped so a later Shoot does not stop a coroutine that has already
    /// ended.
    /// </summary>
    public void ClearGame()
    {
        StopAllCoroutines();
        cour_speedLoop = null;

        pool        .ClearGame();
        config      .ClearGame();
        objectSpawner.ClearGame();
        line        .ClearGame();
        status      .ClearGame();
        rowManage     .ClearGame();
        soundEffect .ClearGame();
        map         .ClearGame();
        save        .ClearGame();
    }

    /// <summary>
    /// Puts the status into its animating state and clears the aiming line before launching balls
    /// toward the target. Any earlier SpeedLoop is stopped first, so only one loop drives
    /// timeScale.
    /// </summary>
    public void Shoot(Vector3 toPosition)
    {
        status.SetAnimatingState();
        line.ClearLine();

        objectSpawner.SpawnBallToward(toPosition);

        if (cour_speedLoop != null) StopCoroutine(cour_speedLoop);
        cour_speedLoop = StartCoroutine(SpeedLoop());
    }

    /// <summary>
    /// Ends a round. Speed returns to baseSpeed, the skip button and speed-up marker are hidden,
    /// and rows move forward with OnMoveRowCompleted as the callback. Clearing ignoreSpawnRow lets
    /// that callback spawn a new row.
    /// </summary>
    public void StartNewRound()
    {
        currentHighestScore = rowManage.GetCurrentHighestScore();
        currentSpeed = baseSpeed;
        Time.timeScale = baseSpeed;
 
        UISystem.GetPanel<PanelGameplay>().SetButtonSkip(false);
        rowManage.MoveRowForward(OnMoveRowCompleted);
        ignoreSpawnRow = false;
        obj_speedUp.SetActiveSelf(false);

        // The coroutine is stopped but the handle is kept; Shoot stops it again before replacing
        // it.
        if (cour_speedLoop != null) StopCoroutine(cour_speedLoop);
    }

    /// <summary>
    /// Raises timeScale by speedPerTick every tickTime real seconds, capped at maxSpeedStack steps.
    /// With baseSpeed 1, speedPerTick 0.5, tickTime 2 and maxSpeedStack 4, speed goes 1, 1.5, 2,
    /// 2.5, 3 and stays at 3 from the eighth second. The loop ends only when the coroutine is
    /// stopped.
    /// </summary>
    IEnumerator SpeedLoop()
    {
        currentSpeed = baseSpeed;
        currentSpeedStack = 0;
        Time.timeScale = currentSpeed;

        float timer = tickTime;

        while (true)
        {
            if (Time.timeScale > 0)
            {
                // Unscaled time keeps ticks in real seconds even as timeScale rises. Pausing
                // (timeScale 0) stops the timer, so no tick resumes the game behind the pause.
                timer -= Time.unscaledDeltaTime;

                if (timer < 0)
                {
                    currentSpeedStack++;
                    timer = tickTime;

                    currentSpeedStack = currentSpeedStack > maxSpeedStack ? maxSpeedStack : currentSpeedStack;

                    currentSpeed = baseSpeed + (currentSpeedStack * speedPerTick);
                    Time.timeScale = currentSpeed;

                    // Every tick flashes the speed-up marker for one real second, including ticks
                    // at the cap.
                    StartCoroutine(ShowAndHideSpeedUpObj());
                }
            }

            yield return EUtils.Yielder.waitForEndOfFrame;
        }
    }

    IEnumerator ShowAndHideSpeedUpObj()
    {
        obj_speedUp.SetActiveSelf(true);
        yield return EUtils.Yielder.GetRealTimeYielder(1f);
        obj_speedUp.SetActiveSelf(false);
    }

    public void IncreaseABall()
    {
        ballSpawnCount++;
    }

    /// <summary>
    /// The nth brick scored since the last row move adds n × score_base. With score_base 10, three
    /// bricks add 10 + 20 + 30 = 60.
    /// </summary>
    public void AddScoreStack()
    {
        currentBrickStack++;
        gameScore += (currentBrickStack * Config.score_base);

        UISystem.GetPanel<PanelGameplay>().SetScore(gameScore);
    }

    /// <summary>
    /// Used after a continue: it removes the blur and moves the rows backward, and ignoreSpawnRow
    /// makes the completion skip creating a row.
    /// </summary>
    public void ContinuePlay()
    {
        EnableBlurGameplay(false);
        UISystem.GetPanel<PanelGameplay>().SetButtonSkip(false);
        rowManage.MoveRowBackward(OnMoveRowCompleted);
        ignoreSpawnRow = true;
    }

    /// <summary>
    /// Runs after rows move. If canPlay is false, the game ends and the HAS_SAVE flag is cleared.
    /// Otherwise, unless spawning is skipped, the level is won when CreateNewRow returns false and
    /// no brick is left. The state is saved in either case, and play then either waits for the next
    /// shot or shows the win popup.
    /// </summary>
    void OnMoveRowCompleted(bool canPlay)
    {
        currentBrickStack = 0;
        rowManage.UpdateBrickColorAll();

		if (canPlay)
		{
            bool hasEnded = false;

			if (!ignoreSpawnRow)
            {
                if (!objectSpawner.CreateNewRow())
                {
                    if (!rowManage.HasAnyBrickLeft())
                    {
						hasEnded = true;
					}
				}
			}

            SaveState();

            if (!hasEnded)
            {
                UISystem.GetPanel<PanelGameplay>().SetScoreSpawn(ballSpawnCount);
                objectSpawner.CheckCreateHeadBall();
                status.SetWaitForActionState();
                PlayerPrefs.SetInt(PrefKey.HAS_SAVE, 1);
            }
            else
            {
                // A win stores the star count for this level and unlocks the next level before the
                // result popup opens.
                save.SetLevelStar(save.level, GetStar());
				save.UnlockLevel(save.level + 1);
                UISystem.ShowPopup<PopupEnd>().ShowResult(true, GetStar());
            }
        }
		else
		{
            EndGame();

			PlayerPrefs.SetInt(PrefKey.HAS_SAVE, 0);
        }
    }

    /// <summary>
    /// Continues are spent only when a video ad is available. With max_continue_time 1, the first
    /// loss drops continueNumb to 0 and shows the 10-second continue popup; the next loss drops it
    /// to -1 and shows the loss result.
    /// </summary>
    private void EndGame()
    {
        EnableBlurGameplay(true);

        if (ThirdPartySystem.Get<VideoAds>().IsAvailable() == true)
        {
            continueNumb--;

            if (continueNumb >= 0)
            {
                UISystem.ShowPopup<PopupContinue>().ShowCooldown(10);
                SoundEffect.PlayEffect_EndGameShowAds();
            } else
                UISystem.ShowPopup<PopupEnd>().ShowResult(false, GetStar());
        }
        else
                UISystem.ShowPopup<PopupEnd>().ShowResult(false, GetStar());
    }

    /// <summary>
    /// One star for any score above 0, two from 70% of mapScore (truncated), three from mapScore.
    /// With mapScore 550 the middle threshold is 385, so 400 points earn two stars.
    /// </summary>
    public int GetStar()
    {
        int maxScore = map.mapScore;
        int midScore = (int) (maxScore * 0.7f);
        int star = 0;

        if (gameScore > 0) star++;
        if (gameScore >= midScore) star++;
        if (gameScore >= maxScore) star++;

        return star;
    }

    /// <summary>
    /// Pausing sets timeScale to 0, which also freezes SpeedLoop's timer, and disables the line
    /// component.
    /// </summary>
    public void Pause(bool isPause)
    {
        if (isPause)
        {
            Time.timeScale = 0f;
            line.enabled = false;
        }
        else
        {
            line.enabled = true;
            // Resumes at the last speed set through ModifySpeed, SpeedLoop or StartNewRound.
            Time.timeScale = currentSpeed;
        }
    }

    /// <summary>
    /// Calls the spawner's Skip, then starts the next round straight away.
    /// </summary>
    public void Skip()
    {
        objectSpawner.Skip();
        StartNewRound();
    }


    /// <summary>
    /// Toggles the BlurOptimized effect on the gameplay camera; it is on at startup and after a
    /// loss, and off while playing.
    /// </summary>
    public void EnableBlurGameplay(bool blur)
    {
        gameplayCamera.GetComponent<BlurOptimized>().enabled = blur;
    }

	/// <summary>
	/// Static and set only after the check, so the first OnApplicationPause call in the process
	/// never shows an ad.
	/// </summary>
	static bool isStarted;
    /// <summary>
    /// On resume, unless the continue popup is open, shows the more-apps prompt with probability
    /// home_ads_ratio / (home_ads_ratio + inters_ads_ratio) when home ads are enabled, and an
    /// interstitial otherwise. With ratios 1 and 3, one resume in four shows the prompt.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && isStarted && PopupContinue.isShowing == false)
        {
            if (UnityEngine.Random.Range(0, RemoteSettingsHandler.remoteSettingsHandler.home_ads_ratio + RemoteSettingsHandler.remoteSettingsHandler.inters_ads_ratio) < RemoteSettingsHandler.remoteSettingsHandler.home_ads_ratio && RemoteSettingsHandler.remoteSettingsHandler.display_home_ads)
            {
                MoreAppController.instance.ShowSmartMoreApp();
            } else SG_AdManager.ads.ShowIntertitial();
        }
        isStarted = true;
    }
}
