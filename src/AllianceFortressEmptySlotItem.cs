/*
 * Shows a single empty fortress slot that is either locked or open; joining asks the PVP
 * controller to reinforce the current tile.
 */
using System;
using UnityEngine;

public class AllianceFortressEmptySlotItem : MonoBehaviour
{
    public GameObject lockContent;
    public GameObject unlockContent;
    public UIButton joinBt;

    public Action onClickDelegate;

    private int req_lev = 0;
    public void SetData(string rally_id)
    {
        
    }

    public void Join()
    {
        PVPSystem.Instance.Controller.ReinforceCurTile();
    }

    /// <summary>
    /// Lock and UnLock toggle the two content objects in opposite ways, so exactly one of them is
    /// active afterwards.
    /// </summary>
    public void Lock()
    {
        NGUITools.SetActive(lockContent, true);
        NGUITools.SetActive(unlockContent, false);
    }

    public void UnLock()
    {
        NGUITools.SetActive(lockContent, false);
        NGUITools.SetActive(unlockContent, true);
    }
    public void Refresh()
    {
        
    }

    public void OnLockClickHandler()
    {
        
    }
}
