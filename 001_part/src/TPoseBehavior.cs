/*
 * Sets the animator's "initialized" bool, which Calibrator.Update polls, during IK passes.
 */
using UnityEngine;

public class TPoseBehavior : StateMachineBehaviour
{
    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("initialized",true);
    }
}
