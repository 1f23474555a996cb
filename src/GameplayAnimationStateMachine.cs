/*
 * Whenever an animator state this is attached to exits, tells the GameplayTutorial above the
 * animator that the animation finished.
 */
using UnityEngine;

public class GameplayAnimationStateMachine : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<GameplayTutorial>().OnAnimationPlayedOnce();
    }
}
