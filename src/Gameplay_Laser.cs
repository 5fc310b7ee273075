/*
 * Pooled laser flash made of a horizontal beam and a vertical beam. ShowLaser enables one or both
 * beams through the target point, moves the root to the origin, and starts a coroutine. The
 * coroutine plays the laser animation and recycles the object once the clip's length, scaled by
 * Animator speed, has passed. Reset hides both beams.
 */
using MyBox;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Gameplay_Laser : Gameplay_PoolObject
{
    [SerializeField]
    private Animator    anim;
    [SerializeField]
    private Transform   horizontalLaser;
    [SerializeField]
    private Transform   verticalLaser;
    private Vector3     verticalOffset;
    private Vector3     horizontalOffset;

    protected override void OnInit ()
    {
        // Captured once from the prefab layout at init. Only verticalOffset.y is used: it keeps
        // the vertical beam at its original height while its x follows the target.
        verticalOffset   = verticalLaser.position;
        horizontalOffset = horizontalLaser.position;
    }

    public void ShowLaser (Vector3 position, LaserMode mode)
    {
        Vector3 realLocalV3;

        if (mode == LaserMode.HORIZONTAL || mode == LaserMode.BOTH) {
            horizontalLaser.gameObject.SetActiveSelf(true);

            realLocalV3      = position;
            // Setting x to 0 centres the horizontal beam on the world's vertical axis, at the
            // target's height.
            realLocalV3.x    = 0;
            horizontalLaser.position = realLocalV3;
        }

        if (mode == LaserMode.VERTICAL || mode == LaserMode.BOTH) {
            verticalLaser.gameObject.SetActiveSelf(true);

            realLocalV3     = position;
            realLocalV3.y   = 0;
            realLocalV3.y   += verticalOffset.y;
            verticalLaser.position  = realLocalV3;
        }

        transform.position  = Vector3.zero;

        StartCoroutine(WaitToRecycle());
    }

    protected override void OnResetObject ()
    {
        horizontalLaser.gameObject.SetActiveSelf(false);
        verticalLaser.gameObject.SetActiveSelf(false);
    }

    private IEnumerator WaitToRecycle ()
    {
        yield return EUtils.Yielder.waitForEndOfFrame;

        anim.Play("laser");

        yield return EUtils.Yielder.waitForEndOfFrame;

        // The frame wait lets the Animator report the laser state before its length is read.
        // Example: a 1 s clip at speed 2 gives 0.5 s, minus the frame already spent waiting.
        float time  = anim.GetCurrentAnimatorStateInfo(0).length / anim.speed - Time.deltaTime;

        yield return EUtils.Yielder.GetTimeYielder(time);

        RecycleObject();
    }
}
