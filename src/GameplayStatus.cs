/*
 * Holds the gameplay state value: starting or loading a game waits for player action, clearing
 * marks not playing, and callers switch to animating, paused or waiting through the setters.
 */
using System;
using UnityEngine;

public class GameplayStatus : GameplayManagerBase
{ 
    #region Attribute

    [SerializeField]
    GameState state;

    public GameState State
    {
        get { return state; }
    }

    #endregion

    #region Methods

    public override void StartGame()
    {
        state = GameState.WAITING_FOR_ACTION;
    }

    public override void ClearGame()
    {
        state = GameState.NOT_PLAYING;
    }

    public void SetAnimatingState()
    {
        state = GameState.ANIMATING;
    }

    public void SetPauseState()
    {
        state = GameState.PAUSE;
    }

    public void SetWaitForActionState()
    {
        state = GameState.WAITING_FOR_ACTION;
    }

    /// <summary>
    /// A restored game always resumes in the waiting-for-action state.
    /// </summary>
    public override void LoadState()
    {
        SetWaitForActionState();
    }

    #endregion
}
