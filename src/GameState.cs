public enum GameState
{
    NOT_PLAYING,
    WAITING_FOR_ACTION,
    ANIMATING,
    PAUSE
}
