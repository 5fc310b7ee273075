/*
 * Plays a brick bomb's blast and then returns itself to the pool. HORIZONTAL, VERTICAL and CROSS
 * turn on one or both line strips, and AREA turns on the area child. The blast animation runs
 * next, and the object is recycled once its clip has played. OnResetObject hides all three
 * children for the next use.
 */
using static EUtils;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gameplay_Bomb : Gameplay_PoolObject
{
	[SerializeField] private Animator anim;
    [SerializeField] private Transform horizontalBomb;
    [SerializeField] private Transform verticalBomb;
    [SerializeField] private Transform areaBomb;

    private Vector3 verticalOffset;
    private Vector3 horizontalOffset;

    protected override void OnInit()
    {
        // The vertical strip's starting y is kept as the height used for every later vertical
        // blast.
        verticalOffset = verticalBomb.position;
        horizontalOffset = horizontalBomb.position;
    }

    public void ShowBomb(Vector3 position, SquareBrickBombType bombType)
    {
        if (bombType == SquareBrickBombType.HORIZONTAL || bombType == SquareBrickBombType.CROSS)
        {
            horizontalBomb.gameObject.SetActiveSelf(true);
            // The horizontal strip is centred at x = 0, on the bomb's row.
            var pos = position; pos.x = 0f;
            horizontalBomb.position = pos;
        }

        if (bombType == SquareBrickBombType.VERTICAL || bombType == SquareBrickBombType.CROSS)
        {
            verticalBomb.gameObject.SetActiveSelf(true);
            // The vertical strip goes in the bomb's column, at the stored height.
            var pos = position; pos.y = 0f; pos.y += verticalOffset.y;
            verticalBomb.position = pos;
        }

        if (bombType == SquareBrickBombType.AREA)
        {
            areaBomb.gameObject.SetActiveSelf(true);
            areaBomb.position = position;
        }

        transform.position = Vector3.zero;
        StartCoroutine(WaitToRecycle());
    }

    protected override void OnResetObject()
    {
        horizontalBomb.gameObject.SetActiveSelf(false);
        verticalBomb.gameObject.SetActiveSelf(false);
        areaBomb.gameObject.SetActiveSelf(false);
    }
    
    IEnumerator WaitToRecycle()
    {
		yield return Yielder.waitForEndOfFrame;		
		anim.Play("blast");
		// One frame is waited so the state info describes the blast state.
		yield return Yielder.waitForEndOfFrame;		
		// Clip length divided by speed, less one frame. For example, 1 s at speed 2 gives 0.5 s
		// minus deltaTime.
		var time = anim.GetCurrentAnimatorStateInfo(0).length / anim.speed - Time.deltaTime;
		yield return Yielder.GetTimeYielder(time);
        RecycleObject();
    }
}
