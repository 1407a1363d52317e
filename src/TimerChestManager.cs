/*
 * Runs the timer chest: it tracks when the chest next refreshes, claims it from the server, and
 * prepares the TimerChestPopup parameter. Init must run first, because it creates the shared
 * popupParam and turns config rates into normalized weights. UpdateGrab then uses those weights to
 * pick whether the popup promotes a month card, an IAP package group or an artifact limit.
 * OpenTimerChestPopup picks that promotion, asks the server for the chest gift and opens the popup
 * when the reply arrives. While popupHiding is set, a per-frame watcher redirects the back button
 * of openingDialog so it returns to the chest popup.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UI;
using DB;

public class TimerChestManager : MonoBehaviour
{
    public class Data
    {
        public int refreshCount = 0;
        public int updateTime = 0;
    }

    public event Action<long> OnRefreshTimeChange;
    public const string MonthCardCode = "month_card";
    public const string IAPCode = "iap_package";
    public const string ArtifactLimitCode = "artifact_limit";
    /// <summary>
    /// Order matters: grabCodeSeletionsMap stores indexes into this array, and the config keys are
    /// built from these codes.
    /// </summary>
    private readonly string[] TimeChestDisplaySelections = { MonthCardCode, IAPCode, ArtifactLimitCode };

    private class TimerChestShowBICell
    {
        public string key;
        public string value;
    }

    private class TimerChestShowBIItem
    {
        public TimerChestShowBICell d_c1;
        public TimerChestShowBICell d_c2;
    }

    //reward chest
    public TimerChestAnimControler ct_anim;
    
    private long _refreshTime;
    /// <summary>
    /// The setter raises no event; only OnClaimCallback notifies OnRefreshTimeChange listeners.
    /// </summary>
    public long refreshTime
    {
        get
        {
            return _refreshTime;
        }
        private set
        {
            if(_refreshTime != value)
            {
                _refreshTime = value;
            }
        }
    }


    public void refreshChest()
    {
        refreshTime = DBManager.inst.DB_Local_TimerChest.chestUpdateTime;
    }

    /// <summary>
    /// Never negative. Example: refreshTime 1000 and server time 940 give 60, and any refreshTime
    /// at or before the server time gives 0.
    /// </summary>
    public long leftTime
    {
        get
        {
            return refreshTime > NetServerTime.inst.ServerTimestamp ? refreshTime - NetServerTime.inst.ServerTimestamp : 0;
        }
    }

    //private
    private Data data;

    //private
    private TimerChestPopup.Parameter popupParam;

    private bool hasListenGrabDataChange = false;

    /// <summary>
    /// Holds the indexes into TimeChestDisplaySelections of the selections whose configured rate is
    /// non-zero, matched position by position with selectionsRate.
    /// </summary>
    private int[] grabCodeSeletionsMap = null;
    private System.Double[] selectionsRate = null;

    /// <summary>
    /// Each package group id is repeated once per unit of its display rate, so a uniform random
    /// index gives a weighted pick.
    /// </summary>
    private string[] packageGroupIDsMap = null;

    private bool _giftUpdated;

    private bool _popupHiding = false;
    public bool popupHiding
    {
        get
        {
            return _popupHiding;
        }
        // The change guard keeps waitingPopupShow subscribed at most once. Setting true clears
        // hasSetEvent so the back button is rewired again.
        set
        {
            if(_popupHiding != value)
            {
                _popupHiding = value;
                if (value == true)
                {
                    hasSetEvent = false;
                    Oscillator.Instance.updateEvent += waitingPopupShow;
                }
                else
                {
                    Oscillator.Instance.updateEvent -= waitingPopupShow;
                }
            }
        }
    }
    private bool hasSetEvent;
    //check if last popup ui has been checked;
    //if true you can open timer chest popup
    public string openingDialog;
    /// <summary>
    /// Each frame, once openingDialog is the current dialog, its back button is rewired a single
    /// time to ReturnToTimerChest. When that dialog stops being current, the flag resets so it is
    /// rewired again when it comes back. An empty dialog stack ends the watch.
    /// </summary>
    public void waitingPopupShow(double time)
    {
        if (UIManager.inst.IsTheCurrentDialog(openingDialog) && !hasSetEvent)
        {
            Dialog dlg = UIManager.inst.GetDlg<Dialog>(openingDialog);
            if (dlg == null)
            {
                Debug.Log(openingDialog);
                return;
            }
            UIButton BT_Back = dlg.uiManagerPanel.BT_Back;
            if (BT_Back != null)
            {
                BT_Back.gameObject.SetActive(true);
                BT_Back.onClick.Clear();
                BT_Back.onClick.Add(new EventDelegate(this, "ReturnToTimerChest"));
            }
            hasSetEvent = true;
        }
        else if (!UIManager.inst.IsTheCurrentDialog(openingDialog) && hasSetEvent)
        {
            hasSetEvent = false;
        }

        if (UIManager.inst.IsDialogClear == true)
        {
            popupHiding = false;
        }
    }

    private void updatePackageGroupIDsMap()
    {
        List<IAPStorePackage> packages = IAPStorePackagePayload.Instance.GetAvailablePackages();
        int totalCount = 0;
        foreach (IAPStorePackage package in packages)
        {
            IAPPackageGroupInfo info = ConfigManager.inst.DB_IAPPackageGroup.Get(package.group.id);
            // A group with no config counts once; a rate of 0 leaves the group out. Example: group
            // A at rate 3 and B at rate 1 give [A, A, A, B], so A is chosen 3 times in 4.
            totalCount += info == null ? 1 : info.chestDisplayRate;
        }
        packageGroupIDsMap = new string[totalCount];
        int index = 0;
        foreach (IAPStorePackage package in packages)
        {
            IAPPackageGroupInfo info = ConfigManager.inst.DB_IAPPackageGroup.Get(package.group.id);
            int count =  info == null ? 1 : info.chestDisplayRate;
            for (int i = 0; i < count; ++i)
            {
                packageGroupIDsMap[index] = package.group.id;
                ++index;
            }
        }
    }

    /// <summary>
    /// Walks the cumulative weights to find the interval holding the random draw. Example: weights
    /// 0.5, 0.3, 0.2 give intervals [0,0.5), [0.5,0.8) and [0.8,1); a draw of 0.65 picks the
    /// second.
    /// </summary>
    private string getNextGrabSelection()
    {
        System.Double rate = Utils.RndRange(0f, 1f);
        System.Double left = 0, right = 0;
        DB.MonthCardData monthCard = DBManager.inst.DB_MonthCard.Get(PlayerData.inst.uid);
        for (System.Int32 i = 0; i < selectionsRate.Length; ++i)
        {
            left = right;
            right = right + selectionsRate[i];
            if (rate >= left && rate < right)
            {
                //month card should only be distributed when the player has no month card
                if (TimeChestDisplaySelections[grabCodeSeletionsMap[i]] != MonthCardCode || NetServerTime.inst.UpdateTime > monthCard.expiration_date)
                    return TimeChestDisplaySelections[grabCodeSeletionsMap[i]];
            }
        }
        // If no selection has a non-zero rate, the IAP code is returned.
        return grabCodeSeletionsMap.Length > 0 ? TimeChestDisplaySelections[grabCodeSeletionsMap[grabCodeSeletionsMap.Length - 1]] : IAPCode;
    }

    private void InitPackageInfo()
    {
        System.Double sum = 0;

        List<System.Double> rates = new List<System.Double>();
        List<System.Int32> indexes = new List<System.Int32>();
        for (int i = 0; i < TimeChestDisplaySelections.Length; ++i)
        {
            // Rates come from config keys such as "timer_chest_display_iap_package_rate"; missing
            // entries and values written as "0" or "0.0" are skipped.
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData(string.Format("timer_chest_display_{0}_rate", TimeChestDisplaySelections[i]));
            if (info != null && info.ValueString != "0" && info.ValueString != "0.0")
            {
                rates.Add(info.Value);
                indexes.Add(i);
                sum += info.Value;
            }
        }
        // Dividing by 1 when nothing was configured avoids a division by zero; the arrays are
        // empty in that case anyway.
        sum = sum == 0 ? 1 : sum;
        selectionsRate = rates.ToArray();
        grabCodeSeletionsMap = indexes.ToArray();
        // Normalizes the weights to sum to 1. Example: raw values 2, 1 and 1 become 0.5, 0.25 and
        // 0.25.
        for (int i = 0; i < selectionsRate.Length; ++i)
        {
            selectionsRate[i] /= sum;
        }
        updatePackageGroupIDsMap();
    }

    public void OnGrabDataChange()
    {
        UpdateGrab();
    }

    /// <summary>
    /// Rebuilds the group map from the current packages and refills the one shared popupParam,
    /// clearing packageGroup first so a non-IAP pick never keeps an old group.
    /// </summary>
    public TimerChestPopup.Parameter UpdateGrab()
    {
        updatePackageGroupIDsMap();
        popupParam.packageGroup = null;
        popupParam.grabCode = getNextGrabSelection();
        if (popupParam.grabCode == IAPCode && packageGroupIDsMap.Length > 0)
        {
            string pkgGrpID = packageGroupIDsMap[Utils.RndRange(0, packageGroupIDsMap.Length)];
            popupParam.packageGroup = ConfigManager.inst.DB_IAPPackageGroup.Get(pkgGrpID);
        }

        return popupParam;
    }

    /// <summary>
    /// Returns the id of the first available package in the group. Since the loop variable is kept,
    /// an unmatched group gets the last package's id, or an empty string when no packages are
    /// available.
    /// </summary>
    private string GetPackageIdByGroup(IAPPackageGroupInfo group)
    {
        if (group == null || string.IsNullOrEmpty(group.id))
        {
            return string.Empty;
        }
        string grpId = group.id;
        IAPStorePackage firstPackage = null;
        List<IAPStorePackage> packages = IAPStorePackagePayload.Instance.GetAvailablePackages();
        foreach (var pkg in packages)
        {
            firstPackage = pkg;
            if (string.Compare(firstPackage.group.id, grpId) == 0)
            {
                return firstPackage.id;
            }
        }
        return firstPackage != null ? firstPackage.id : string.Empty;
    }

    private void PushTimerChestClickBI()
    {
        TimerChestShowBIItem d = new TimerChestShowBIItem();
        d.d_c1 = new TimerChestShowBICell();
        d.d_c1.key = "grab_type";
        d.d_c1.value = popupParam.grabCode;
        d.d_c2 = new TimerChestShowBICell();
        d.d_c2.key = "package_id";
        d.d_c2.value = GetPackageIdByGroup(popupParam.packageGroup);
        
        // Serialized before the editor check, but sent only outside the editor and only when the
        // analytics SDK is installed.
        string jsonData = Utils.Object2Json(d);
        if (Application.isEditor)
            return; 
        if (Ixnelix.IxnelixSdk.Instance.IsSdkInstalled())
        {
            Ixnelix.IxnelixBi.Instance.TraceEvent("timer_chest_click", jsonData);
        }
    }

    public void Init()
    {
        if (ct_anim == null)
        {
            ct_anim = new TimerChestAnimControler();
        }

        refreshTime = DBManager.inst.DB_Local_TimerChest.chestUpdateTime;

        popupParam = new TimerChestPopup.Parameter();
        popupParam.manager = this;

        _giftUpdated = false;
        InitPackageInfo();

        // The flag stops repeated Init calls from subscribing the package change handler more than
        // once.
        if (!hasListenGrabDataChange)
        {
            IAPStorePackagePayload.Instance.OnPackageDataChanged += OnGrabDataChange;
            hasListenGrabDataChange = true;
        }
    }

    public bool isPrepare
    {
        get{
            // True only once the refresh time is strictly earlier than the server time.
            return refreshTime < NetServerTime.inst.ServerTimestamp;
        }
    }

    public void resetRefreshTime()
    {
        _giftUpdated = false;
        refreshTime = DBManager.inst.DB_Local_TimerChest.chestUpdateTime;
    }

    public void ReturnToTimerChest()
    {
        // The watcher stops before the popup opens again with the same shared parameter, and then
        // the current dialog is closed.
        popupHiding = false;
        UIManager.inst.OpenPopup("TimerChestPopup", popupParam);
        UIManager.inst.CloseDlg();
    }

    public void OpenTimerChestPopup()
    {
        UpdateGrab();
        UpdateChestGift();

        // The analytics event is sent right away, before the gift reply arrives and the popup
        // opens.
        PushTimerChestClickBI();
    }

    
    private void UpdateChestGift()
    {
        HubPort portGetChest = MessageHub.inst.GetPortByAction("Gift:getTimerChestInfo");
        portGetChest.SendRequest(Utils.Hash("uid", PlayerData.inst.uid), OnGiftUpdate);
    }

    private void OnGiftUpdate(bool result, object orgParam)
    {
        _giftUpdated = false;
        if (result)
        {
            Hashtable data = orgParam as Hashtable;
            if (data != null)
            {
                // Only the first key of the reply is read: the key is the gift item id and its
                // value is the count.
                var enumerator = data.Keys.GetEnumerator();
                if (!enumerator.MoveNext())
                    return;
                Int64 key = 0;
                Int32 value = 0;
                // The popup opens only if both the id and the count parse; otherwise nothing is
                // shown and _giftUpdated stays false.
                if (Int64.TryParse(enumerator.Current.ToString(), out key) && Int32.TryParse(data[enumerator.Current].ToString(), out value))
                {
                    popupParam.giftId = key;
                    popupParam.giftCount = value;
                    popupHiding = false;
                    UIManager.inst.OpenPopup("TimerChestPopup", popupParam);
                    _giftUpdated = true;
                }
            }
        }
    }

    public void ClaimChest()
    {
        // Does nothing before the refresh time has passed, so no request is sent early.
        if(isPrepare)
        {
            HubPort portOpenTimerChest = MessageHub.inst.GetPortByAction("Gift:openTimerChest");
            portOpenTimerChest.SendRequest(Utils.Hash("uid", PlayerData.inst.uid), OnClaimCallback);
        }
    }

    private void OnClaimCallback(bool result, object orgHt)
    {
        if (result)
        {
            Hashtable data = orgHt as Hashtable;
            if (data == null)
                return;
            var enumerator = data.Keys.GetEnumerator();
            // Opens a confirm popup for each id and count pair in the reply; entries that fail to
            // parse are skipped.
            while (enumerator.MoveNext())
            {
                Int64 key = 0;
                Int32 value = 0;
                if (Int64.TryParse(enumerator.Current.ToString(), out key) && Int32.TryParse(data[enumerator.Current].ToString(), out value))
                {
                    UIManager.inst.OpenPopup("TimerChestConfirmPopup", new TimerChestConfirmPopup.Parameter()
                    {
                        itemId = key,
                        itemCount = value,
                    });
                }
            }
            _giftUpdated = false;
        }
        // Runs on success and on failure alike, so listeners always get the refresh time reloaded
        // from the local DB.
        refreshTime = DBManager.inst.DB_Local_TimerChest.chestUpdateTime;
        if (OnRefreshTimeChange != null)
        {
            OnRefreshTimeChange(refreshTime);
        }
    }

    public void OnDataChanged(long uid)
    {
        // Updates for other users are ignored; the refresh time comes from user data here, not
        // from the local chest DB.
        if (uid == PlayerData.inst.uid)
            refreshTime = PlayerData.inst.userData.timeChestUpdateTime;
    }
}
