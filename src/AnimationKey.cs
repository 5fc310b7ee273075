/// <summary>
/// State names passed to Animator.Play.
/// </summary>
public class AnimationKey
{
    public static string
        BOUNCE          = "bounce";
    public static string
        APPEAR          = "appear";
}
