/*
 * Lists alliances the player can join, either server-recommended or matching a name search, and
 * loads further pages when the list is pulled past its end. SendRequestToServer resets paging and
 * destroys the rows when the mode changes or a clear is forced, then sends the recommend or search
 * request; a non-empty response is only stored in m_ServerData, and an empty one updates the
 * not-found view at once. Update adds that buffered page once the
 * scroll view has settled, creating one renderer per alliance ID, and the drag-end handler asks
 * for the next page. The dialog also shows the create-alliance button that fits the player's city
 * level and a badge counting the player's invites and applications.
 */
using UnityEngine;
using System.Collections;
using UI;
using System.Collections.Generic;
using DB;

public class AllianceJoinDlg : Dialog
{
    #region UI
    public UIInput m_SearchInput;
    public UIViewport m_Viewport;
    public UIGrid m_Grid;
    public UIScrollView m_ScrollView;
    public GameObject m_AllianceItemPrefab;
    public GameObject m_NoAllianceFound;
    public UIButton m_CreateButton;
    public UIButton m_CreateGoldButton;
    public UILabel m_GoldTip;
    public GameObject m_Badge;
    public UILabel m_BadgeCount;
    public GameObject m_Loading;
    public UILabel m_price;
    #endregion

    /// <summary>
    /// Randomize is what an empty search becomes and sends the same recommend request as Recommend;
    /// Unknown matches no request and is used to clear on close.
    /// </summary>
    enum SearchMode
    {
        Unknown = 0,
        Recommend,
        Randomize,
        Search,
    }

    SearchMode m_SearchMode = SearchMode.Unknown;
    /// <summary>
    /// Starts at 1 and grows only when a response brings a non-empty list, so a value above 2 means
    /// at least two pages have been added.
    /// </summary>
    int m_CurrentPage = 1;
    /// <summary>
    /// m_Offset, m_LanguageType and m_Paging are copied from each recommend response and sent back
    /// with the next request; ClearData restores them to 0, 1 and true.
    /// </summary>
    long m_Offset = 0;
    long m_LanguageType = 1;
    bool m_Paging = true;
    /// <summary>
    /// True for a fresh list so the scroll view jumps back to its start; paging from a drag sets it
    /// false so the view stays where it is.
    /// </summary>
    bool m_ShouldResetPosition = false;
    /// <summary>
    /// The latest page from the server, held until Update can add it while the scroll view is at
    /// rest; null when nothing is pending.
    /// </summary>
    System.Collections.ArrayList m_ServerData = null;
    /// <summary>
    /// Advanced by ClearData; a response is used only if no clear happened after its request.
    /// </summary>
    int m_RequestSerial = 0;
    TweenPosition m_Tween;

    /// <summary>
    /// Keyed by alliance ID, so an alliance that comes back on a later page is not added twice.
    /// </summary>
    Dictionary<long, AllianceSearchItemRenderer> m_ItemDict = new Dictionary<long, AllianceSearchItemRenderer>();

    #region Private Functions.

    void StopTween()
    {
        if (m_Tween)
        {
            m_Tween.enabled = false;
            m_Tween = null;
        }
    }

    void StartTween()
    {
        StopTween();
        // Slides the grid 380 units up over half a second to bring the new rows into view;
        // starting a drag stops it.
        m_Tween = TweenPosition.Begin(m_Grid.gameObject, 0.5f, m_Grid.transform.localPosition + new Vector3(0, 380, 0));
    }


    void SendRequestToServer(SearchMode searchMode, bool forceClear)
    {
        // Switching between recommend and search, or a forced clear, restarts from page 1 with an
        // empty list; the same mode without force appends.
        if (m_SearchMode != searchMode || forceClear)
        {
            ClearData();
        }
        m_SearchMode = searchMode;

        switch (m_SearchMode)
        {
            case SearchMode.Randomize:
            case SearchMode.Recommend:
                {
                    RecommendAlliance();
                }
                break;
            case SearchMode.Search:
                {
                    SearchAlliance();
                }
                break;
        }
    }

    void RecommendAlliance()
    {
        // Once the server reports no more pages, recommend requests are skipped until ClearData
        // sets m_Paging back to true.
        if (!m_Paging)
            return;

        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data["lang"] = Language.Instance.GetAllianceLanguage();
        data["offset"] = m_Offset;
        data["lang_type"] = m_LanguageType;
        data["page"] = m_CurrentPage;
        int serial = m_RequestSerial;
        MessageHub.inst.GetPortByAction("Alliance:recommendAllianceList").SendRequest(data, (ret, orgData) =>
            {
                if (serial != m_RequestSerial)
                    return;
                System.Collections.Hashtable hash = orgData as System.Collections.Hashtable;
                if (hash != null)
                {
                    var arr = hash["list"] as System.Collections.ArrayList;
                    // A missing or empty list leaves the page number unchanged and buffers
                    // nothing, so the next drag asks for the same page again.
                    if (arr != null && arr.Count > 0)
                    {
                        m_CurrentPage++;
                        m_ServerData = arr;
                    }
                    else
                    {
                        EndSendRequest();
                    }

                    DatabaseTools.UpdateData(hash, "paging", ref m_Paging);
                    DatabaseTools.UpdateData(hash, "offset", ref m_Offset);
                    DatabaseTools.UpdateData(hash, "lang_type", ref m_LanguageType);
                }
            }, true);
    }

