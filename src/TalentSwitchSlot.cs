/*
 * Lock greys the normal object and leaves lockGame unchanged.
 */
using UnityEngine;

public class TalentSwitchSlot : MonoBehaviour
{
    public GameObject normal;
    public GameObject lockGame;

    public void Lock()
    {
        GreyUtility.Grey(normal);
    }
}
