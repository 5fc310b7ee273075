/// <summary>
/// Anything a ball touches that reacts to it.
/// </summary>
public interface BallInteractionObject
{
    void DoInteract(Gameplay_Ball ball);
}