    private void SearchAlliance()
    {
        // Search requests have no paging check; they stop adding rows only when the server answers
        // with an empty list.
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data["context"] = m_SearchInput.value;
        data["page"] = m_CurrentPage;
        int serial = m_RequestSerial;
        MessageHub.inst.GetPortByAction("Alliance:searchAllianceByUser").SendRequest(data, (ret, orgData) =>
            {
                if (serial != m_RequestSerial)
                    return;
                var arr = orgData as System.Collections.ArrayList;
                if (arr != null && arr.Count > 0)
                {
                    m_CurrentPage++;
                    m_ServerData = arr;
                }
                else
                {
                    EndSendRequest();
                }
            }, true);
    }

    void EndSendRequest()
    {
        // With no rows the "no alliance found" object takes the viewport's place, and the drag
        // cameras work only from 5 rows up.
        bool empty = m_ItemDict.Count == 0;
        m_NoAllianceFound.SetActive(empty);
        m_Viewport.gameObject.SetActive(!empty);

        bool suitableForDraging = m_ItemDict.Count >= 5;
        var dragCameras = m_Grid.GetComponentsInChildren<UIDragCamera>();
        foreach (var dragCamera in dragCameras)
        {
            dragCamera.enabled = suitableForDraging;
        }
    }

    #endregion

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        m_Loading.SetActive(false);
        m_Viewport.sourceCamera = UIManager.inst.ui2DCamera;
        m_Viewport.gameObject.SetActive(false);

        m_SearchInput.defaultText = I2.Loc.ScriptLocalization.Get("alliance_search_placeholder");
        m_SearchInput.value = string.Empty;

        m_ShouldResetPosition = true;
        SendRequestToServer(SearchMode.Recommend, true);

        var ABData = DBManager.inst.DB_Stats.Get("alliance_join");

        // In the Second A/B variant the B popup opens every time this dialog opens while the
        // "alliance_join" stat is missing; otherwise the standard popup opens at most once per
        // session through its static Displayed flag.
        if (TutorialManager.Instance.EarlyGoalType == TutorialManager.ABTestType.Second)
        {
            if (ABData == null)
            {
                UIManager.inst.OpenPopup("Alliance/AllianceJoinBPopup", null);
            }
        }
        else
        {
            if (ABData == null && AllianceJoinPopup.Displayed == false)
            {
                AllianceJoinPopup.Displayed = true;
                UIManager.inst.OpenPopup("Alliance/AllianceJoinPopup", null);
            }
        }

        m_ScrollView.onDragStarted += OnStartDragging;
        m_ScrollView.onDragFinished += OnStopDragging;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Unknown matches no request case, so this only clears the rows and the paging state.
        SendRequestToServer(SearchMode.Unknown, true);

        m_ScrollView.onDragStarted -= OnStartDragging;
        m_ScrollView.onDragFinished -= OnStopDragging;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Existing rows are redrawn on every show, since their state may have changed while the
        // dialog was hidden.
        foreach (var item in m_ItemDict.Values)
        {
            item.UpdateUI();
        }
        Reposition();

        UpdateCreateButton();
        DBManager.inst.DB_City.onDataChanged += OnCityDataChanged;
        DBManager.inst.DB_AllianceInviteApply.onDataChanged += OnInviteApplyChanged;
        AllianceManager.Instance.onPushAcceptApply += OnAcceptApply;

