/*
 * Deactivates the animator's whole GameObject when its attached animation state exits.
 */
using UnityEngine;

public class DisableOnExit: StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
