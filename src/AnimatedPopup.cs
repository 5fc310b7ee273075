/*
 * Shows the popup and turns UI interaction off while its opening animation runs in real time. It
 * then turns interaction back on and calls OnPostShow and OnPostAnim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedPopup : Popup {

    [SerializeField]
    private float animShowLength;

    public override void Show()
    {
        gameObject.SetActiveSelf(true);
        UISystem.EnableUIInteractive(false);
        StartCoroutine(WaitForShow());
    }

    IEnumerator WaitForShow()
    {
        OnPreAnim();
        // A positive serialized length overrides the Animator; otherwise the wait is the length of
        // the current state on Animator layer 0.
        if (animShowLength > 0)
        {
            yield return EUtils.Yielder.GetRealTimeYielder(animShowLength);
        }
        else
        {
            float length = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
            yield return EUtils.Yielder.GetRealTimeYielder(length);
        }
        UISystem.EnableUIInteractive(true);
        OnPostShow();
        OnPostAnim();
    }

    //Gọi sau khi Open
    protected virtual void OnPreAnim()
    {

    }


    //Gọi sau khi animation kết thúc
    protected virtual void OnPostAnim()
    {

    }
}
