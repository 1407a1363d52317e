/*
 * Holds the client state for the anniversary purchase event as a lazily created singleton:
 * per-package purchase data decoded from server replies, event times set from a server table, and
 * values read from the game config and item tables. Initialize registers for the server's
 * anniversary_package push; Dispose unregisters it and resets the data and times. Every successful
 * request reply and every push goes through Decode, which refreshes AnnvIapData and then raises
 * OnAnnvIapDataUpdated, the event the dialogs listen to. The event shows from IapShowTime up to
 * EndTime, and EndTime prefers AnniversaryManager's value when that value is positive.
 */
using System;
using System.Collections;
using I2.Loc;
using UI;
using UnityEngine;

public class AnniversaryIapPayload
{
    private static AnniversaryIapPayload _instance;

    /// <summary>
    /// Created on the first read of AnnvIapData and dropped by Dispose, so the next read after
    /// Dispose yields a fresh empty instance.
    /// </summary>
    private AnniversaryIapData _annvIapData;

    /// <summary>
    /// Raised with true after every anniversary_package push, whether or not the push carried a
    /// purchase id.
    /// </summary>
    public Action<bool> OnAnnvIapBuySuccess;

    /// <summary>
    /// Raised after each Decode, once AnnvIapData already holds the new values.
    /// </summary>
    public Action OnAnnvIapDataUpdated;

    private bool _isOpen;

    /// <summary>
    /// Event times are filled only by SetTimeFromServer and reset to 0 by Dispose.
    /// </summary>
    private long _kcStartTime;
    private long _kcEndTime;
    private long _kcShowTime;
    private long _iapShowTime;
    private long _communityStartTime;
    private long _communityEndTime;

    private long _portraitStartTime;
    private long _portraitEndTime;

