using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// The alliances that invited the player and those the player applied to, one search row each
/// (a row opens the alliance, where the player joins, applies or withdraws). It follows the
/// invite and apply table.
/// </summary>
public class AllianceMoreInvitesApplicantsDlg : Dialog
{
	public UIGrid m_Grid;
	public AllianceSearchItemRenderer m_ItemPrefab;
	public UnityEngine.GameObject m_Empty;

	private List<AllianceSearchItemRenderer> m_Items = new List<AllianceSearchItemRenderer>();
	private HashSet<long> m_Shown = new HashSet<long>();

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		m_ItemPrefab.gameObject.SetActive(false);
		DBManager.inst.DB_AllianceInviteApply.onDataChanged += OnInviteApplyChanged;
		UpdateList();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		DBManager.inst.DB_AllianceInviteApply.onDataChanged -= OnInviteApplyChanged;
		ClearList();
	}

	void OnInviteApplyChanged(long uid, long allianceId)
	{
		if (uid == PlayerData.inst.uid)
			UpdateList();
	}

	void ClearList()
	{
		Utils.DestroyRows(m_Items);
		m_Shown.Clear();
	}

	void UpdateList()
	{
		ClearList();
		List<AllianceInviteApplyData> rows = DBManager.inst.DB_AllianceInviteApply.GetDataByUid(PlayerData.inst.uid);
		rows.Sort((a, b) => b.status != a.status ? b.status.CompareTo(a.status) : b.time.CompareTo(a.time));
		m_Empty.SetActive(rows.Count == 0);
		foreach (AllianceInviteApplyData row in rows)
		{
			// The alliance and its leader come with its detail; the row is added once they are here.
			long allianceId = row.allianceId;
			Hashtable request = new Hashtable();
			request["alliance_id"] = allianceId;
			MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(request, (ret, data) =>
			{
				AllianceData alliance = DBManager.inst.DB_Alliance.Get(allianceId);
				if (ret && alliance != null && this != null)
					AddItem(alliance);
			}, true);
		}
	}

	void AddItem(AllianceData alliance)
	{
		if (!m_Shown.Add(alliance.allianceId))
			return;
		AllianceSearchItemData itemData = new AllianceSearchItemData();
		itemData.Decode(alliance);
		AllianceSearchItemRenderer item = Utils.DuplicateGOB(m_ItemPrefab.gameObject, m_Grid.transform).GetComponent<AllianceSearchItemRenderer>();
		item.gameObject.SetActive(true);
		item.SetData(itemData);
		m_Items.Add(item);
		m_Grid.Reposition();
	}
}
