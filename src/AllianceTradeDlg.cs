/*
 * Runs the alliance trade dialog, which has a requests tab, where members ask for resources, and a
 * members tab grouped by rank, from which resources can be sent. OnShow refreshes alliance member
 * info from the server; InitializePage then shows either the join prompt or the tabbed page, and
 * the tabs and resource buttons are set up only if the city has a marketplace. The request list is
 * rebuilt from the alliance trade data whenever help-request or cancel messages arrive, after the
 * player's own request, or when a row's countdown ends. While the player is in an alliance, Update
 * polls online status every five seconds and passes each result to the member headers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using System;

public class AllianceTradeDlg : Dialog
{
    public GameObject mRequestsPage;
    public GameObject mMembersPage;
    public PageTabsMonitor mTabs;
    public GameObject mRequestItem;
    public GameObject mRequestBadge;
    public UIScrollView mRequestScrollView;
    public UITable mRequestTable;
    public GameObject mRequestBoxNormal;
    public GameObject mRequestBoxUsed;
    public GameObject mNoRequests;
    public PageTabsMonitor mRequestType;
    public UIButton mRequestBtn;
    public GameObject mMembersCompressed;
    public GameObject mMembersExpanded;
    public UIScrollView mMembersScrollView;
    public UITable mMemberTable;
    public UIWidget mMemberContainer;
    public AllianceHighLordPanel mHighLordPanel;
    public AllianceHighLordPanel mTempHighLordPanel;
    public GameObject mJoinPanel;
    public GameObject mPagePanel;

    /// <summary>
    /// Per-rank expand flags; InitializePage resets them to collapsed, and OnExpandRank and
    /// OnCollapseRank toggle them before rebuilding the member list.
    /// </summary>
    private bool m_ShowDuke = false;
    private bool m_ShowBaron = false;
    private bool m_ShowKnight = false;
    private bool m_ShowVassal = false;

    /// <summary>
    /// Request rows created by RefreshRequests and destroyed by ClearData.
    /// </summary>
    private List<GameObject> m_RequestList = new List<GameObject>();
    /// <summary>
    /// Member headers currently shown; each receives online-status results in Update and is
    /// destroyed by ClearMembers.
    /// </summary>
    private List<IOnlineUpdateable> m_MemberList = new List<IOnlineUpdateable>();
    /// <summary>
    /// Reused buffer of member channel IDs sent with each online-status query.
    /// </summary>
    private List<long> m_ChannelList = new List<long>();

    /// <summary>
    /// Written by the online-users callback and consumed and reset to null by Update; while it is
    /// non-null, the poll timer stops counting.
    /// </summary>
    private List<long> m_Result = null;
    private float m_OnlineUpdateTime = 0f;

    /// <summary>
    /// Polling cycle: time accumulates until five seconds have passed, then a query is sent for all
    /// member channels. When the callback has stored a result, the next frame applies it to every
    /// header and clears it, which restarts the timer.
    /// </summary>
    void Update()
    {
        if (PlayerData.inst.allianceId != 0)
        {
            if (m_Result == null)
            {
                m_OnlineUpdateTime += Time.deltaTime;
                if (m_OnlineUpdateTime >= 5.0f)
                {
                    m_OnlineUpdateTime = 0.0f;
                    AllianceData a = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
                    AllianceMembersContainer container = a.members;
                    // Send a request.
                    m_ChannelList.Clear();
                    // Each member's user record supplies the channel ID used by the push service.
                    foreach (var kvp in container.datas)
                    {
                        UserData user = DBManager.inst.DB_User.Get(kvp.Value.uid);
                        m_ChannelList.Add(user.channelId);
                    }
                    PushManager.inst.GetOnlineUsers(m_ChannelList, GetOnlineUsersCallback);
                }
            }
            else
            {
                for (int i = 0, count = m_MemberList.Count; i < count; ++i)
                {
                    m_MemberList[i].UpdateOnlineStatus(m_Result);
                }
                m_Result = null;
            }
        }
    }

    void GetOnlineUsersCallback(List<long> result)
    {
        m_Result = result;
    }

    /// <summary>
    /// Subscribes to trade help request and cancel messages; OnFinalize removes the same two
    /// handlers.
    /// </summary>
    public override void OnCreate(UIControler.UIParameter orgParam = null)
    {
        if (mRequestBtn != null)
        {
            mRequestBtn.isEnabled = true;
        }

        MessageHub.inst.GetPortByAction("alliance_trade_help_request").AddEvent(OnReceiveRequest);
        MessageHub.inst.GetPortByAction("alliance_trade_help_cancel").AddEvent(OnCancelRequest);
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        MessageHub.inst.GetPortByAction("alliance_trade_help_request").RemoveEvent(OnReceiveRequest);
        MessageHub.inst.GetPortByAction("alliance_trade_help_cancel").RemoveEvent(OnCancelRequest);
    }

    /// <summary>
    /// Both panels are hidden until the member info reply arrives, so InitializePage decides which
    /// one to show from fresh alliance data.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        mRequestBadge.SetActive(false);
        mJoinPanel.SetActive(false);
        mPagePanel.SetActive(false);

        Hashtable postData = new Hashtable();
        postData["alliance_id"] = PlayerData.inst.allianceId;
        
        MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData, (bool ret, object data) =>
        {
            InitializePage();
        },true);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    /// <summary>
    /// With no alliance, only the join panel is shown. Without a marketplace, the page panel is
    /// shown but the tabs, requests and resource buttons are left untouched.
    /// </summary>
    void InitializePage()
    {
        if (PlayerData.inst.allianceId == 0)
        {
            mJoinPanel.SetActive(true);
            mPagePanel.SetActive(false);
        }
        else
        {
            mJoinPanel.SetActive(false);
            mPagePanel.SetActive(true);
            //First check if they have a Market place.
            if (CityManager.inst.GetHighestBuildingLevelFor("marketplace") > 0)
            {
                
                mRequestBadge.SetActive(false);
                // The handler is removed before it is added so that repeated initialization does
                // not subscribe it twice.
                mTabs.onTabSelected -= OnTabSelected;
                mTabs.onTabSelected += OnTabSelected;
                mTabs.SetCurrentTab(0);
                RefreshRequests();

                // Setting the timer to the five-second threshold makes the first online-status
                // query go out on the next Update.
                m_OnlineUpdateTime = 5.0f;
                m_ShowDuke = false;
                m_ShowBaron = false;
                m_ShowKnight = false;
                m_ShowVassal = false;

                // Set Unlock by stronghold level
                int level = 0;
                int level1 = 0;
                int level2 = 10;
                int level3 = 15;
                GameConfigInfo config = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_food");
                if (config != null)
                    level = config.ValueInt;
                config = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_wood");
                if (config != null)
                    level1 = config.ValueInt;
                config = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_ore");
                if (config != null)
                    level2 = config.ValueInt;
                config = ConfigManager.inst.DB_GameConfig.GetData("stronghold_level_unlock_silver");
                if (config != null)
                    level3 = config.ValueInt;

                // The highest threshold reached picks the argument. With the defaults, stronghold
                // level 12 meets ore's 10 but not silver's 15, so 3 is passed; level 15 or more
                // passes 4.
                if (PlayerData.inst.CityData.mStronghold.mLevel >= level3)
                    mRequestType.ShowButton(4);
                else if (PlayerData.inst.CityData.mStronghold.mLevel >= level2)
                    mRequestType.ShowButton(3);
                else if (PlayerData.inst.CityData.mStronghold.mLevel >= level1)
                    mRequestType.ShowButton(2);
                else if (PlayerData.inst.CityData.mStronghold.mLevel >= level)
                    mRequestType.ShowButton(1);

            }
        }
    }

    public void OnJoin()
    {
        UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg");
    }

    void OnReceiveRequest(object data)
    {
        RefreshRequests();
    }

    void OnCancelRequest(object data)
    {
        RefreshRequests();
    }

    /// <summary>
    /// Detaches each row before destroying it so the table does not include it in the next
    /// reposition, because Destroy only takes effect at the end of the frame.
    /// </summary>
    void ClearData()
    {
        foreach (var g in m_RequestList)
        {
            g.transform.parent = null;
            GameObject.Destroy(g);
        }
        m_RequestList.Clear();
    }

    /// <summary>
    /// Rebuilds every row from the alliance trade data. Rows for the player's own requests are
    /// counted in unreadRequests and all others in totalRequest; the box variant follows the
    /// player's own count, while the badge and its number follow the others.
    /// </summary>
    public void RefreshRequests()
    {
        ClearData();

        int unreadRequests = 0;
        int totalRequest = 0;

        AllianceData alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        foreach (var data in alliance.trades.datas.Values)
        {
            long id = data.identifier.jobId;
            long uid = data.identifier.uid;
            string type = data.resourceClass;
            long expire = data.expireTime;
            // Remaining time in server seconds; for example, an expiry of 1000 at server time 940
            // leaves 60 for the row countdown.
            long timeLeft = expire - NetServerTime.inst.ServerTimestamp;

            // Ignore expired requests
            if (timeLeft <= 0)
                continue;

            GameObject go = Utils.DuplicateGOB(mRequestItem);
            go.SetActive(true);
            m_RequestList.Add(go);

            // Resource classes not listed here fall back to food.
            CityManager.ResourceTypes resType = CityManager.ResourceTypes.FOOD;
            switch (type)
            {
                case "food":
                    resType = CityManager.ResourceTypes.FOOD;
                    break;
                case "wood":
                    resType = CityManager.ResourceTypes.WOOD;
                    break;
                case "silver":
                    resType = CityManager.ResourceTypes.SILVER;
                    break;
                case "ore":
                    resType = CityManager.ResourceTypes.ORE;
                    break;
            }

            // An exception while filling the row is caught, and the row still stays in the list
            // and in the counts.
            try
            {
                UserData lord = DBManager.inst.DB_User.Get(uid);
                CityData city = DBManager.inst.DB_City.GetByUid(uid);
                go.GetComponent<AllianceTradeRequestItem>().SetDetails(id, uid, lord.userName, lord.PortraitIconPath, lord.Icon, lord.LordTitle, (int)lord.power, resType, timeLeft, city.cityLocation);
            }
            catch
            {
            }
            if (uid == PlayerData.inst.uid)
            {
                unreadRequests++;
            }
            else
            {
                totalRequest++;
            }
        }

        mRequestTable.Reposition();
        mRequestScrollView.ResetPosition();

        mRequestBoxNormal.SetActive(unreadRequests == 0);
        mRequestBoxUsed.SetActive(unreadRequests > 0);
        mRequestBadge.SetActive(totalRequest > 0);
        mNoRequests.SetActive((unreadRequests + totalRequest) == 0);

        // The badge text is set even when the badge is hidden, so it is correct when it next
        // appears.
        SetRequestBadgeLabel(totalRequest.ToString());
    }

    void SetRequestBadgeLabel(string text)
    {
        UILabel[] labels = mRequestBadge.GetComponentsInChildren<UILabel>(true);
        if (labels.Length > 0)
        {
            labels[0].text = text;
        }
    }

    /// <summary>
    /// Selecting tab 0 hides the members page, so a later return to tab 1 passes the activeSelf
    /// check in ShowMemberPage and rebuilds the members.
    /// </summary>
    public void OnTabSelected(int index)
    {
        switch (index)
        {
            default:
                break;
            case 0:
                mRequestsPage.SetActive(true);
                mMembersPage.SetActive(false);
                RefreshRequests();
                break;
            case 1:
                mRequestsPage.SetActive(false);
                ShowMemberPage();
                break;
        }
    }

    /// <summary>
    /// Runs only when the members page is hidden, so re-selecting an open members tab does not
    /// reload. The headers are built only if the member info request succeeds.
    /// </summary>
    void ShowMemberPage()
    {
        if (mMembersPage.activeSelf == false)
        {
            mMembersPage.SetActive(true);
            mHighLordPanel.gameObject.SetActive(false);
            mTempHighLordPanel.gameObject.SetActive(false);
            ClearMembers();

            Hashtable postData = new Hashtable();
            postData["alliance_id"] = PlayerData.inst.allianceId;
            MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData, (bool ret, object data) =>
            {
                if (ret)
                {
                    RefreshMembers();
                }
            },true);
        }
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.BackToPreDlg();
    }

    /// <summary>
    /// Selections 0 to 3 map to food, wood, ore and silver, the same order as the stronghold unlock
    /// checks; any other selection sends food.
    /// </summary>
    public void OnRequestBtnPressed()
    {
        string resource = "food";
        switch (mRequestType.selection)
        {
            default:
                break;
            case 0:
                resource = "food";
                break;
            case 1:
                resource = "wood";
                break;
            case 2:
                resource = "ore";
                break;
            case 3:
                resource = "silver";
                break;
        }

        Hashtable postData = Utils.Hash("class", resource);
        MessageHub.inst.GetPortByAction("Alliance:askForTradeHelp").SendRequest(postData, RequestCallback,true);
    }

    /// <summary>
    /// When the reply carries a job_id whose job data includes a class, the matching localized
    /// resource key is posted to chat; an unlisted class posts an empty key. The request list is
    /// refreshed in every case.
    /// </summary>
    void RequestCallback(bool result, object orgData)
    {
        Hashtable data;
        DatabaseTools.CheckAndParseOrgData(orgData, out data);
        Debug.Log(Utils.Object2Json(orgData));
        if (data.ContainsKey("job_id"))
        {
            long jobID = 0;
            if (long.TryParse(data["job_id"].ToString(), out jobID))
            {
                JobHandle handle = JobManager.Instance.GetJob(jobID);
                if (handle != null)
                {
                    Debug.Log("Job" + Utils.Object2Json(handle.Data));
                    Hashtable orgCommand = handle.Data as Hashtable;
                    if (orgCommand != null)
                    {
                        if (orgCommand.ContainsKey("class"))
                        {
                            string keyItem = string.Empty;
                            switch (orgCommand["class"].ToString())
                            {
                                case "food":
                                    keyItem = "id_food";
                                    break;
                                case "wood":
                                    keyItem = "id_wood";
                                    break;
                                case "ore":
                                    keyItem = "id_ore";
                                    break;
                                case "silver":
                                    keyItem = "id_silver";
                                    break;
                            }
                            ChatMessageManager.SendTradeMessage(keyItem);
                        }
                    }
                }
            }
        }
        RefreshRequests();
    }

    void ClearMembers()
    {
        foreach (var member in m_MemberList)
        {
            member.gameObject.transform.parent = null;
            GameObject.Destroy(member.gameObject);
        }
        m_MemberList.Clear();
    }

    /// <summary>
    /// Removes the old headers at once, then builds the new ones 0.1 seconds later. The high lord
    /// panel is filled before the rank counts are computed.
    /// </summary>
    void RefreshMembers()
    {
        ClearMembers();

        int totalDukes = 0;
        int totalBarons = 0;
        int totalKnights = 0;
        int totalVassels = 0;
        int total;

        int onlineDukes = 0;
        int onlineBarons = 0;
        int onlineKnights = 0;
        int onlineVassals = 0;
        int online;

        AllianceData alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        // Load Highlord data
        AllianceMemberData highlord = alliance.GetHighLord();
        mHighLordPanel.SetDetails(highlord, SendMemberHelp);
        // Load Temp highlord data
        AllianceMemberData tmphighlord = alliance.GetTempHighLord();

        //Calculate the amount of members in each group.
        AllianceUtilities.CalculateMembers(alliance, out totalDukes, out totalBarons, out totalKnights, out totalVassels, out total, out onlineDukes, out onlineBarons, out onlineKnights, out onlineVassals, out online);

        // Headers are stacked downward from y = 0 in the order duke, baron, knight, vassal. For
        // example, with headers 60 high and no knights, the rows sit at 0, -60 and -120, and the
        // vassal row takes the knights' place.
        Utils.ExecuteInSecs(0.1f, () =>
        {
            float y = 0f;
            y = DisplayRank((int)AllianceManager.Rank.DUKE, y, m_ShowDuke, onlineDukes, totalDukes);
            y = DisplayRank((int)AllianceManager.Rank.BARON, y, m_ShowBaron, onlineBarons, totalBarons);
            y = DisplayRank((int)AllianceManager.Rank.KNIGHT, y, m_ShowKnight, onlineKnights, totalKnights);
            y = DisplayRank((int)AllianceManager.Rank.VASSAL, y, m_ShowVassal, onlineVassals, totalVassels);
            mMemberTable.Reposition();
            mMembersScrollView.ResetPosition();
        });
    }

    /// <summary>
    /// Ranks with no members add no header and leave the offset unchanged. Otherwise the method
    /// adds a compressed or expanded header at ypos and returns ypos minus that header's height for
    /// the next rank.
    /// </summary>
    float DisplayRank(int title, float ypos, bool bExpand, int online, int total)
    {
        if (total == 0)
            return ypos;

        if (!bExpand)
        {
            GameObject subContainer = Utils.DuplicateGOB(mMembersCompressed);
            AllianceMemberHeader header = subContainer.GetComponent<AllianceMemberHeader>();
            m_MemberList.Add(header);
            header.SetDetails(PlayerData.inst.allianceData, title, online, total);
            header.gameObject.SetActive(true);
            Utils.SetLPY(header.gameObject, ypos);
            Utils.SetLPX(header.gameObject, 0);
            ypos -= header.GetComponent<UIWidget>().height;
        }
        else
        {
            GameObject subContainer = Utils.DuplicateGOB(mMembersExpanded);
            AllianceMemberHeaderExpanded header = subContainer.GetComponent<AllianceMemberHeaderExpanded>();
            m_MemberList.Add(header);
            header.SetDetails(PlayerData.inst.allianceData, title, online, total, SendMemberHelp);
            header.gameObject.SetActive(true);
            Utils.SetLPY(header.gameObject, ypos);
            Utils.SetLPX(header.gameObject, 0);       
            ypos -= header.GetComponent<UIWidget>().height;
        }
        return ypos;
    }

    public void OnExpandRank()
    {
        // The expand button carries the compressed header component itself.
        AllianceMemberHeader header = UIButton.current.GetComponent<AllianceMemberHeader>();
        switch (header.title)
        {
            case (int)AllianceManager.Rank.DUKE:
                m_ShowDuke = true;
                break;
            case (int)AllianceManager.Rank.BARON:
                m_ShowBaron = true;
                break;
            case (int)AllianceManager.Rank.KNIGHT:
                m_ShowKnight = true;
                break;
            case (int)AllianceManager.Rank.VASSAL:
                m_ShowVassal = true;
                break;
        }
        RefreshMembers();
    }

    public void OnCollapseRank()
    {
        // On an expanded header, the collapse button is a child, so the header component is read
        // from the button's parent.
        AllianceMemberHeaderExpanded header = UIButton.current.transform.parent.gameObject.GetComponent<AllianceMemberHeaderExpanded>();
        switch (header.title)
        {
            case (int)AllianceManager.Rank.DUKE:
                m_ShowDuke = false;
                break;
            case (int)AllianceManager.Rank.BARON:
                m_ShowBaron = false;
                break;
            case (int)AllianceManager.Rank.KNIGHT:
                m_ShowKnight = false;
                break;
            case (int)AllianceManager.Rank.VASSAL:
                m_ShowVassal = false;
                break;
        }
        RefreshMembers();
    }

    /// <summary>
    /// Opens the send-resources popup for a member. The marketplace level is raised to at least 1
    /// so the building config lookup has a row even without a marketplace. The tax is rounded to
    /// two decimals, and the load cap comes from the marketplace's first benefit value through the
    /// trade-capacity calculation.
    /// </summary>
    void SendMemberHelp(AllianceMemberData member)
    {
        int marketplaceLVL = CityManager.inst.GetHighestBuildingLevelFor("marketplace");
        if (marketplaceLVL < 1)
            marketplaceLVL = 1;
        
        BuildingInfo info = ConfigManager.inst.DB_Building.GetData("marketplace", marketplaceLVL);
        
        CityData city = DBManager.inst.DB_City.GetByUid(member.uid);

        AllianceSendResources.Parameter param = new AllianceSendResources.Parameter();
        param.Uid = member.uid;

        float tem = ConfigManager.inst.DB_BenefitCalc.GetFinalData(0, "calc_tradetax");
        param.TaxPercent = Math.Round(tem, 2); //Map the benefits calc for Broker Fee here
        
        param.MaxResourceLoad = ConfigManager.inst.DB_BenefitCalc.GetFinalData((int)info.Benefit_Value_1, "calc_trade_capacity");
        param.TargetLocation = city.cityLocation;

        UIManager.inst.OpenPopup("AllianceSendTradePopup", param);
    }
}
