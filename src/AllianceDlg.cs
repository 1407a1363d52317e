/*
 * Builds the alliance hub from cached client data and keeps it current while shown. OnCreate wires
 * each tab and button and hides the two row templates. OnShow picks the page, draws at once from
 * PlayerData.allianceData, subscribes to alliance table changes and asks the server for the
 * alliance's detail, whose reply redraws again. UpdateUI refills the header labels and rebuilds
 * the member and building rows from the templates each time. A building row's tap runs
 * OnBuildingClick, then ShowBuilding once the world map is up, then OpenBuildingDetail after the
 * tile's block has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The alliance dialog, the player's alliance's hub. Its pages are tabs; the parameter picks the one
/// shown on opening (the first without a parameter): the alliance (name, tag, leader, power, members,
/// announcement) with the ways to its trade, gift chests, announcement, war ranking and log and boss
/// ranking; its members by rank (the page the map's invite to teleport opens), a row's tap opening the
/// member's profile; and its buildings on the world map, a row each, which leads to the building on
/// the map and its detail.
/// </summary>
public class AllianceDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        /// <summary>
        /// Index into pages; the tabs pass 0 for the alliance, 1 for members and 2 for buildings. A
        /// value outside the array hides every page.
        /// </summary>
        public int selectedIndex;
    }

    /// <summary>
    /// Ordered to match the indices the three tabs pass to SelectPage.
    /// </summary>
    public GameObject[] pages;
    public UIButton allianceTab;
    public UIButton membersTab;
    public UIButton buildingsTab;

    public UILabel nameLabel;
    public UILabel tagLabel;
    public UILabel leaderLabel;
    public UILabel powerLabel;
    public UILabel memberCountLabel;
    public UILabel announcementLabel;
    public UIButton announcementButton;
    public UIButton tradeButton;
    public UIButton giftButton;
    public UIButton warRankButton;
    public UIButton warLogButton;
    public UIButton bossRankButton;

    public UITable memberTable;
    public AllianceMemberItemRender memberTemplate;

    public UITable buildingTable;
    public UIButton buildingTemplate;
    public UIButton fortressBenefitButton;

    /// <summary>
    /// Rows built by the last UpdateMembers and UpdateBuildings; each rebuild first passes them to
    /// Utils.DestroyRows.
    /// </summary>
    private List<AllianceMemberItemRender> m_Members = new List<AllianceMemberItemRender>();
    private List<UIButton> m_Buildings = new List<UIButton>();

    public override void OnCreate(UIControler.UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(allianceTab.onClick, () => SelectPage(0));
        EventDelegate.Add(membersTab.onClick, () => SelectPage(1));
        EventDelegate.Add(buildingsTab.onClick, () => SelectPage(2));
        EventDelegate.Add(announcementButton.onClick, OnAnnouncementClick);
        EventDelegate.Add(tradeButton.onClick, () => UIManager.inst.OpenDlg("Alliance/AllianceTradeDlg"));
        EventDelegate.Add(giftButton.onClick, () => UIManager.inst.OpenDlg("Alliance/AllianceChestDialog"));
        EventDelegate.Add(warRankButton.onClick, () => UIManager.inst.OpenDlg("Alliance/AllianceWarBriefDlg"));
        EventDelegate.Add(warLogButton.onClick, () => UIManager.inst.OpenPopup("AllianceWar/AllianceWarLogPopup"));
        EventDelegate.Add(bossRankButton.onClick, () => UIManager.inst.OpenPopup("Alliance/AllianceBossRankingPopup"));
        // The alliance id is read when the button is clicked, so it follows the player's current
        // alliance.
        EventDelegate.Add(fortressBenefitButton.onClick, () => UIManager.inst.OpenPopup("Alliance/AllianceFortressViewPopup", new AllianceFortressViewPopup.Parameter { allianceId = PlayerData.inst.allianceId }));
        // The templates stay hidden; each row is a duplicate that is activated on its own.
        memberTemplate.gameObject.SetActive(false);
        buildingTemplate.gameObject.SetActive(false);
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // A missing parameter, or one of another type, opens the alliance page.
        SelectPage(param != null ? param.selectedIndex : 0);
        // Draws from cached data first, so the dialog is filled before the server answers.
        UpdateUI();
        DBManager.inst.DB_Alliance.onDataChanged += OnAllianceChanged;
        Hashtable postData = new Hashtable();
        postData["alliance_id"] = PlayerData.inst.allianceId;
        // The callback ignores ret and redraws in either case.
        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(postData, (ret, data) => UpdateUI(), true);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        // Pairs with the subscription in OnShow, so a hidden dialog stops redrawing on alliance
        // changes.
        DBManager.inst.DB_Alliance.onDataChanged -= OnAllianceChanged;
    }

    public void SelectPage(int index)
    {
        // Exactly one page is active when index is within the array.
        for (int i = 0; i < pages.Length; i++)
            pages[i].SetActive(i == index);
    }

    void OnAllianceChanged(long allianceId)
    {
        // Changes to other alliances' rows are ignored.
        if (allianceId == PlayerData.inst.allianceId)
            UpdateUI();
    }

    void UpdateUI()
    {
        AllianceData alliance = PlayerData.inst.allianceData;
        // Without alliance data the labels keep their previous text and no rows are rebuilt.
        if (alliance == null)
            return;
        // The leader shown is the alliance's creator; the name is left empty if that user is not
        // cached.
        UserData leader = DBManager.inst.DB_User.Get(alliance.creatorId);
        nameLabel.text = alliance.allianceName;
        tagLabel.text = "[" + alliance.allianceAcronym + "]";
        leaderLabel.text = leader != null ? leader.userName : string.Empty;
        powerLabel.text = Utils.FormatThousands(alliance.power.ToString());
        // Shown as current over maximum, for example 37 of 50 as "37/50".
        memberCountLabel.text = alliance.memberCount + "/" + alliance.memberMax;
        announcementLabel.text = alliance.publicMessage;
        UpdateMembers(alliance);
        UpdateBuildings();
    }

    /// <summary>
    /// A row a member, the highest rank first and, within a rank, the strongest; each row is named
    /// after its member.
    /// </summary>
    void UpdateMembers(AllianceData alliance)
    {
        Utils.DestroyRows(m_Members);
        List<AllianceMemberItemData> members = new List<AllianceMemberItemData>();
        foreach (AllianceMemberData member in alliance.members.datas.Values)
        {
            UserData user = DBManager.inst.DB_User.Get(member.uid);
            // Members whose user is not cached get no row, so the row count can be below
            // memberCount.
            if (user != null)
                members.Add(new AllianceMemberItemData { uid = member.uid, title = member.title, name = user.userName, score = user.power });
        }
        // Higher title first; equal titles compare power, higher first. For titles 4, 2 and 4 with
        // power 900, 700 and 500, the order is 4/900, 4/500, 2/700.
        members.Sort((a, b) => a.title != b.title ? b.title.CompareTo(a.title) : b.score.CompareTo(a.score));
        foreach (AllianceMemberItemData member in members)
        {
            GameObject go = Utils.DuplicateGOB(memberTemplate.gameObject, memberTable.transform);
            go.name = member.name;
            go.SetActive(true);
            AllianceMemberItemRender row = go.GetComponent<AllianceMemberItemRender>();
            row.FeedData(member);
            // The handler receives the row, whose Data.uid picks the profile to open.
            row.OnClickedHandler = OnMemberClick;
            m_Members.Add(row);
        }
        memberTable.Reposition();
    }

    /// <summary>A member's row opens the member's profile.</summary>
    void OnMemberClick(AllianceMemberItemRender row)
    {
        UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", new PlayerProfileDlgDetail.Parameter { uid = row.Data.uid });
    }

    /// <summary>
    /// A row for each building of the alliance, named after its kind ("AllianceHospital").
    /// </summary>
    void UpdateBuildings()
    {
        Utils.DestroyRows(m_Buildings);
        long allianceId = PlayerData.inst.allianceId;
        // An alliance can hold several fortresses, one row each, always passed as complete;
        // OpenBuildingDetail routes fortresses by type before it looks at that flag.
        foreach (AllianceFortressData fortress in DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceId))
            AddBuilding(TileType.AllianceFortress, fortress.Location, true);
        // Each other kind is a single lookup, and a null result adds no row. Rows follow this
        // order: fortresses, warehouse, super mine, portal, hospital, temple.
        AddBuilding(TileType.AllianceWarehouse, DBManager.inst.DB_AllianceWarehouse.GetByAllianceID(allianceId));
        AddBuilding(TileType.AllianceSuperMine, DBManager.inst.DB_AllianceSuperMine.GetByAllianceID(allianceId));
        AddBuilding(TileType.AlliancePortal, DBManager.inst.DB_AlliancePortal.GetByAllianceID(allianceId));
        AddBuilding(TileType.AllianceHospital, DBManager.inst.DB_AllianceHospital.GetByAllianceID(allianceId));
        AddBuilding(TileType.AllianceTemple, DBManager.inst.DB_AllianceTemple.GetByAllianceID(allianceId));
        buildingTable.Reposition();
    }

    void AddBuilding(TileType type, AllianceBuildingData building)
    {
        if (building != null)
            AddBuilding(type, building.Location, building.IsComplete);
    }

    void AddBuilding(TileType type, Coordinate location, bool complete)
    {
        GameObject go = Utils.DuplicateGOB(buildingTemplate.gameObject, buildingTable.transform);
        go.name = type.ToString();
        go.SetActive(true);
        // The label reads as the localized building name, then its coordinates such as "X:120
        // Y:45", then its state string.
        go.GetComponent<UILabel>().text = string.Format("{0} X:{1} Y:{2} {3}", I2.Loc.ScriptLocalization.Get(AllianceBuildUtils.GetAllianceBuildingName(type, location), true),
            location.X, location.Y, AllianceBuildUtils.GetAllianceBuildingStateString(location, type));
        UIButton button = go.GetComponent<UIButton>();
        // Clearing first leaves only this row's handler on the duplicated button, whatever the
        // copy brought from the template.
        button.onClick.Clear();
        // The lambda captures this row's own type, location and complete values.
        EventDelegate.Add(button.onClick, () => OnBuildingClick(type, location, complete));
        m_Buildings.Add(button);
    }

    void OnAnnouncementClick()
    {
        AllianceChangePublicMessagePopup.Parameter param = new AllianceChangePublicMessagePopup.Parameter();
        param.originalAnnouncement = PlayerData.inst.allianceData.publicMessage;
        // The popup is handed UpdateUI, so the announcement label is refreshed after a change.
        param.publicMessageChangeCallBack = UpdateUI;
        UIManager.inst.OpenPopup("Alliance/AllianceChangePublicMessagePopup", param);
    }

    /// <summary>
    /// Shows the world map (leaving the city for it) at the building, loads its block and selects
    /// its tile, as touching it there does, then opens its detail.
    /// </summary>
    void OnBuildingClick(TileType type, Coordinate location, bool complete)
    {
        // If the world map is already showing, the building is shown at once; otherwise the map
        // loads first and the same call follows in its callback.
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode)
            ShowBuilding(type, location, complete);
        else
            CitadelSystem.inst.OnLoadWorldMap(() => ShowBuilding(type, location, complete));
    }

    void ShowBuilding(TileType type, Coordinate location, bool complete)
    {
        PVPSystem.Instance.Map.GotoLocation(location);
        // The tile is read only after the block refresh, so its data is present. If the refresh
        // fails or the tile is missing, nothing is selected and no detail opens.
        Utils.RefreshBlock(location, (ret, data) =>
        {
            TileData tile = PVPMapData.MapData.GetReferenceAt(location);
            if (ret && tile != null)
            {
                PVPSystem.Instance.Map.SelectedTile = tile;
                OpenBuildingDetail(type, tile, complete);
            }
        });
    }

    /// <summary>
    /// A building still to be built shows its construction; a built one the screen of its kind.
    /// </summary>
    void OpenBuildingDetail(TileType type, TileData tile, bool complete)
    {
        // Fortresses are tested first, so they open the fortress detail whatever complete says.
        // Any other kind still under construction opens the construction detail, and built ones
        // branch by kind, with the warehouse and temple falling through to the defend detail.
        if (type == TileType.AllianceFortress)
        {
            AllianceFortressDetailDlg.Parameter param = new AllianceFortressDetailDlg.Parameter();
            param.allianceFrotressData = tile.FortressData;
            param.cor = tile.Location;
            param.tileData = tile;
            UIManager.inst.OpenDlg("Alliance/AllianceFortressDetailDlg", param);
        }
        else if (!complete)
            UIManager.inst.OpenDlg("Alliance/AllianceBuildingConstructDetailDlg", new AllianceBuildingConstructDetailDlg.Parameter { cor = tile.Location, type = type, tileData = tile });
        else if (type == TileType.AllianceHospital)
            UIManager.inst.OpenDlg("Alliance/AllianceHospitalDetailDialog", new AllianceHospitalDetailDialog.Parameter { tileData = tile, hospitalData = tile.HospitalData });
        else if (type == TileType.AllianceSuperMine)
            UIManager.inst.OpenDlg("Alliance/AllianceBuildingGatherDetailDlg", new AllianceBuildingGatherDetailDlg.Parameter { cor = tile.Location, buildingConfigId = tile.SuperMineData.ConfigId, tileData = tile });
        else if (type == TileType.AlliancePortal)
            UIManager.inst.OpenPopup("Alliance/AlliancePortalInfoPopup", new AlliancePortalInfoPopup.Parameter(type));
        else
            UIManager.inst.OpenDlg("Alliance/AllianceBuildingDefendDetailDlg", new AllianceBuildingDefendDetailDlg.Parameter { cor = tile.Location, type = type, tileData = tile });
    }
}
