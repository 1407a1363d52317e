/*
 * Root of the attack cinematic board: PlayAction starts the BeginMove coroutine of every
 * AttackShowTroopController beneath it, and Dispose stops and releases them.
 */
using UnityEngine;

public class AttackShowController : MonoBehaviour
{
    public Camera cinematicCamera;
    public float battletime = 10.0f;
    public void PlayAction(int action)
    {
        BeginAttack();
    }

    private void BeginAttack()
    {
        AttackShowTroopController[] motes = GetComponentsInChildren<AttackShowTroopController>();
        for (int i=0; i<motes.Length; ++i)
        {
            // The coroutine is started on the troop itself, so the troop's StopAllCoroutines in
            // Dispose can cancel it.
            motes[i].StartCoroutine(motes[i].BeginMove());
        }
    }

    public void Dispose()
    {
        AttackShowTroopController[] controllers = GetComponentsInChildren<AttackShowTroopController>();
        for (int i = 0; i < controllers.Length; ++i)
        {
            controllers[i].StopAllCoroutines();
            controllers[i].ReleaseTroops();
            controllers[i].enabled = false;
        }
        StopAllCoroutines();
    }
}
