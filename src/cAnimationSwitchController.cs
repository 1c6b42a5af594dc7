/*
 * Sets the attached Animator's integer parameter "switch" to 0 whenever f_AnimationDone is called.
 */
using UnityEngine;
public class cAnimationSwitchController : MonoBehaviour  {

    public void f_AnimationDone()
    {
        Animator thisAnimator = gameObject.GetComponent<Animator> ();
        thisAnimator.SetInteger ("switch", 0);
    }
}
