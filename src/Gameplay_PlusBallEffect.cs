/*
 * Pooled effect that moves to a position, plays the APPEAR animation, and returns itself to the
 * pool when the clip ends.
 */
using MyBox;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Gameplay_PlusBallEffect : Gameplay_PoolObject
{
    [SerializeField]
    private Animator anim;

    public override void Spawn (Vector3 position)
    {
        transform.position  = position;
        StartCoroutine(WaitAnim());
    }

    private IEnumerator WaitAnim ()
    {
        yield return EUtils.Yielder.waitForEndOfFrame;

        anim.Play(AnimationKey.APPEAR);

        // This wait lets the Animator enter APPEAR before its length is read. One frame's time is
        // then subtracted, since that frame has already passed.
        yield return EUtils.Yielder.waitForEndOfFrame;

        float time  = anim.GetCurrentAnimatorStateInfo(0).length;

        yield return EUtils.Yielder.GetTimeYielder(time - Time.deltaTime);

        RecycleObject();
    }
}
