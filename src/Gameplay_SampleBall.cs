/*
 * Preview ball placed partway between two points. The fraction comes from the static sample_time,
 * which every ball shares.
 */
using MyBox;
using TMPro;
using UnityEngine;

public class Gameplay_SampleBall : Gameplay_PoolObject
{
    public static float sample_time;

    private Vector3 from;
    private Vector3 to;

    public void SetLerpVector(Vector3 from, Vector3 to)
    {
        this.from = from;
        this.to = to;
    }

    /// <summary>
    /// Reads the current shared fraction, so a ball moves only when this is called again.
    /// </summary>
    public void UpdateInterval ()
    {
        transform.position = Vector3.Lerp(from, to, sample_time);
    }
}
