/*
 * Shows an alliance hospital tile's detail. On open, the map is focused on the tile, the header
 * labels show injured troop and member totals, and one expandable row is built for each injured
 * member from the hospital data passed in the open parameter. Rows are created fresh on each list
 * update and destroyed on close. Each row gets a callback that lays out the outer table again when
 * the row's own height changes. Demolishing goes through a confirmation box and then a map request
 * for the tile's coordinates.
 */
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceHospitalDetailDialog : Dialog
{
    public GameObject m_PlayerPrefab;

    public UILabel m_Title;

    public UILabel m_InjuredTroops;

    public UILabel m_InjuredMembers;

    public UIWidget m_Focus;

    public UIButton m_Demolish;

    public UIScrollView m_ScrollView;

    public UITable m_Table;

    private Parameter m_Parameter;

    private List<AllianceHospitalDetailRenderer> m_ItemList = new List<AllianceHospitalDetailRenderer>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        // Every later method reads the tile and hospital data from this parameter, so opening with
        // a parameter of another type leaves it null.
        m_Parameter = (orgParam as Parameter);

        Vector3 worldPos = PVPMapData.MapData.ConvertTileKXYToWorldPosition(m_Parameter.tileData.Location);

        PVPSystem.Instance.Map.FocusTile(worldPos, m_Focus, 0f);
        UIManager.inst.CloseKingdomTouchCircle();

        UpdateUI();
        UpdateList();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        ClearList();
    }

    public void OnDemolish()
    {
        string buildingName = AllianceBuildUtils.GetAllianceBuildingName(TileType.AllianceHospital, m_Parameter.tileData.Location);
        string tarTile = ScriptLocalization.Get(buildingName, true);
        string confirmMsg = string.Format(ScriptLocalization.Get("alliance_hospital_demolish_tip", true), tarTile);

        var warningMsg = ScriptLocalization.Get("id_uppercase_warning", true);
        var confirmBtnText = ScriptLocalization.Get("id_uppercase_confirm", true);
        var cancelBtnText = ScriptLocalization.Get("id_uppercase_cancel", true);

        // Only the confirm action gets a callback (ConfirmDemolish); the other callback arguments
        // are null.
        UIManager.inst.ShowConfirmationBox(warningMsg, confirmMsg, confirmBtnText, cancelBtnText, ChooseConfirmationBox.ButtonState.BOTH_BTN, null, ConfirmDemolish, null);
    }

    private void ConfirmDemolish()
    {
        var param = new System.Collections.Hashtable();
        param["k"] = m_Parameter.tileData.Location.K;
        param["x"] = m_Parameter.tileData.Location.X;
        param["y"] = m_Parameter.tileData.Location.Y;
        // The tile's k, x and y identify the building to take back. No reply callback is passed,
        // so the dialog closes at once without waiting for a response.
        MessageHub.inst.GetPortByAction("Map:takeBackAllianceBuilding").SendRequest(param, null, true);

        OnCloseButtonPress();
    }

    private void UpdateUI()
    {
        var hospitalData = m_Parameter.hospitalData;

        m_Title.text = Utils.XLAT("alliance_hospital_uppercase_name");
        m_InjuredTroops.text = hospitalData.GetInjuredTroopCount().ToString();
        m_InjuredMembers.text = hospitalData.GetInjuredMemberCount().ToString();
        // The demolish button is enabled only when Utils.IsR5Member returns true.
        m_Demolish.isEnabled = Utils.IsR5Member();
    }

    private void ClearList()
    {
        foreach(var item in m_ItemList)
        {
            // Deactivating and detaching before Destroy keeps the old rows out of the next table
            // layout, because Destroy only takes effect at the end of the frame.
            item.gameObject.SetActive(false);
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        m_ItemList.Clear();
    }

    private void UpdateList()
    {
        ClearList();

        // The rank is pre-incremented when passed, so the first row gets rank 1. Ranks follow the
        // dictionary's enumeration order, not troop counts.
        var rank = 0;
        var injuredMembers = m_Parameter.hospitalData.InjuredTroops;
        var e = injuredMembers.GetEnumerator();
        while(e.MoveNext())
        {
            var playerObj = GameObject.Instantiate(m_PlayerPrefab) as GameObject;
            playerObj.SetActive(true);
            playerObj.transform.parent = m_Table.transform;
            playerObj.transform.localScale = Vector3.one;
            var playerRender = playerObj.GetComponent<AllianceHospitalDetailRenderer>();
            // Each key is looked up as a user id. The value is that member's per-unit healing
            // data, which the row sums and lists.
            playerRender.SetData(DBManager.inst.DB_User.Get(e.Current.Key), e.Current.Value, ++rank, OnChanged);

            m_ItemList.Add(playerRender);
        }

        // Layout runs once, after all rows exist, and then the scroll view is reset to its start.
        m_Table.Reposition();
        m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// A row calls this after finishing its own layout, for example after expanding, so the rows
    /// below it move to fit the new height.
    /// </summary>
    private void OnChanged()
    {
        m_Table.Reposition();
    }

    public new class Parameter : UI.Dialog.DialogParameter
    {
        public TileData tileData;
        public AllianceHospitalData hospitalData;
    }
}
