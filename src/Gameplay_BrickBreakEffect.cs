/*
 * Pooled particle burst shown where a brick breaks. Spawn moves it to the given position, restarts
 * lifeTimer and plays the particles. Update counts lifeTime down and then returns the object to
 * the pool. The particles are cleared on init and on every reset.
 */
using MyBox;
using TMPro;
using UnityEngine;

public class Gameplay_BrickBreakEffect : Gameplay_PoolObject
{
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private float           lifeTime;
    private float           lifeTimer;

    protected override void OnInit ()
    {
        particle.Clear();
    }

    protected override void OnResetObject ()
    {
        particle.Clear();
    }

    public override void Spawn (Vector3 position)
    {
        lifeTimer            = lifeTime;
        transform.position  = position;
        particle.Play();
    }

    private void Update ()
    {
        if (lifeTimer > 0)
            lifeTimer -= Time.deltaTime;
        else {
            RecycleObject();
        }
    }
}
