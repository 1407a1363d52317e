/*
 * Lets the player pick mail recipients from two tabs, friends or alliance members. Each tab
 * fetches fresh data from the server and then builds one row per person from the local database.
 * The selection is the caller's own targets list, held by reference. Rows add and remove user
 * names in it directly, and OnConfirm closes the popup and hands that same list to the callback.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

using DB;
using System;
using System.Collections;

public class MailSelectionPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public Action<List<string>> callback;
		public List<string> targets;
	}

	public GameObject m_ItemPrefab;
	public UIScrollView m_ScrollView;
	public UIGrid m_Grid;
	public GameObject m_NoContacts;
	public UIToggle[] m_Toggles;
	public UILabel m_Tip;

	private Parameter m_Parameter;
	private int m_SelectedIndex = -1;
	private List<MailSelectionRenderer> m_ItemList = new List<MailSelectionRenderer>();
	private List<string> m_TargetNames = new List<string>();
	private int m_RequestId;

	public override void OnOpen (UIControler.UIParameter orgParam)
	{
		base.OnOpen (orgParam);
		m_Parameter = orgParam as Parameter;
		if (m_Parameter != null && m_Parameter.targets != null)
		{
			m_TargetNames = m_Parameter.targets;
		}
		m_Toggles[0].Set(true);
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		m_RequestId++;
		ClearData();
	}

	/// <summary>
	/// Ignores a repeat of the current tab and the moment no toggle is on; m_SelectedIndex starts
	/// at -1 so the first real choice always loads.
	/// </summary>
	public void OnToggleChanged()
	{
		var index = GetSelectedIndex();
		if (m_SelectedIndex != index && index != -1)
		{
			m_SelectedIndex = index;
			switch(m_SelectedIndex)
			{
				case 0:	GotoContacts();		break;
				case 1: GotoMembers();		break;
			}
		}
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public void OnConfirm()
	{
		OnClosePressed();
		if (m_Parameter != null && m_Parameter.callback != null)
		{
			m_Parameter.callback(m_TargetNames);
		}
	}

	private int GetSelectedIndex()
	{
		for (int i = 0; i < m_Toggles.Length; i ++)
		{
			if (m_Toggles[i].value)
			{
				return i;
			}
		}
		return -1;
	}

	private void GotoContacts()
	{
		ClearData();
		m_Tip.text = Utils.XLAT("placeholder_no_contacts_description");
		var requestId = ++m_RequestId;
		// Rows are built only if the request succeeds; the tip text is set beforehand for the
		// empty state.
		MessageHub.inst.GetPortByAction("Player:loadContacts").SendRequest(null, (bool ret, object data) => {
			if (ret && requestId == m_RequestId) UpdateContacts();
		});
	}

	private void GotoMembers()
	{
		ClearData();
		m_Tip.text = Utils.XLAT("placeholder_no_alliance_description");
		var requestId = ++m_RequestId;
		var hash = new Hashtable();
		hash["alliance_id"] = PlayerData.inst.allianceId;
		MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(hash, (bool ret, object data) => {
			if (ret && requestId == m_RequestId) UpdateMembers();
		});
	}

	private void UpdateContacts()
	{
		List<long> friends = DBManager.inst.DB_Contacts.friends;
		for (int i = 0; i < friends.Count; i ++)
		{
			var user = DBManager.inst.DB_User.Get(friends[i]);
			var item = Utils.DuplicateGOB(m_ItemPrefab, m_Grid.transform);
			item.SetActive(true);

			var renderer = item.GetComponent<MailSelectionRenderer>();
			renderer.SetData(user.PortraitIconPath, user.Icon, user.LordTitle, user.userName_Kingdom_Alliance_Name, user.userName, m_TargetNames);
			m_ItemList.Add(renderer);
		}
		m_Grid.Reposition ();
		m_ScrollView.ResetPosition();
		m_NoContacts.SetActive(m_ItemList.Count == 0);
	}

	/// <summary>
	/// Lists only members whose status is 0, leaves out the player, and labels each row "rank -
	/// name", while the selection still stores the plain user name.
	/// </summary>
	private void UpdateMembers()
	{
		var alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
		if (alliance != null)
		{
			var container = alliance.members;
			foreach (KeyValuePair<long, AllianceMemberData> pair in container.datas)
			{
				var allianceMemberData = pair.Value;
				if (allianceMemberData.status == 0)
				{
					var user = DBManager.inst.DB_User.Get(allianceMemberData.uid);
					if (user.uid != PlayerData.inst.uid)
					{
						var memberTitle = AllianceTitle.TitleToRank(allianceMemberData.title);
						var item = Utils.DuplicateGOB(m_ItemPrefab, m_Grid.transform);
						item.SetActive(true);

						var renderer = item.GetComponent<MailSelectionRenderer>();
						renderer.SetData(user.PortraitIconPath, user.Icon, user.LordTitle, string.Format("{0} - {1}", memberTitle, user.userName), user.userName, m_TargetNames);

						m_ItemList.Add(renderer);
					}
				}
			}
		}
		m_Grid.Reposition ();
		m_ScrollView.ResetPosition();
		m_NoContacts.SetActive(m_ItemList.Count == 0);
	}

	/// <summary>
	/// Each row is detached before Destroy, because Destroy is deferred to the end of the frame and
	/// the grid would otherwise still count the old rows when it repositions.
	/// </summary>
	private void ClearData()
	{
		foreach (MailSelectionRenderer render in m_ItemList)
		{
			render.gameObject.SetActive(false);
			render.transform.parent = null;
			GameObject.Destroy(render.gameObject);
		}
		m_ItemList.Clear ();
	}
}
