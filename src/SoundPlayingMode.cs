public enum SoundPlayingMode
{
    OneShot,
    Looping
}
