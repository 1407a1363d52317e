/*
 * Chooses the dragon knight's next clip whenever an animator state using this behaviour is
 * entered. While a drag is in progress it always plays Idle without rolling. Otherwise a roll from
 * 0 to 100 selects Attack, Provoke or LookAround with about 5% chance each, and Idle the rest of
 * the time; every branch cross-fades over 0.01 seconds.
 */
using UnityEngine;

public class DragonKnightSelectionAction : StateMachineBehaviour 
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        if (!animator)
        {
            return;
        }

        if (DragonKnightDraggable.Dragging) 
        {
            animator.CrossFadeInFixedTime("Idle", 0.01f);
            return;
        }

        // Example: a roll of 12.4 fails the first two checks and plays LookAround.
        float dice = UnityEngine.Random.Range(0f, 100f);

        if (dice < 5)
        {
            animator.CrossFadeInFixedTime("Attack", 0.01f);
        }
        else if (dice < 10)
        {
            animator.CrossFadeInFixedTime("Provoke", 0.01f);
        }
        else if (dice < 15)
        {
            animator.CrossFadeInFixedTime("LookAround", 0.01f);
        }
        else
        {
            animator.CrossFadeInFixedTime("Idle", 0.01f);
        }
    }
}
