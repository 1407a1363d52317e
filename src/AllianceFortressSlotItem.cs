/*
 * Shows one numbered slot in the fortress list, either as a joined march (joinedContent, through
 * joinItem) or as an empty or locked placeholder (emptyContent, through emtpyItem). SetData shows
 * the joined part and passes the data to both child widgets; Empty and Lock show the placeholder
 * and set its state. Refresh, called every second by the container, goes to whichever child is in
 * use.
 */
using UnityEngine;
using UI;
using DB;

public class AllianceFortressSlotItem : MonoBehaviour {

    public UILabel index;
    public GameObject emptyContent;
    public GameObject joinedContent;
    public AllianceFortressEmptySlotItem emtpyItem;
    public AllianceFortressJoinedSlotItem joinItem;

    public System.Action OnOpenCallBackDelegate;

    private bool isEmpty = true;
    private long _marchId;

    public long MarchId
    {
        get
        {
            return _marchId;
        }
    }

    public void SetData(int index,long march_id, string rally_id)
    {
        _marchId = march_id;
        this.index.text = index.ToString();
        // OnOpenCallBackDelegate is copied to joinItem during this call, so it must be assigned
        // before SetData, as the container does.
        SetData(march_id, rally_id);
    }

    public void CheckLeader()
    {
        if(this.joinItem != null)
        {
            joinItem.CheckLeader();
        }
    }

    public void SetData(long march_id,string rally_id)
    {
        NGUITools.SetActive(emptyContent, false);
        NGUITools.SetActive(joinedContent, true);
        emtpyItem.SetData(rally_id);
        joinItem.SetData(march_id, rally_id);
        joinItem.OnOpenCallBackDelegate = this.OnOpenCallBackDelegate;
        // isEmpty starts true and only this method clears it, so Refresh goes to joinItem until
        // Empty sets it again.
        isEmpty = false;

    }

    public void Empty(int index, long rally_id)
    {
		// An empty slot marks its joined widget as unlocked.
		joinItem.isLock = false;

        NGUITools.SetActive(emptyContent, true);
        NGUITools.SetActive(joinedContent, false);
        this.index.text = index.ToString();
        emtpyItem.UnLock();
        isEmpty = true;
        CheckLeader();
    }

    /// <summary>
    /// Exactly one branch runs each tick, chosen by isEmpty.
    /// </summary>
    public void Refresh()
    {
        if(!this.isEmpty)
        {
            joinItem.Refresh();
        }

		// if unlocked and no march
        if(this.isEmpty)
        {
            emtpyItem.Refresh();
        }
    }

    public void Clear()
    {
        this.OnOpenCallBackDelegate = null;
        NGUITools.SetActive(emptyContent, false);
        NGUITools.SetActive(joinedContent, false);
        joinItem.Clear();
    }

    public void Lock(int index)
    {
        NGUITools.SetActive(emptyContent, true);
        NGUITools.SetActive(joinedContent, false);
        this.index.text = index.ToString();
        emtpyItem.Lock();
		CheckLeader();
    }    
}
