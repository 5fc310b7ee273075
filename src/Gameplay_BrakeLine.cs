/*
 * A bouncing ball only loses its bounce here. Any other ball lowers the spawner's waiting count;
 * an original ball is handed to the spawner to stop, and a clone is recycled.
 */
using static EUtils;

using UnityEngine;

public class Gameplay_BrakeLine : MonoBehaviour, BallInteractionObject
{
    public void DoInteract(Gameplay_Ball ball)
    {
        if (ball.IsBounce)
        {
            ball.IsBounce = false;
            GameplayManager.Instance.SoundEffect.PlayEffect_BallCollect();
        }
        else
        {
            GameplayManager.Instance.ObjectSpawner.ReduceWaitBall();
            if (!ball.IsClone)
                GameplayManager.Instance.ObjectSpawner.StopBall(ball);
            else
                ball.RecycleObject();
        }
    }
}
