/*
 * Empty rally slot; JoinHandler has no body.
 */
using UnityEngine;

public class OpeningRallyEmptySlotItem : MonoBehaviour {

    public void JoinHandler()
    {
        
    }
}