    public static AnniversaryIapPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AnniversaryIapPayload();
            return _instance;
        }
    }

    public AnniversaryIapData AnnvIapData
    {
        get
        {
            if (_annvIapData == null)
                _annvIapData = new AnniversaryIapData();
            return _annvIapData;
        }
    }

    public bool IsOpen
    {
        get
        {
            return _isOpen;
        }
        set
        {
            _isOpen = value;
        }
    }

    #region Anniversary Iap Main json
    public int TopupGoldNumber
    {
        get
        {
            // Read from game config on every access; the result is 0 when the key is missing.
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("anniversary_get_item_gold");
            if (info != null)
                return info.ValueInt;

            return 0;
        }
    }

    public int TopupGoldReturnNumber
    {
        get
        {
            // Same lookup rule as TopupGoldNumber, with its own config key.
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("anniversary_get_item_number");
            if (info != null)
                return info.ValueInt;

            return 0;
        }
    }

    public long NeedPropsId
    {
        get
        {
            // Resolves in two steps: the config value is an item key string, which the item table
            // turns into a numeric internalId; the result is 0 if either step finds nothing.
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("anniversary_get_item");
            if (info != null)
            {
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(info.ValueString);
                if (item != null)
                    return item.internalId;
            }

            return 0;
        }
    }

    public string PropsImagePath
    {
        get
        {
            // Depends on NeedPropsId, so an unresolved token item yields an empty path.
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(NeedPropsId);
            if (item != null)
                return item.ImagePath;

            return string.Empty;
        }
    }

    public long PropsAmount
    {
        get
        {
            // Counts the tokens held in the player's inventory table, not the claimable amount in
            // AnnvIapData.
            DB.ConsumableItemData itemData = DBManager.inst.DB_Item.Get(NeedPropsId);
            if (itemData != null)
                return itemData.quantity;

            return 0;
        }
    }

    public long StartTime
    {
        get
        {
            return IapShowTime;
        }
    }

    /// <summary>
    /// 排行榜活动，显示类活动开始时间
    /// </summary>
    public long TournamentStartTime
    {
        get
        {
            return KcStartTime;
        }
    }

    public long EndTime
    {
        get
        {
            // 弄一个动态的end_time
            if (AnniversaryManager.Instance.EndTime > 0)
                return AnniversaryManager.Instance.EndTime;

            return KcEndTime;
        }
    }

    public long TournamentShowTime
    {
        get
        {
            long showTime = KcShowTime;
            // Takes the earlier of the two times: with a show time of 1000 and a start time of 900
            // the result is 900; with a show time of 800 it stays 800.
            if (showTime > TournamentStartTime)
                return TournamentStartTime;
            return showTime;
        }
    }

    public string FormatTimeStamp(string start, string end, long replaceEndTime = 0)
    {
        GameConfigInfo timeStart = ConfigManager.inst.DB_GameConfig.GetData(start);
        GameConfigInfo timeEnd = ConfigManager.inst.DB_GameConfig.GetData(end);
        // Both config keys must exist; otherwise an empty string is returned.
        if (timeStart != null && timeEnd != null)
        {
            long startTime = Utils.DateTime2ServerTime(timeStart.ValueString);
            // A positive replaceEndTime overrides the configured end; 0 or below keeps the
            // configured end.
            long endTime = replaceEndTime > 0 ? replaceEndTime : Utils.DateTime2ServerTime(timeEnd.ValueString);
            string start_YYT = RemoveTimeYY(Utils.FormatTimeYYYYMMDD(startTime, "."));
            string end_YYT = RemoveTimeYY(Utils.FormatTimeYYYYMMDD(endTime, "."));
            // Both dates lose their year, so the result has the shape MM.DD-MM.DD.
            return string.Format("{0}-{1}", start_YYT, end_YYT);
        }

        return string.Empty;
    }
    /// <summary>
    /// Formats the same way as the config-based overload, but takes timestamps directly.
    /// </summary>
    public string FormatTimeStamp(long start, long end, long replaceEndTime = 0)
    {
        long startTime = start;
        long endTime = replaceEndTime > 0 ? replaceEndTime : end;
        string start_YYT = RemoveTimeYY(Utils.FormatTimeYYYYMMDD(startTime, "."));
        string end_YYT = RemoveTimeYY(Utils.FormatTimeYYYYMMDD(endTime, "."));
        return string.Format("{0}-{1}", start_YYT, end_YYT);
    }

    public string RemoveTimeYY(string yymmdd)
    {
        // Expects exactly three dot-separated parts and keeps the last two, so YYYY.MM.DD becomes
        // MM.DD; any other shape gives an empty string.
        string[] array = yymmdd.Split('.');
        if (array != null && array.Length == 3)
            return string.Format("{0}.{1}", array[1], array[2]);
        return string.Empty;
    }

    public long GetTimeStamp(string configTime)
    {
        // Returns 0 when the config key is missing.
        GameConfigInfo timeInfo = ConfigManager.inst.DB_GameConfig.GetData(configTime);
        if (timeInfo != null)
            return Utils.DateTime2ServerTime(timeInfo.ValueString);

        return 0;
    }
    #endregion

    #region New Mark Time
    public long KcStartTime
    {
        get
        {
            return _kcStartTime;
        }
    }

    public long KcEndTime
    {
        get
        {
            return _kcEndTime;
        }
    }

    public long KcShowTime
    {
        get
        {
            return _kcShowTime;
        }
    }

    public long IapShowTime
    {
        get
        {
            return _iapShowTime;
        }
    }

    public long CommunityStartTime
    {
        get
        {
            return _communityStartTime;
        }
    }

    public long CommunityEndTime
    {
        get
        {
            return _communityEndTime;
        }
    }

    public long PortraitStartTime
    {
        get
        {
            return _portraitStartTime;
        }
    }

    public long PortraitEndTime
    {
        get
        {
            return _portraitEndTime;
        }
    }

    public void SetTimeFromServer(Hashtable data)
    {
        if (data == null)
            return;

        // Each key is copied from the table into its backing field through
        // DatabaseTools.UpdateData; a null table changes nothing.
        DatabaseTools.UpdateData(data, "kc_start_time", ref _kcStartTime);
        DatabaseTools.UpdateData(data, "kc_end_time", ref _kcEndTime);
        DatabaseTools.UpdateData(data, "kc_show_time", ref _kcShowTime);
        DatabaseTools.UpdateData(data, "iap_show_time", ref _iapShowTime);
        DatabaseTools.UpdateData(data, "community_start_time", ref _communityStartTime);
        DatabaseTools.UpdateData(data, "community_end_time", ref _communityEndTime);
        DatabaseTools.UpdateData(data, "portrait_start_time", ref _portraitStartTime);
        DatabaseTools.UpdateData(data, "portrait_end_time", ref _portraitEndTime);
    }
    #endregion

    public bool ShouldShowAnnvIap
    {
        get
        {
            // Half-open window, from StartTime inclusive to EndTime exclusive: with a start of 100
            // and an end of 200, a time of 200 already returns false. When both times are 0, it is
            // never true for a nonnegative server time.
            return NetServerTime.inst.ServerTimestamp >= AnniversaryIapPayload.Instance.StartTime
                && NetServerTime.inst.ServerTimestamp < AnniversaryIapPayload.Instance.EndTime;
        }
    }

    public long GetIapPackageRemained(long annvIapPackageId)
    {
        // Counts reported by the server take priority; a package the server has not reported falls
        // back to its configured BuyMax, and an unknown id gives 0, which the main dialog treats
        // as sold out.
        if (AnnvIapData.PackageDict.ContainsKey(annvIapPackageId))
            return AnnvIapData.PackageDict[annvIapPackageId];

        AnniversaryIapMainInfo iapMainInfo = ConfigManager.inst.DB_AnniversaryIapMain.Get(annvIapPackageId);
        if (iapMainInfo != null)
            return iapMainInfo.BuyMax;

        return 0;
    }

    public void Initialize()
    {
        // Must run before pushes are expected; Dispose removes this same handler.
        MessageHub.inst.GetPortByAction("anniversary_package").AddEvent(AnnvPackageDataPush);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("anniversary_package").RemoveEvent(AnnvPackageDataPush);
        // IsOpen and the two event delegates are left as they are.
        _annvIapData = null;

        _kcStartTime = 0;
        _kcEndTime = 0;
        _kcShowTime = 0;
        _iapShowTime = 0;
        _communityStartTime = 0;
        _communityEndTime = 0;

        _portraitStartTime = 0;
        _portraitEndTime = 0;
    }

    private void AnnvPackageDataPush(object data)
    {
        Hashtable ht = data as Hashtable;
        // Only a push whose buy_iap_id matches a config entry shows the bind prompt and the
        // purchase success popup; a value that fails to parse leaves iapId at 0.
        if (ht != null && ht.ContainsKey("buy_iap_id"))
        {
            long iapId = 0;
            long.TryParse(ht["buy_iap_id"].ToString(), out iapId);
            AnniversaryIapMainInfo annvIapMainInfo = ConfigManager.inst.DB_AnniversaryIapMain.Get(iapId);
            if (annvIapMainInfo != null)
            {
                AccountManager.Instance.ShowBindPop();
                UIManager.inst.OpenPopup("IAPBuySuccessPopup", new IAPBuySuccessPopup.Parameter
                {
                    annvIapMainInfo = annvIapMainInfo
                });
            }
        }

        // Runs for every push, with or without a purchase id.
        Decode(ht);

        if (OnAnnvIapBuySuccess != null)
            OnAnnvIapBuySuccess.Invoke(true);
    }

    public void RequestServerData(Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);

        // With no callback, the fetch goes through SendLoader; with one, it goes through
        // SendRequest, and the callback runs whether or not the request succeeded, after any
        // decode.
        if (callback == null)
        {
            MessageHub.inst.GetPortByAction("anniversary:getPackageInfo").SendLoader(postData,
                (bool ret, object data) =>
                {
                    if (ret)
                        Decode(data as Hashtable);
                }, true, false);
        }
        else
        {
            MessageHub.inst.GetPortByAction("anniversary:getPackageInfo").SendRequest(postData,
                (bool ret, object data) =>
                {
                    if (ret)
                        Decode(data as Hashtable);
                    callback(ret, data);
                }, true);
        }
    }

    public void AnnvExchangePackage(long iapId, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        postData.Add("pid", iapId);

        MessageHub.inst.GetPortByAction("anniversary:exchangePackage").SendRequest(postData,
            (bool ret, object data) =>
            {
                // Decoding happens before the caller's callback, so the callback already sees the
                // updated AnnvIapData.
                if (ret)
                    Decode(data as Hashtable);
                if (callback != null)
                    callback(ret, data);
            }, true);
    }

    public void AnnvClaimProps(Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);

        MessageHub.inst.GetPortByAction("anniversary:claim").SendRequest(postData,
            (bool ret, object data) =>
            {
                // As in AnnvExchangePackage, data is decoded before the callback;
                // AnniversaryIapPropsPopup relies on this when it redraws after a claim.
                if (ret)
                    Decode(data as Hashtable);
                if (callback != null)
                    callback(ret, data);
            }, true);
    }

    private void Decode(Hashtable data)
    {
        AnnvIapData.Decode(data);

        if (OnAnnvIapDataUpdated != null)
            OnAnnvIapDataUpdated.Invoke();
    }
}
