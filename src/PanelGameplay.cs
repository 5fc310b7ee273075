/*
 * Drives the in-game HUD: starting levels through GameplayManager, placing the top and bottom UI
 * around the banner, and showing score, progress and three stars. Call SetMapTargetScore before
 * SetScore so the star thresholds exist. SetScore sets a target that Update climbs toward frame by
 * frame. Opening activates the gameplay manager; closing deactivates it and clears the game and
 * tutorial. The level field holds the level last started, which the next and retry calls build on.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PanelGameplay : Panel
{
    [SerializeField]
    private TextMeshProUGUI text_score;
    [SerializeField]
    private TextMeshProUGUI text_ballCount;
    [SerializeField]
    private TextMeshProUGUI text_stage;
    [SerializeField]
    private Image img_buttonFastForward;
    [SerializeField]
    private Sprite spr_fastSpeed;
    [SerializeField]
    private Sprite spr_normalSpeed;
    [SerializeField]
    private Button button_skip;

    [SerializeField]
    private Transform root_topUI;
    [SerializeField]
    private Transform worldAnchor_topUI;
    [SerializeField]
    private Transform bar_top;

    [SerializeField]
    private Transform root_botUI;
    [SerializeField]
    private Transform worldAnchor_botUI;
    [SerializeField]
    private Transform bar_bot;

    [SerializeField]
    private Vector3 offset;

    [SerializeField]
    private float lerpSpeed;

    [SerializeField]
    private Image img_progress;

    [SerializeField]
    private PanelGameplay_Star[] stars;

    private int targetScore; // score target
    private int currentScore; // score hiện tại

    private bool pass_1_star;
    private bool pass_2_star;
    private bool pass_3_star;

    private int target_1_star;
    private int target_2_star;
    private int target_3_star;


    private bool isFastForward;

    private int level;

    public override void OnPostOpen()
    {
        SingletonMono<GameplayManager>.Instance.gameObject.SetActiveSelf(true);
        UpdateGraphicButtonFastForward();
    }

    /// <summary>
    /// Converts world points into local positions under the top UI root's parent. On the banner's
    /// side, the UI's y is centred between the camera edge (camera y plus or minus orthographic
    /// size) and that bar, then shifted by offset.y and made relative to camera y. The other side
    /// uses its world anchor plus offset, relative to camera y. Example: with TOP, camera y 0, size
    /// 5, top bar at 4 and offset.y 0, the top UI gets y 4.5 before the inverse transform.
    /// </summary>
    public void RepositionUI(Vector3 gameplayCamPos, float orthographicSize, BannerMode mode)
    {
        Transform globalUI = root_topUI.parent;
        Vector3 pos = Vector3.zero;

        if (mode == BannerMode.TOP)
        {
            pos.z = worldAnchor_topUI.position.z;
            pos += offset;

            pos.y = ((gameplayCamPos.y + orthographicSize) + bar_top.position.y) / 2 + offset.y - gameplayCamPos.y;
            pos = globalUI.InverseTransformPoint(pos);
            root_topUI.localPosition = pos;
            //======================
            pos = worldAnchor_botUI.position;
            pos += offset;
            pos.y -= gameplayCamPos.y;
            pos = globalUI.InverseTransformPoint(pos);
            root_botUI.localPosition = pos;
        }
        else
        {
            pos = worldAnchor_topUI.position;
            pos += offset;
            pos.y -= gameplayCamPos.y;
            pos = globalUI.InverseTransformPoint(pos);
            root_topUI.localPosition = pos;
            //=================
            pos = Vector3.zero;
            pos.z = worldAnchor_botUI.position.z;
            pos += offset;

            pos.y = ((gameplayCamPos.y - orthographicSize) + bar_bot.position.y) / 2 + offset.y - gameplayCamPos.y;
            pos = globalUI.InverseTransformPoint(pos);
            root_botUI.localPosition = pos;
        }
    }

    #region PLAY GAME

    public void PlayLevel(int level)
    {
        this.level = level;
        Play();
    }

    /// <summary>
    /// The level is read back from the save after the saved game starts, so later next and retry
    /// calls continue from it.
    /// </summary>
    public void PlaySavedLevel()
    {
        SingletonMono<GameplayManager>.Instance.StartSavedGame();
        level = SingletonMono<GameplayManager>.Instance.Save.level;
    }

    public void PlayHighestLevel()
    {
        Debug.Log("Start highest game");
        SingletonMono<GameplayManager>.Instance.Save.FindHighestLevel();
        SingletonMono<GameplayManager>.Instance.StartFreshGame();
        level = SingletonMono<GameplayManager>.Instance.Save.level;
    }

    public void PlayNextLevel()
    {
        // Capped at 3000: from 2999 or 3000 the next level is 3000.
        level += 1;
        if (level >= 3000)
        {
            level = 3000;
        }
        Play();
    }

    public void PlayCurrentLevel()
    {
        Play();
    }

    private void Play()
    {
        // PlayLevel, PlayNextLevel and PlayCurrentLevel all end here, writing the level into the
        // save before the fresh start.
        SingletonMono<GameplayManager>.Instance.Save.level = level;
        SingletonMono<GameplayManager>.Instance.StartFreshGame();
    }

    #endregion

    public override void OnPreClose()
    {
        SingletonMono<GameplayManager>.Instance.gameObject.SetActiveSelf(false);
        SingletonMono<GameplayManager>.Instance.ClearGame();
        SingletonMono<GameplayManager>.Instance.ClearTutorial();
    }

    #region SCORE BOARD

    public void ClearScore()
    {
        text_score.text = 0.ToString();
        currentScore = 0;
        targetScore = 0;

        img_progress.fillAmount = 0;

        pass_1_star = pass_2_star = pass_3_star = false;
        foreach (var star in stars)
        {
            star.SetActive(false);
        }
    }

    /// <summary>
    /// The first star's threshold is 0, so any positive score earns it. The second needs more than
    /// 70% of the target, truncated, and the third more than the full target. Example: a target of
    /// 1000 gives 0, 700 and 1000.
    /// </summary>
    public void SetMapTargetScore(int mapTargetScore)
    {
        target_1_star = 0;
        target_2_star = (int)(mapTargetScore * .7f);
        target_3_star = mapTargetScore;
    }

    /// <summary>
    /// Each star turns on at most once between clears, and only when the score is strictly above
    /// its threshold. The text shows the full score, but targetScore is capped at the three-star
    /// threshold so the bar never passes full. Example: thresholds 0/700/1000 and a score of 1200
    /// light all three stars, show 1200 and target 1000.
    /// </summary>
    public void SetScore(int score)
    {
        targetScore = score;
        text_score.text = score.ToString();

        if (targetScore > target_1_star && !pass_1_star)
        {
            pass_1_star = true;
            stars[0].SetActive(true);
        }
        if (targetScore > target_2_star && !pass_2_star)
        {
            pass_2_star = true;
            stars[1].SetActive(true);
        }
        if (targetScore > target_3_star && !pass_3_star)
        {
            pass_3_star = true;
            stars[2].SetActive(true);
        }
        if(targetScore > target_3_star)
        {
            targetScore =target_3_star;
        }
    }

    #endregion

    #region SCORE SPAWN
    public void SetStage(int stage)
    {
        text_stage.text = stage.ToString();
    }

    public void SetScoreSpawn(int ballCount)
    {
        text_ballCount.text = string.Format("x{0}", ballCount);
    }
    #endregion

    #region BUTTON LOGIC
    public void ToggleSpeed()
    {
        isFastForward = !isFastForward;

        SingletonMono<GameplayManager>.Instance.ModifySpeed(isFastForward);

        UpdateGraphicButtonFastForward();
    }

    void UpdateGraphicButtonFastForward()
    {
        img_buttonFastForward.sprite = isFastForward ? spr_fastSpeed : spr_normalSpeed;
    }

    public void SetButtonSkip(bool enable)
    {
        button_skip.interactable = enable;
    }

    public void Skip()
    {
        SingletonMono<GameplayManager>.Instance.Skip();
    }

    public void Pause()
    {
        UISystem.ShowPopup<PopupPause>();
    }

    #endregion

    public override void OnPhysicBackButtonDown()
    {
        Pause();
    }

    /// <summary>
    /// Each frame, adds lerpSpeed times the remaining gap, rounded down, with at least 1 so the
    /// count never stalls. Example: lerpSpeed 0.1 and a gap of 25 adds 2; a gap of 5 adds 1. The
    /// bar shows currentScore over the three-star threshold.
    /// </summary>
    void Update()
    {
        if (currentScore < targetScore)
        {
            int diff = Mathf.FloorToInt(lerpSpeed * (targetScore - currentScore));
            diff = diff < 1 ? 1 : diff;

            currentScore += diff;

            img_progress.fillAmount = currentScore * 1f / target_3_star;
        }
    }
}
