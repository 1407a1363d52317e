using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// Lazily created singleton that holds the player's lord titles (unlocked, expiry, "new" mark) and
/// sends the title requests. Each reply's "lord_titles" table replaces the stored state and raises
/// OnLordTitleDataUpdate.
/// </summary>
public class LordTitlePayload
{
    private class TitleState
    {
        public long expireTime;
        public int unlockedStatus;
    }

    private static LordTitlePayload _instance;

    public static LordTitlePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LordTitlePayload();
            }
            return _instance;
        }
    }

    public event Action OnLordTitleDataUpdate;

    private Dictionary<long, TitleState> _titles = new Dictionary<long, TitleState>();

    /// <summary>
    /// A title is unlocked while it is held and its expiry (0 = never) has not passed.
    /// </summary>
    public bool IsAvatorLocked(long lordTitleId)
    {
        TitleState state;
        if (!_titles.TryGetValue(lordTitleId, out state))
            return true;
        return state.expireTime > 0 && state.expireTime <= NetServerTime.inst.ServerTimestamp;
    }

    public bool IsAvatorActivated(long lordTitleId)
    {
        return lordTitleId > 0 && PlayerData.inst.userData.LordTitle == lordTitleId;
    }

    public bool IsAvatorNew(long lordTitleId)
    {
        TitleState state;
        return _titles.TryGetValue(lordTitleId, out state) && state.unlockedStatus == 1 && !IsAvatorLocked(lordTitleId);
    }

    public void SetUnlockedStatus(long lordTitleId, int status)
    {
        TitleState state;
        if (_titles.TryGetValue(lordTitleId, out state) && state.unlockedStatus != status)
        {
            state.unlockedStatus = status;
            if (OnLordTitleDataUpdate != null)
                OnLordTitleDataUpdate();
        }
    }

    /// <summary>
    /// The time left on an unlocked, expiring title, e.g. " (1d 02:03:04)"; empty otherwise.
    /// </summary>
    public string GetAvatorNameTimeSuffix(long lordTitleId, bool showDays)
    {
        TitleState state;
        if (IsAvatorLocked(lordTitleId) || !_titles.TryGetValue(lordTitleId, out state) || state.expireTime <= 0)
            return string.Empty;
        long left = state.expireTime - NetServerTime.inst.ServerTimestamp;
        return " (" + Utils.FormatTime(left, showDays) + ")";
    }

    public void ActivateLordTitle(long lordTitleId, Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();
        param["uid"] = PlayerData.inst.uid;
        param["lord_title"] = lordTitleId;
        MessageHub.inst.GetPortByAction("Player:activateLordTitle").SendRequest(param, delegate(bool ret, object data)
        {
            OnReply(ret, data);
            if (callback != null)
                callback(ret, data);
        });
    }

    public void UnlockAvatorTitle(long lordTitleId, Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();
        param["uid"] = PlayerData.inst.uid;
        param["lord_title"] = lordTitleId;
        MessageHub.inst.GetPortByAction("Player:unlockLordTitle").SendRequest(param, delegate(bool ret, object data)
        {
            OnReply(ret, data);
            if (callback != null)
                callback(ret, data);
        });
    }

    private void OnReply(bool ret, object data)
    {
        Hashtable reply = data as Hashtable;
        if (ret && reply != null && reply.ContainsKey("lord_titles"))
            Decode(reply["lord_titles"] as Hashtable);
    }

    /// <summary>
    /// titles: title id -> { "expire_time", "status" } (status 1 = newly unlocked, not yet seen).
    /// </summary>
    public void Decode(Hashtable titles)
    {
        _titles.Clear();
        if (titles != null)
        {
            foreach (DictionaryEntry entry in titles)
            {
                long id;
                Hashtable row = entry.Value as Hashtable;
                if (!long.TryParse(entry.Key.ToString(), out id) || row == null)
                    continue;
                TitleState state = new TitleState();
                DatabaseTools.UpdateData(row, "expire_time", ref state.expireTime);
                DatabaseTools.UpdateData(row, "status", ref state.unlockedStatus);
                _titles[id] = state;
            }
        }
        if (OnLordTitleDataUpdate != null)
            OnLordTitleDataUpdate();
    }
}
