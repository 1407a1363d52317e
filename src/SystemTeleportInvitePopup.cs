/*
 * Shows a system mail that invites the player to teleport next to an alliance. OnShow reads the
 * alliance's symbol, name, acronym and id from the "data" entry, and UpdateUI fills the labels.
 * The teleport button is enabled only while the player belongs to that same alliance; this is
 * checked on show and again every frame in Update. When the player has an alliance, a click first
 * loads the alliance creator's info and teleports only if the creator's city is in the player's
 * kingdom.
 */
using UnityEngine;
using System.Collections;
using DB;
using I2.Loc;
using UI;

public class SystemTeleportInvitePopup : BaseReportPopup
{
	public class SystemTeleportInviteData
	{
		public int              symbol_code;
		public string           name;
		public string           acronym;
		public long             alliance_id;
	}
	
	public UILabel              m_Content;
	public UILabel              m_AllianceName;
	public AllianceSymbol       m_AllianceSymbol;
	public UIButton             m_TeleportButton;
	private SystemTeleportInviteData m_SystemTeleportInviteData;
	
	public void OnTeleportClicked()
	{
		AllianceData allianceData = PlayerData.inst.allianceData;
		if(allianceData != null)
		{
			Hashtable postData = new Hashtable();
			// Loading the creator's basic info makes DB_City hold the creator's city before the
			// callback reads it.
			postData["target_uid"] = allianceData.creatorId;
			MessageHub.inst.GetPortByAction("Player:loadUserBasicInfo").SendRequest(postData, (bool ret, object data) => {
				// A failed request does nothing: no toast and no teleport.
				if (ret)
				{
					CityData cityData = DBManager.inst.DB_City.GetByUid(allianceData.creatorId);
					if(cityData.cityLocation.K == PlayerData.inst.playerCityData.cityLocation.K)
					{
						TakeAction();
					}
					else
					{
						UIManager.inst.toast.Show(Utils.XLAT("toast_excalibur_war_tele_leader_not_in_kingdom"), null, 3f, false);
					}
				}
			}, true);
			
		}
		else
		{
			// Without an alliance the kingdom check is skipped.
			TakeAction();
		}
	}
	
	/// <summary>
	/// Closes the dialog and all popups before the teleport starts. It uses alliance teleport mode
	/// when TeleportHighlight.HasAllianceTeleport reports one, and advance teleport otherwise.
	/// </summary>
	private static void TakeAction()
	{
		UIManager.inst.CloseDlg();
		UIManager.inst.CloseAllPopup();
		if(TeleportHighlight.HasAllianceTeleport())
		{
			TeleportManager.Instance.OnInviteTeleport(TeleportMode.ALLIANCE_TELEPORT);
		}
		else
		{
			TeleportManager.Instance.OnInviteTeleport(TeleportMode.ADVANCE_TELEPORT);
		}
	}

	private void UpdateUI()
	{
		m_Content.text = maildata.GetBodyString();
		m_AllianceSymbol.SetSymbols(m_SystemTeleportInviteData.symbol_code);
		m_AllianceName.text = string.Format("({0}){1}", m_SystemTeleportInviteData.acronym, m_SystemTeleportInviteData.name);
		UpdateButton();
	}

	private void UpdateButton()
	{
		long myAllianceId = PlayerData.inst.allianceId;
		// Enabled only when the player has an alliance (id not 0) equal to the invite's
		// alliance_id: player id 0 gives off, 5 against 7 gives off, 7 against 7 gives on.
		m_TeleportButton.isEnabled = !(myAllianceId == 0 || myAllianceId != m_SystemTeleportInviteData.alliance_id);
	}

	/// <summary>
	/// Runs every frame, so the symbol shows only while this popup is on top and the button follows
	/// alliance changes while the popup stays open.
	/// </summary>
	private void Update()
	{
		//Check Alliance Symbol Display
		if(UIManager.inst.IsTopPopup(ID))
		{
            m_AllianceSymbol.gameObject.SetActive(true);
		}
		else
		{
            m_AllianceSymbol.gameObject.SetActive(false);
		}
		UpdateButton();
	}
	
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		string jsonString = Utils.Object2Json (param.hashtable["data"]);
		m_SystemTeleportInviteData = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<SystemTeleportInviteData> (jsonString);
		UpdateUI();
	}
	
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
	}
}
