/*
 * Asks the PVP controller to reinforce the current tile, passing isAcMarch.
 */
using UnityEngine;


public class AllianceBuildingConstructEmptySlotItem : MonoBehaviour
{
    public bool isAcMarch;

	public void Join()
    {
        PVPSystem.Instance.Controller.ReinforceCurTile(isAcMarch);
    }
}
