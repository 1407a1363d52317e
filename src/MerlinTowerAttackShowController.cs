/*
 * Drives the attack board's troop controllers. PlayAction starts every child
 * MerlinTowerAttackTroopController's BeginMove coroutine, and Dispose releases their troops,
 * disables them and stops this component's coroutines. battletime is how long the manager lets the
 * battle run before closing the popup.
 */
using UnityEngine;

public class MerlinTowerAttackShowController : MonoBehaviour {
	public Camera cinematicCamera;
    public float battletime=10.0f;
    public void PlayAction(int action)
    {
        BeginAttack();
    }



    private void BeginAttack() {

        MerlinTowerAttackTroopController[] attackTroopControllers =
            GetComponentsInChildren<MerlinTowerAttackTroopController>();

        foreach (var attackTroopController in attackTroopControllers) {

            attackTroopController.StartCoroutine(attackTroopController.BeginMove());
        }

    }


    public void Dispose() {


            MerlinTowerAttackTroopController[] attackTroopControllers =
            GetComponentsInChildren<MerlinTowerAttackTroopController>();

            foreach (var attackTroopController in attackTroopControllers) {

                attackTroopController.StopAllCoroutines();
                attackTroopController.ReleaseTroops();
            attackTroopController.enabled = false;
            }
        StopAllCoroutines();
    }
}
