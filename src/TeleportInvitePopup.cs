/*
 * Shows a teleport invitation mail from another player. OnShow reads the sender's data from the
 * "data" entry, and Init fills the sender icon and the mail body. From here the player can reply
 * by mail or teleport. Teleporting is refused in a pit world and, for alliance members, is allowed
 * only if the alliance creator's city is in the player's kingdom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

public class TeleportInvitePopup : BaseReportPopup {
	public class TIData
	{
		public int k;
		public int x;
		public int y;
		public int portrait;
		public string icon;
		public int lord_title;
		public string name;
	}

	TeleportInvitePopup.TIData tid;

	public Icon ai;
	public UILabel content;

	void Init()
	{
		ai.FeedData (new IconData (DB.UserData.GetPortraitIconPath (tid.portrait),
		                                     tid.icon,
		                                     tid.lord_title,
		                                     new string[1]{tid.name}));
		
		content.text = param.mail.GetBodyString ();
	}

	/// <summary>
	/// Opens a compose dialog addressed only to the sender, then closes all popups.
	/// </summary>
	public void OnMailTo()
	{
		var recipents = new List<string>(1);
		recipents.Add(tid.name);
		UIManager.inst.OpenDlg ("Mail/MailComposeDlg", new MailComposeDlg.Parameter () { recipents = recipents }, true, true, true);
		UIManager.inst.CloseAllPopup ();
	}

	public void OnTeleportClicked()
	{
		// The pit-world check comes first and returns with a toast before any request is sent.
		if(MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K))
		{
			UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("exception_2300150", true), null, 3f, false);
			return;
		}

		DB.AllianceData allianceData = PlayerData.inst.allianceData;
		if(allianceData != null)
		{
			Hashtable postData = new Hashtable();
			postData["target_uid"] = allianceData.creatorId;
			// The creator check works as in the system invite: a failed request does nothing, and
			// a creator outside the player's kingdom gets a toast instead of a teleport.
			MessageHub.inst.GetPortByAction("Player:loadUserBasicInfo").SendRequest(postData, (bool ret, object data) => {
				if (ret)
				{
					DB.CityData cityData = DB.DBManager.inst.DB_City.GetByUid(allianceData.creatorId);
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
			TakeAction();
		}

	}

	/// <summary>
	/// Closes all UI, then uses alliance teleport when one is available and advance teleport
	/// otherwise.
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
	
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		var jsonstring = Utils.Object2Json (param.hashtable ["data"]);
		tid = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<TeleportInvitePopup.TIData> (jsonstring);
		
		Init ();
	}
	
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
	}
}
