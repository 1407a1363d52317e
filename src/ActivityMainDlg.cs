/*
 * Builds the event hub: it shows a grid of every current event and a rotating banner of a subset
 * of them, and it can swap the grid for festival entrance or shop panels. CreateUIData asks
 * ActivityManager which events exist, wraps each in a UI data object and sorts both lists by
 * configured priority, then end time. UpdateUI turns those lists into grid icons and banner
 * bounds. The banner asks for its items through OnAdItemInit. ActivityManager events and the
 * world-boss refresh flag trigger a reload and rebuild. OnClose unsubscribes, so the next open
 * subscribes again.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class ActivityMainDlg : UI.Dialog
{
    public IconGroup group;
    public UIScrollView scrollView;
    public LoopAD loop;
    public UILabel title;

    public ActivityFestivalShopPopup festivalShop;
    public ActivityFestivalShopEntrancePopup festivalEntrance;

    private bool init = false;

    /// <summary>
    /// Every banner item component handed to OnAdItemInit, each kept once, so OnClose can clear
    /// them all.
    /// </summary>
    private List<ActivityADItem> totalAdItems = new List<ActivityADItem>(); 

    /// <summary>
    /// Every event shown in the grid, sorted by Compare.
    /// </summary>
    private List<ActivityBaseUIData> activityData = new List<ActivityBaseUIData>();

    /// <summary>
    /// Banner subset of activityData, in the same order. Kingdom War is the one event added to the
    /// grid but never to the banner.
    /// </summary>
    private List<ActivityBaseUIData> _adActivityData = new List<ActivityBaseUIData>(); 

    /// <summary>
    /// Rebuilds both lists from scratch on each call, so events that have ended since the last
    /// build disappear.
    /// </summary>
    private void CreateUIData()
    {
        activityData.Clear();
        _adActivityData.Clear(); 

        ActivityBaseUIData data = null;

        //Kingdom War
        if (!ActivityManager.Intance.kingdomWarData.IsEmpty())
        {
            data = new KingdomWarActivityUIData();
            data.Data = ActivityManager.Intance.kingdomWarData;
            activityData.Add(data);
        }

        //PitActivity
        if (ActivityManager.Intance.pitData.IsActivityShouldOpen)
        {
            data = new PitActivityUIData();
            data.Data = ActivityManager.Intance.pitData;
            activityData.Add(data);
            _adActivityData.Add(data); 
        }

        //DKArenaActivity
        if (!ActivityManager.Intance.dkArenaActivity.IsEmpty())
        {
            data = new DKArenaActivityUIData();
            data.Data = ActivityManager.Intance.dkArenaActivity;
            activityData.Add(data);
            _adActivityData.Add(data);
        }

        //World bOSS
        if (!ActivityManager.Intance.worldBoss.IsEmpty())
        {
            data = new WorldBossActivityUIData();
            data.Data = ActivityManager.Intance.worldBoss;
            activityData.Add(data);
            _adActivityData.Add(data);
        }

        //Alliance War
        if (!ActivityManager.Intance.allianceWar.IsEmpty())
        {
            data = new AllianceWarActivityUIData();
            data.Data = ActivityManager.Intance.allianceWar;
            activityData.Add(data);
            _adActivityData.Add(data);
        }

        //Personal Activity
        if (!ActivityManager.Intance.personalData.IsEmpty())
        {
            data = new PersonalActivityUIData();
            data.Data = ActivityManager.Intance.personalData;
            // Personal events that are already finished are built but dropped from both lists; the
            // Knight block below does the same.
            if(!data.IsFinish())
            {
                activityData.Add(data);
                _adActivityData.Add(data);
            }
        }

        //Alliance Boss
        if (ActivityManager.Intance.isPortalExist)
        {
            // Alliance Boss is added on portal existence alone and gets no Data object.
            data = new AllianceBossActivityUIData();
            activityData.Add(data);
            _adActivityData.Add(data); 
        }

        //Alliance Activity
        if (ActivityManager.Intance.HadAllianceActivity())
        {
            data = new AllianceActivityUIData();
            data.Data = ActivityManager.Intance.GetRoundData(ActivityBaseData.ActivityType.AllianceActivity);
            activityData.Add(data);
            _adActivityData.Add(data); 
        }

        //TimeLimit Activity
        if (ActivityManager.Intance.HadTimeLimitActivity())
        {
            data = new TimeLimtActivityUIData();
            data.Data = ActivityManager.Intance.GetRoundData(ActivityBaseData.ActivityType.TimeLimit);
            activityData.Add(data);
            _adActivityData.Add(data); 
        }

        //Festival
        for (int i = 0; i < ActivityManager.Intance.festivals.Count; i++)
        {
            data = new FestivalActivityUIData();
            data.Data = ActivityManager.Intance.festivals[i];
            activityData.Add(data);
            _adActivityData.Add(data);
        }

        //Knight
        if (ActivityManager.Intance.knightData.isContainActivity)
        {
            data = new KnightActivityUIData();
            data.Data = ActivityManager.Intance.knightData;

            if (!data.IsFinish())
            {
                activityData.Add(data);
                _adActivityData.Add(data);
            }
        }

        activityData.Sort(Compare);
        _adActivityData.Sort(Compare); 
    }

    /// <summary>
    /// Orders by the configured priority number, smallest first, then by earlier end time. Example:
    /// priorities 1 and 3 put the 1 first; two events both at priority 2 ending at 500 and 300 put
    /// the 300 one first.
    /// </summary>
    private int Compare(ActivityBaseUIData a,ActivityBaseUIData b)
    {
        int ap = ConfigManager.inst.DB_ActivityPriority.GetPriority(a.EventKey);
        int bp = ConfigManager.inst.DB_ActivityPriority.GetPriority(b.EventKey);
        if(ap != bp)
        {
            return ap.CompareTo(bp);
        }
        else
        {
            return a.EndTime.CompareTo(b.EndTime);
        }
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        UpdateUI();
        // The flag is cleared here because UpdateUI has just rebuilt everything, so OnShow does
        // not refresh a second time.
        WorldBossActivityPayload.Instance.NeedToRefreshActivityMainDlg = false;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        
        // With no banner events the banner object is hidden and never started.
        if (_adActivityData.Count > 0)
        {
            NGUITools.SetActive(loop.gameObject, true);
            loop.StartPlay(); 
        }
        else
        {
            NGUITools.SetActive(loop.gameObject, false); 
        }

        if(WorldBossActivityPayload.Instance.NeedToRefreshActivityMainDlg)
        {
            OnRefreshHandler();
            WorldBossActivityPayload.Instance.NeedToRefreshActivityMainDlg = false; 
        }

        // Opening the hub clears the new-event marker and stores the current server time per user
        // under NEW_ACTIVITY_TIME.
        ActivityManager.Intance.HasNewActivty = false;
        PlayerPrefsEx.SetIntByUid("NEW_ACTIVITY_TIME",NetServerTime.inst.ServerTimestamp);
        // The scroll reset runs after a near-zero delay instead of at once.
        Utils.ExecuteInSecs(0.001f, () =>
        {
            scrollView.ResetPosition();
        });
    }

    /// <summary>
    /// Closes the whole dialog when no event exists at all. Otherwise it rebuilds the data, icons
    /// and banner bounds, and shows the grid in place of any festival panel.
    /// </summary>
    private void UpdateUI()
    {
        if(!ActivityManager.Intance.isActivityExist)
        {
            UIManager.inst.CloseDlg(null);

            return;
        }
        CreateUIData();

        title.text = ScriptLocalization.Get("event_center_name", true);
        
        loop.minIndex = 0;
        // With no banner events the bounds become 0 and -1.
        loop.maxIndex = _adActivityData.Count - 1;

        group.CreateIcon(GetIconData());
        Utils.ExecuteInSecs(0.001f, () =>
        {
            scrollView.ResetPosition();
            // The scroll view is switched off and on again after the position reset.
            scrollView.gameObject.SetActive(false);
            scrollView.gameObject.SetActive(true);
        });
        // This is safe to reach on every rebuild: the init flag lets handlers subscribe only once
        // per open.
        AddEventHandler();

        group.gameObject.SetActive(true);
        festivalEntrance.Hide();
        festivalShop.Hide();
    }

    /// <summary>
    /// Finds the festival's position in the banner list and points the banner at it. If the
    /// festival is not in the list, -1 is passed through unchanged.
    /// </summary>
    public void ShowFestivalEntrance(long activityId)
    {
        int selectedIndex = -1;

        for (int i = 0; i < _adActivityData.Count; i++)
        {
            if (_adActivityData[i].ActivityID == activityId)
            {
                selectedIndex = i;
                break;
            }
        }

        festivalEntrance.Show(activityId);
        loop.SetSelected(selectedIndex);
        festivalShop.Hide();
        group.gameObject.SetActive(false);
    }

    public void ShowFestvialShop(long activityId)
    {
        festivalShop.Show(activityId);
        festivalEntrance.Hide();
        group.gameObject.SetActive(false);
    }

    /// <summary>
    /// Banner callback. An index beyond the current banner data leaves the item's old content in
    /// place.
    /// </summary>
    private void OnAdItemInit(GameObject go,int index)
    {
        ActivityADItem item = go.GetComponent<ActivityADItem>();
        if(!totalAdItems.Contains(item))
        {
            totalAdItems.Add(item);
        }

        if(index < _adActivityData.Count)
        {
            item.SetData(_adActivityData[index]);
        }
    }

    /// <summary>
    /// Events whose GetNormalIconData returns null get no grid icon.
    /// </summary>
    private List<IconData> GetIconData()
    {
        var datas = new List<IconData>();
        for (int i = 0; i < activityData.Count; i++)
        {
            var temp = activityData[i];

            IconData data = temp.GetNormalIconData();
            if(data != null)
                datas.Add(temp.GetNormalIconData());
        }
        return datas;
    }

    private void AddEventHandler()
    {
        if(!init)
        {
            loop.OnItemInHandler += OnAdItemInit;
            ActivityManager.Intance.OnTimeLimitActivityFinish += OnFinishHandler;
            ActivityManager.Intance.OnActivtyRefresh += OnRefreshHandler;
            ActivityManager.Intance.OnActivityFinished += OnFinishHandler;
            init = true;
        }
    }

    /// <summary>
    /// Reloads time-limit event data, then rebuilds the whole dialog through UpdateUI.
    /// </summary>
    private void OnFinishHandler()
    {
        ActivityManager.Intance.LoadTimeLimitActivityData(UpdateUI);
    }

    private void OnNewRoundHandler()
    {

    }

    /// <summary>
    /// Goes back to the previous dialog when no event remains; otherwise it reloads and rebuilds
    /// like OnFinishHandler.
    /// </summary>
    private void OnRefreshHandler()
    {
        if (!ActivityManager.Intance.isActivityExist)
        {
            UIManager.inst.BackToPreDlg(null, null);
        }
        else
        {
            ActivityManager.Intance.LoadTimeLimitActivityData(UpdateUI);
        }
    }

    private void RemoveEventHandler()
    {
        // Resetting init lets AddEventHandler subscribe again on the next open.
        init = false;
        loop.OnItemInHandler -= OnAdItemInit;
        ActivityManager.Intance.OnTimeLimitActivityFinish -= OnFinishHandler;
        ActivityManager.Intance.OnActivtyRefresh -= OnRefreshHandler;
        ActivityManager.Intance.OnActivityFinished -= OnFinishHandler;
    }

    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg(null);
    }

    private void Clear()
    {
        group.Dispose();
        loop.Stop();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();
        Clear();
        for(int i=0;i<totalAdItems.Count;i++)
        {
            totalAdItems[i].Clear();
        }
        totalAdItems.Clear(); 
        // Leaving the hub after a finished Dragon Knight battle covers the screen with clouds,
        // then switches the game back to city mode.
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.DragonKnight && BattleManager.Instance.IsFinish)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            });

        }
    }
}
