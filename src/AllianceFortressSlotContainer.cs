/*
 * Builds the scrollable list of march rows for one fortress, along with its timed super-defense
 * panel. SetData destroys the previous rows, refreshes the defense timer through
 * SuperDefendPayload, then clones one row per march id from GetSlotData and may append an empty
 * joinable slot. While defense time remains and the player's alliance owns the fortress, OnProcess
 * refreshes the countdown every second. When the countdown ends, the handler removes itself and
 * every row re-checks its leader flag. The payload calls Refresh whenever its data changes until
 * Clear detaches it.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using DB;

public class AllianceFortressSlotContainer : MonoBehaviour
{
    public AllianceFortressSlotItem itemPrefab;
    public UIScrollView scroll;
    public UITable tabel;

    /// <summary>
    /// items owns every cloned row and is what Clear destroys; emptyItems also queues the appended
    /// empty slot.
    /// </summary>
    private List<AllianceFortressSlotItem> items = new List<AllianceFortressSlotItem>();
    private Queue<AllianceFortressSlotItem> emptyItems  = new Queue<AllianceFortressSlotItem>();
    private AllianceFortressData afd;

    public GameObject superDefense;
    public GameObject defenseNotActive;
    public GameObject defenseActive;
    public UILabel remainTime;
    public GameObject leaderBtn;

    private TileData _tileData;

    private bool _destroy = false;

    public void SetData(AllianceFortressData afd, TileData titleData)
    {
        this.afd = afd;
        this._tileData = titleData;
        // Clearing first removes the old rows, the tick subscription and the payload callback
        // before anything new is attached.
        this.Clear();
        this.UpdateSuperDefend();
        if (IsMyFortress())
        {
            List<long> data = AllianceBuildUtils.GetSlotData(afd);//拿到行军数据
            int index = 0;
            // index is a 1-based display number; three marches show 1, 2 and 3, and an appended
            // empty slot shows 4.
            for (int i = 0; i < data.Count; i++)
            {
                index++;
                AllianceFortressSlotItem item = GetItem();
                item.OnOpenCallBackDelegate = OnOpenHandler;
                item.SetData(index,data[i], afd.State);
                items.Add(item);
            }

            // Only the first march's alliance is checked: an empty list, or a list headed by the
            // player's own alliance's march, gets one extra empty slot.
            bool needNew = false;
            if (data.Count > 0)
            {
                MarchData mdata = DBManager.inst.DB_March.Get(data[0]);
                if (mdata.ownerAllianceId == PlayerData.inst.allianceId)
                {
                    needNew = true;
                }
            }
            else
            {
                needNew = true;
            }

            if (needNew)
            {
                index++;
                AllianceFortressSlotItem item = GetItem();
                item.Empty(index, 0);
                items.Add(item);
                emptyItems.Enqueue(item);
            }
        }
        else
        {
            // For another alliance's fortress, rows appear only when the first march belongs to
            // the player's alliance; otherwise the list stays empty.
            List<long> data = AllianceBuildUtils.GetSlotData(afd);//拿到行军数据
            if(data.Count == 0)
            {
                return;
            }
            MarchData mdata = DBManager.inst.DB_March.Get(data[0]);
            if(mdata.ownerAllianceId == PlayerData.inst.allianceId)
            {
                int index = 0;
                for (int i = 0; i < data.Count; i++)
                {
                    index++;
                    AllianceFortressSlotItem item = GetItem();
                    item.OnOpenCallBackDelegate = OnOpenHandler;
                    item.SetData(index, data[i], afd.State);
                    items.Add(item);
                }
            }     
        }

        tabel.Reposition();
        // Resetting the scroll view is deferred slightly so it runs after the table reposition has
        // taken effect.
        Utils.ExecuteInSecs(0.01f, delegate ()
        {
            scroll.ResetPosition();
        });
    }

    
    private void UpdateSuperDefend()
    {
        int leftTime = 0;
        if (_tileData != null)
        {
            NGUITools.SetActive(this.superDefense, true);
            SuperDefendPayload.Instance.SetData(this.afd, this._tileData);
            leftTime = SuperDefendPayload.Instance.LeftTime;
            // The payload calls Refresh on later changes; Clear sets this back to null.
            SuperDefendPayload.Instance.OnRefreshHandler = Refresh;
            RefreshDefenseTime();

            if (leftTime > 0)
            {
                TickOwnDefense();
            }

        }
        else
        {
            NGUITools.SetActive(this.superDefense, false);
        }
    }

    /// <summary>
    /// Ticks the defense time for the owner alliance's fortress only.
    /// </summary>
    private void TickOwnDefense()
    {
        if (this.afd.OwnerAllianceID == PlayerData.inst.allianceId)
        {
            // Removing before adding keeps repeated calls from stacking duplicate tick
            // subscriptions.
            Oscillator.Instance.secondEvent -= OnProcess;
            Oscillator.Instance.secondEvent += OnProcess;
        }
        else
        {
            // For a fortress owned by another alliance, both defense panels are hidden
            // again after RefreshDefenseTime has shown one.
            this.defenseNotActive.gameObject.SetActive(false);
            this.defenseActive.gameObject.SetActive(false);
        }
    }

    private void RefreshDefenseTime()
    {
        int leftTime = SuperDefendPayload.Instance.LeftTime;
        if (leftTime > 0)
        {
            this.defenseNotActive.gameObject.SetActive(false);
            this.defenseActive.gameObject.SetActive(true);
            // The leader button is hidden for the player who currently owns the defense and shown
            // to everyone else.
            if (SuperDefendPayload.Instance.OwnerId == PlayerData.inst.uid)
            {
                this.leaderBtn.SetActive(false);
            }
            else
            {
                this.leaderBtn.SetActive(true);
            }
            remainTime.text = Utils.XLAT("march_mega_rally_time_remaining_status", 0, Utils.FormatTime(leftTime, false, false, true));
        }
        else
        {
            // Once time runs out the tick stops, the inactive panel shows, and every row reruns
            // CheckLeader so leader flags are cleared.
            Oscillator.Instance.secondEvent -= OnProcess;
            this.defenseNotActive.gameObject.SetActive(true);
            this.defenseActive.gameObject.SetActive(false);
            for (int i = 0; i < items.Count; i++)
            {
                AllianceFortressSlotItem item = items[i];
                item.CheckLeader();
            }
        }
    }

    private void OnProcess(int timeStamp)
    {
        this.RefreshDefenseTime();
    }

    private void OnDestroy()
    {
        this._destroy = true;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnProcess;
        }
    }

    private void Refresh()
    {
        // _destroy is set in OnDestroy so a late payload callback does nothing on a destroyed
        // object.
        if(_destroy)
        {
            return;
        }
        int leftTime = 0;
        if (_tileData != null)
        {
            NGUITools.SetActive(this.superDefense, true);
            leftTime = SuperDefendPayload.Instance.LeftTime;
            RefreshDefenseTime();

            // As in UpdateSuperDefend, ticking starts only for the owner alliance's fortress.
            if (leftTime > 0)
            {
                TickOwnDefense();
            }
        }
        else
        {
            NGUITools.SetActive(this.superDefense, false);
        }

        for (int i = 0; i < items.Count; i++)
        {
            AllianceFortressSlotItem item = items[i];
            item.CheckLeader();
        }
    }

    public void StartSuperDefense() 
    {
        SuperDefendPayload.Instance.StartDefense();
    }

    public void ReplaceDefenseLeader() 
    {
        SuperDefendPayload.Instance.ReplaceDefenseLeader();
    }

    public void IncreaseDefenseTime()
    {
        SuperDefendPayload.Instance.IncreaseDefenseTime();
    }

    /// <summary>
    /// 是否是自己联盟的据点
    /// </summary>
    /// <returns></returns>
    private bool IsMyFortress()
    {
        // Compares against allianceId rather than OwnerAllianceID.
        return PlayerData.inst.allianceId == afd.allianceId;
    }

    private bool IsMyOwnedFortress()
    {
        if(afd.OwnerAllianceID ==0)
        {
            return IsMyFortress();
        }
        else
        {
            return PlayerData.inst.allianceId == afd.OwnerAllianceID;
        }
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += RefreshUI;
    }

    private void OnMarchDataChanged(long rally_id)
    {
    }

    private void RefreshUI(int time)
    {
        for(int i=0; i < items.Count; i++)
        {
            items[i].Refresh();
        }
    }

    private void RemoveEventHandler()
    {
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= RefreshUI;
		}
    }

    private void OnOpenHandler()
    {
        tabel.repositionNow = true;
        tabel.Reposition();
    }

    private AllianceFortressSlotItem GetEmptyItem()
    {
        if(emptyItems.Count > 0)
        {
            return emptyItems.Dequeue();
        }
        else
        {
            return null;
        }
    }

    private AllianceFortressSlotItem GetItem()
    {
        // The prefab is deactivated before cloning so each copy starts inactive and is then
        // activated explicitly.
        NGUITools.SetActive(this.itemPrefab.gameObject, false);
        GameObject go = Utils.DuplicateGOB(this.itemPrefab.gameObject, this.tabel.transform);
        AllianceFortressSlotItem real = go.GetComponent<AllianceFortressSlotItem>();
        NGUITools.SetActive(go, true);
        return real;
    }

    public void Clear()
    {
        for(int i = 0; i < items.Count; i++)
        {
            items[i].Clear();
            NGUITools.SetActive(items[i].gameObject, false);
            // Rows are detached before Destroy, which in Unity only takes effect at the end of the
            // frame, so a reposition in the same frame no longer counts them.
            items[i].transform.parent = null;
            GameObject.Destroy(items[i].gameObject);
        }

        Oscillator.Instance.secondEvent -= OnProcess;
        SuperDefendPayload.Instance.OnRefreshHandler = null;
        items.Clear();
    }
}
