/*
 * Each time its animation state is entered, it queries the animator's GameObject for a
 * PlayerController.
 */
using UnityEngine;

public class EndAttackBehavior : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.TryGetComponent<PlayerController>(out PlayerController p);
    }
}
