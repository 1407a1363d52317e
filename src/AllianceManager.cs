/// <summary>
/// The player's alliance actions.
/// </summary>
public class AllianceManager
{
	private static AllianceManager _instance;

	public static AllianceManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AllianceManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Called by the boot once the game mode is up. The alliance data itself comes with the init
	/// data (DBManager), so there is nothing more to load here.
	/// </summary>
	public void OnGameModeReady()
	{
		MessageHub.inst.GetPortByAction("alliance_apply_accepted").RemoveEvent(OnPushAcceptApply);
		MessageHub.inst.GetPortByAction("alliance_apply_accepted").AddEvent(OnPushAcceptApply);
	}

	/// <summary>
	/// The member titles (AllianceMemberData.title) of the four ranks below the leader.
	/// </summary>
	public enum Rank
	{
		VASSAL = 1,
		KNIGHT = 2,
		BARON = 3,
		DUKE = 4
	}

	/// <summary>
	/// Raised when an alliance accepted the player's application.
	/// </summary>
	public event System.Action<object> onPushAcceptApply;

	private void OnPushAcceptApply(object data)
	{
		if (onPushAcceptApply != null)
			onPushAcceptApply(data);
	}

	/// <summary>
	/// The HUD offers to join an alliance while the player is in none.
	/// </summary>
	public bool CanShowAllianceJoinEntrance
	{
		get { return PlayerData.inst.allianceId <= 0; }
	}

	/// <summary>
	/// Joins a public alliance at once.
	/// </summary>
	public void JoinAlliance(long allianceId, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = allianceId;
		MessageHub.inst.GetPortByAction("Alliance:joinAlliance").SendRequest(param, callback, true);
	}

	/// <summary>
	/// Applies to a private alliance; the reply's tables hold the new application.
	/// </summary>
	public void Apply(long allianceId, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = allianceId;
		MessageHub.inst.GetPortByAction("Alliance:applyAlliance").SendRequest(param, callback, true);
	}

	/// <summary>
	/// Founds an alliance led by the player; the reply's tables hold it and the player's membership.
	/// The call's name is our reading: the first commit names none.
	/// </summary>
	public void CreateAlliance(string name, string acronym, string language, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["name"] = name;
		param["acronym"] = acronym;
		param["language"] = language;
		MessageHub.inst.GetPortByAction("Alliance:createAlliance").SendRequest(param, callback, true);
	}

	/// <summary>
	/// Invites the player uid to the player's alliance (a call named by us, as for CreateAlliance).
	/// </summary>
	public void InvitePlayer(long uid, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = PlayerData.inst.allianceId;
		param["uid"] = uid;
		MessageHub.inst.GetPortByAction("Alliance:invitePlayer").SendRequest(param, callback, true);
	}

	/// <summary>
	/// Withdraws the player's application to an alliance.
	/// </summary>
	public void RevokeApplication(long allianceId, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = allianceId;
		MessageHub.inst.GetPortByAction("Alliance:revokeApplication").SendRequest(param, delegate(bool ret, object data)
		{
			if (ret)
				DB.DBManager.inst.DB_AllianceInviteApply.Remove(PlayerData.inst.uid, allianceId);
			if (callback != null)
				callback(ret, data);
		}, true);
	}

	/// <summary>
	/// Sets the player's alliance's language, public message and whether it takes applications
	/// (private) or lets players join at once.
	/// </summary>
	public void SetupAllianceInfo(string language, string publicMessage, bool isPrivate, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = PlayerData.inst.allianceId;
		param["language"] = language;
		param["public_message"] = publicMessage;
		param["is_private"] = isPrivate;
		MessageHub.inst.GetPortByAction("Alliance:setupAlliance").SendRequest(param, callback, true);
	}

	/// <summary>
	/// A typed name as it is checked and sent: trimmed, with full-width brackets and no newlines.
	/// </summary>
	public static string SanitizeName(string name)
	{
		string sanitized = name.Trim();
		sanitized = sanitized.Replace("[", "【");
		sanitized = sanitized.Replace("]", "】");
		sanitized = sanitized.Replace("\n", string.Empty);
		return sanitized;
	}

	public void ChangeAllianceName(string name, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = PlayerData.inst.allianceId;
		param["name"] = name;
		MessageHub.inst.GetPortByAction("Alliance:changeAllianceName").SendRequest(param, callback, true);
	}

	/// <summary>
	/// Renames the member titles: the leader's (6) and those of ranks 4 to 1. The keys are those
	/// AllianceData reads the names back from.
	/// </summary>
	public void ChangeRosterNames(string title6, string title4, string title3, string title2, string title1, System.Action<bool, object> callback)
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["alliance_id"] = PlayerData.inst.allianceId;
		param["title_6"] = title6;
		param["title_4"] = title4;
		param["title_3"] = title3;
		param["title_2"] = title2;
		param["title_1"] = title1;
		MessageHub.inst.GetPortByAction("Alliance:changeRosterNames").SendRequest(param, callback, true);
	}
}
