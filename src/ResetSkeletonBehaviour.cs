/*
 * Raises OnStateEnterEvent each time the animator enters the state that carries this behaviour.
 * The base handler runs first.
 */
using System;
using UnityEngine;

public class ResetSkeletonBehaviour : StateMachineBehaviour
{
    public event Action OnStateEnterEvent;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        // The event is raised only when at least one listener has subscribed.
        if(OnStateEnterEvent != null) OnStateEnterEvent();
    }
}
