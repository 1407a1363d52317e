/*
 * On entering the animator state, rolls 0 to 100 and cross-fades to Stretch below 10, otherwise to
 * Idle.
 */
using UnityEngine;

public class MonsterIdleOrStretchStateAction : StateMachineBehaviour 
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        if (!animator)
        {
            return;
        }

        float dice = UnityEngine.Random.Range(0f, 100f);

        // Example: a roll of 9.9 plays Stretch, while 10.0 plays Idle.
        if (dice < 10)
        {
            animator.CrossFadeInFixedTime("Stretch", 0.01f);
        }
        else
        {
            animator.CrossFadeInFixedTime("Idle", 0.01f);
        }
    }
}
