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

    /// <summary>
    /// How long a title lasts once unlocked, e.g. " (7d 00:00:00)"; empty for a title that never expires.
    /// </summary>
    public string GetAvatorNameFixedTimeSuffix(long lordTitleId)
    {
        LordTitleMainInfo info = ConfigManager.inst.DB_LordTitleMain.Get(lordTitleId);
        if (info == null || info.duration <= 0)
            return string.Empty;
        return " (" + Utils.FormatTime(info.duration, true) + ")";
    }

    /// <summary>
    /// How many unlock items for the title the player holds (lord_title items name their title in param_1).
    /// </summary>
    public long GetItemCountByAvator(long lordTitleId)
    {
        long count = 0;
        List<ItemStaticInfo> items = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.lord_title);
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Param1 == lordTitleId)
                count += ItemBag.Instance.GetItemCount(items[i].internalId);
        }
        return count;
    }

    /// <summary>
    /// Follows the title's link to where it is obtained.
    /// </summary>
    public void Skip2Link(long lordTitleId)
    {
        LordTitleMainInfo info = ConfigManager.inst.DB_LordTitleMain.Get(lordTitleId);
        if (info != null && !string.IsNullOrEmpty(info.link))
            LinkerHub.Instance.Distribute(info.link);
    }

    private const string AVATOR_FRAME_NAME = "LordTitleAvator";

    /// <summary>
    /// Puts the title's frame over a player portrait, depthOffset above the portrait; a portrait of
    /// a player without a (known) title shows no frame.
    /// </summary>
    public void ApplyUserAvator(UITexture portrait, long lordTitleId, int depthOffset = 1)
    {
        if (portrait == null)
            return;
        Transform frameTransform = portrait.transform.Find(AVATOR_FRAME_NAME);
        LordTitleMainInfo info = lordTitleId > 0 ? ConfigManager.inst.DB_LordTitleMain.Get(lordTitleId) : null;
        if (info == null || string.IsNullOrEmpty(info.avatorFrame))
        {
            if (frameTransform != null)
                NGUITools.SetActive(frameTransform.gameObject, false);
            return;
        }
        UITexture frame;
        if (frameTransform == null)
        {
            GameObject go = new GameObject(AVATOR_FRAME_NAME);
            go.layer = portrait.gameObject.layer;
            go.transform.parent = portrait.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            frame = go.AddComponent<UITexture>();
        }
        else
        {
            frame = frameTransform.GetComponent<UITexture>();
            NGUITools.SetActive(frameTransform.gameObject, true);
        }
        frame.width = portrait.width;
        frame.height = portrait.height;
        frame.depth = portrait.depth + depthOffset;
        MarksmanPayload.Instance.FeedMarksmanTexture(frame, info.AvatorFramePath);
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
