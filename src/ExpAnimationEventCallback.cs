/*
 * Forwards an animation event so the attack explosion effect replays.
 */
using UnityEngine;

public class ExpAnimationEventCallback : MonoBehaviour {

	public void ShowExploreFx()
    {
        MerlinTowerAttachShowManager.Instance.ShowExploreFx();
    }
}
