/*
 * Defines the key strings for the saved best score and game state, and the base class for gameplay
 * sub-managers. Each sub-manager receives the GameplayManager root through Init, which then calls
 * the OnInit hook, so subclasses can use root from OnInit onward. StartGame, ClearGame, SaveState
 * and LoadState are empty virtual hooks for subclasses to override.
 */
using MyBox;
using TMPro;
using UnityEngine;

public class PrefKey
{
    public static string
        BEST                        =   "best_score";
    public static string
        SAVED_GAME_SCORE            =   "saved_game_score";
    public static string
        SAVED_MAP_LEVEL             =   "saved_map_level";
    public static string
        SAVED_MAP_POINTER           =   "saved_map_pointer";
    public static string
        SAVED_MAP_SCORE             =   "saved_map_score";
    public static string
        SAVED_BALL                  =   "saved_ball";
    public static string
        SAVED_ROW_NUMB              =   "saved_rowNumb";
    public static string
        SAVED_ROW                   =   "save_rows";
    public static string
        BALL_POSITION               =   "ball_position";

    public static string
        HAS_SAVE                    =   "has_save";
    public static string
        CONTINUE_TIME               =   "continue_time";
}

public class GameplayManagerBase : MonoBehaviour
{
    protected GameplayManager root;

    /// <summary>
    /// Code that relies on root, including overridden hooks, needs this call to have run first.
    /// </summary>
    public void Init (GameplayManager root)
    {
        this.root   =   root;
        OnInit();
    }

    protected virtual void OnInit ()
    {
        
    }

    public virtual void StartGame()
    {

    }

    public virtual void ClearGame ()
    {

    }

    public virtual void SaveState ()
    {

    }

    public virtual void LoadState()
    {

    }
}
