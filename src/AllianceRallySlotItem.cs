/*
 * Wraps one numbered row that shows either the joined view or the open/locked view, switching
 * child objects and forwarding data and refreshes to the matching child. Joined rows pass the open
 * callback on to the joined item. Empty and Lock give the joined item the rally data, so its click
 * handler can pick the right toast.
 */
using System;
using DB;
using UnityEngine;

public class AllianceRallySlotItem : MonoBehaviour
{
	public UILabel index;
	public GameObject emptyContent;
	public GameObject joinedContent;
	public AllianceRallyEmptySlotItem emtpyItem;
	public AllianceRallyJoinedSlotItem joinItem;
	public Action OnOpenCallBackDelegate;
	public long MarchID { get; private set; }

	private bool isEmpty = true;
	private int _req_lev;

	public void SetData(int index, long march_id, RallyInfoData data)
	{
		this.MarchID = march_id;
		this.index.text = index.ToString ();
		SetData (march_id, data);
	}
		
	/// <summary>
	/// OnOpenCallBackDelegate must be assigned before this call because it is copied to the joined
	/// item here; the container assigns it first.
	/// </summary>
	public void SetData(long march_id, RallyInfoData data)
	{
		this.MarchID = march_id;
		NGUITools.SetActive (emptyContent, false);
		NGUITools.SetActive (joinedContent, true);
		emtpyItem.SetData (data);	
		joinItem.SetData (march_id, data);
		joinItem.OnOpenCallBackDelegate = OnOpenCallBackDelegate;
		isEmpty = false;
	}

	public void Empty(int index, RallyInfoData data)
	{
		this.MarchID = 0;
		emtpyItem.SetData (data);
		joinItem.Data = data;
		// Clearing isLock lets a click on the open slot show the already-joined toast instead of
		// the slot-limit one.
		joinItem.isLock = false;

		NGUITools.SetActive (emptyContent, true);
		NGUITools.SetActive (joinedContent, false);
		this.index.text = index.ToString ();
		emtpyItem.UnLock ();
	}

	public void Refresh()
	{
		if(!isEmpty)
		{
			joinItem.Refresh();
		}
		if(isEmpty)
		{
			emtpyItem.Refresh();
		}
	}

	public void Clear()
	{
		OnOpenCallBackDelegate = null;
		NGUITools.SetActive (emptyContent, false);
		NGUITools.SetActive (joinedContent, false);
		joinItem.Clear ();
	}

	/// <summary>
	/// isLock keeps its default of true and isEmpty stays true, so a click gives the slot-limit
	/// toast and Refresh updates the empty view.
	/// </summary>
	public void Lock(int index, RallyInfoData data)
	{
		NGUITools.SetActive (emptyContent, true);
		NGUITools.SetActive (joinedContent, false);
		this.index.text = index.ToString ();
		joinItem.Data = data;
		emtpyItem.Lock ();
	}
}