        UpdateBadgeCount(PlayerData.inst.uid);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        DBManager.inst.DB_City.onDataChanged -= OnCityDataChanged;
        DBManager.inst.DB_AllianceInviteApply.onDataChanged -= OnInviteApplyChanged;
        AllianceManager.Instance.onPushAcceptApply -= OnAcceptApply;
    }

    private void OnAcceptApply(object data)
    {
        UIManager.inst.CloseDlg();
    }

    public void OnSearchBtnPressed()
    {
        m_ShouldResetPosition = true;
        var value = m_SearchInput.value;
        if (value.Length == 0)
        {
            SendRequestToServer(SearchMode.Randomize, true);
        }
        else
        {
            SendRequestToServer(SearchMode.Search, true);
        }
    }

    void OnInviteApplyChanged(long uid, long allianceId)
    {
        if (PlayerData.inst.uid == uid)
        {
            UpdateBadgeCount(uid);
        }
    }

    void OnCityDataChanged(long cityId)
    {
        if (cityId == PlayerData.inst.cityId)
        {
            UpdateCreateButton();
        }
    }

    void UpdateBadgeCount(long uid)
    {
        var infoList = DBManager.inst.DB_AllianceInviteApply.GetDataByUid(uid);
        m_Badge.SetActive(infoList.Count > 0);
        m_BadgeCount.text = infoList.Count.ToString();
    }

    void UpdateCreateButton()
    {
        var cityData = PlayerData.inst.playerCityData;
        // City level 6 or above shows the free create button; lower levels show the gold button
        // and tip, with the price label set to 200.
        bool hasCreated = cityData.level >= 6;
        m_CreateButton.gameObject.SetActive(hasCreated);
        m_CreateGoldButton.gameObject.SetActive(!hasCreated);
        m_GoldTip.gameObject.SetActive(!hasCreated);

        Utils.SetPriceToLabel(m_price, 200);
    }

    void ClearData()
    {
        m_CurrentPage = 1;
        m_Paging = true;
        m_Offset = 0;
        m_LanguageType = 1;
        m_ServerData = null;
        m_RequestSerial++;

        foreach (AllianceSearchItemRenderer item in m_ItemDict.Values)
        {
            // Rows are detached before Destroy, which takes effect later in the frame, so a
            // following grid reposition no longer counts them.
            item.transform.parent = null;
            Destroy(item.gameObject);
        }

        m_ItemDict.Clear();
    }

    void AddItem(AllianceSearchItemData itemData)
    {
        // An alliance ID already in the list is ignored.
        if (!m_ItemDict.ContainsKey(itemData.allianceID))
        {
            GameObject itemGO = Utils.DuplicateGOB(m_AllianceItemPrefab);
            itemGO.SetActive(true);
            AllianceSearchItemRenderer item = itemGO.GetComponent<AllianceSearchItemRenderer>();
            item.SetData(itemData);
            m_ItemDict.Add(itemData.allianceID, item);
        }
    }

    void Reposition()
    {
        m_Grid.Reposition();
        m_Grid.transform.localPosition = Vector3.zero;
    }

    void ResetPosition()
    {
        if (m_ShouldResetPosition)
            m_ScrollView.ResetPosition();
    }

    void UpdateItemList(System.Collections.ArrayList data)
    {
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                AllianceSearchItemData itemData = new AllianceSearchItemData();
                itemData.Decode(data[i]);
                AddItem(itemData);
            }

            Reposition();
            ResetPosition();

            // From the second appended page on (page counter 3 or more), the grid slides up to
            // reveal the new rows.
            if (m_CurrentPage > 2)
            {
                StartTween();
            }
        }
    }

    void OnStopDragging()
    {
        var bds = m_ScrollView.bounds;
        var constraint = m_ScrollView.panel.CalculateConstrainOffset(bds.min, bds.max);

        // The next page is requested only when a drag ends with the constrain offset at -200 or
        // below, that is, the content pulled at least 200 units past its bound.
        if (constraint.y <= -200)
        {
            m_ShouldResetPosition = false;
            switch (m_SearchMode)
            {
                case SearchMode.Recommend:
                case SearchMode.Randomize:
                case SearchMode.Search:
                    SendRequestToServer(m_SearchMode, false);
                    break;
            }
        }
    }

    void OnStartDragging()
    {
        StopTween();
    }

    void Update()
    {
        var bds = m_ScrollView.bounds;
        var constraint = m_ScrollView.panel.CalculateConstrainOffset(bds.min, bds.max);

        if (!m_ScrollView.canMoveHorizontally)
        {
            constraint.x = 0;
        }
        if (!m_ScrollView.canMoveVertically)
        {
            constraint.y = 0;
        }

        // The loading marker shows while more recommend pages may exist and the content is pulled
        // that far.
        if (m_Paging && constraint.y <= -200)
        {
            m_Loading.SetActive(true);
        }
        else
        {
            m_Loading.SetActive(false);
        }

        // A buffered page is added only once the view is within 5 units of its bound, so rows are
        // not inserted while it springs back; the buffer is then cleared so it is added once.
        if (Mathf.Abs(constraint.y) < 5 && m_ServerData != null)
        {
            UpdateItemList(m_ServerData);
            EndSendRequest();
            m_ServerData = null;
        }
    }

    public void OnCreateAlliance()
    {
        // The gold button is active only below city level 6, where creating needs at least 200
        // gold; for example, 150 gold shows the not-enough-gold tip instead of the creation popup.
        if (m_CreateGoldButton.gameObject.activeSelf)
        {
            if (PlayerData.inst.userData.currency.gold >= 200)
            {
                UIManager.inst.OpenPopup("Alliance/AllianceCreatePopup", null);
            }else
            {
                OperationTrace.TraceClickGetMoreButton(name);
                Utils.ShowNotEnoughGoldTip();
            }
            
        }
        else
        {
            UIManager.inst.OpenPopup("Alliance/AllianceCreatePopup", null);
        }
    }

    public void OnInviteApply()
    {
        UIManager.inst.OpenDlg("Alliance/AllianceMoreInvitesApplicantsDlg", null, true, true, true);
    }
}
