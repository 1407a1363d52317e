/*
 * Drives the alliance war sign-up panel. When shown it reads the registration thresholds from game
 * config and draws the time left to enroll, the conditions and either the register or the cancel
 * button. Registering happens in two phases. A leader's press sends member-info and wonder-data
 * requests together, and each callback only sets a ready flag. The next UpdateUI call that finds
 * both flags set clears them and runs the eligibility check before sending the register request. A
 * successful register or cancel flips registerSuccess, redraws the panel and calls
 * RequestData(false).
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using System;
using I2.Loc;
using UI;

public class AllianceWarSignUpState : AllianceWarBaseState
{
	/// <summary>
	/// Localization keys passed to Utils.XLAT or ScriptLocalization.GetWithPara for the conditions
	/// text and the toasts.
	/// </summary>
	private const string CONDITION_DESCRIPTION = "alliance_warfare_conditions_description";
	private const string ONLY_LEADER_TOAST = "toast_alliance_warfare_only_leader";
	private const string SIGN_UP_SUCESS_TOAST = "toast_alliance_warfare_registration_success";
	private const string SIGN_UP_CANCELED_TOAST = "toast_alliance_warfare_registration_cancelled";
	private const string ALLIANCE_RANK_TOAST = "toast_alliance_warfare_kingdom_rank_low";
	private const string ACTIVITY_IN_PROGRESS_TOAST = "toast_alliance_warfare_kingdom_invasion_open";
	private const string ALLIANCE_LEVEL_TOAST = "toast_alliance_warfare_alliance_level_join";
	private const string ALLIANCE_POWER_TOAST = "toast_alliance_warfare_alliance_power_join";
	private const string ALLIANCE_7_DAT_TOAST = "toast_alliance_warfare_alliance_members_join";

	/// <summary>
	/// Game config keys read by InitData; a missing entry leaves the matching field at its previous
	/// value, which is zero on first show.
	/// </summary>
	private const string ALLIANCE_LEVEL_MIN_KEY = "alliance_warfare_sign_up_alliance_level_min";
	private const string ALLIANCE_POWER_MIN_KEY = "alliance_warfare_sign_up_alliance_power_min";
	private const string ALLIANCE_ACTIVITY_MEMBER_MIN_KEY = "alliance_warfare_sign_up_alliance_active_member_min";
	private const string ALLIANCE_RANK_MAX_KEY = "alliance_warfare_sign_up_alliance_rank_max";
	private const string ALLIANCE_SIGN_UP_CD = "alliance_warfare_sign_up_cd";
	private const string DONT_HAVE_FORTRESS = "toast_alliance_warfare_conditions_no_alliance_fortess";
	/// <summary>
	/// 604800 seconds; it is compared with ServerTimestamp minus lastLogin, so both count in
	/// seconds.
	/// </summary>
	private const int SEVEN_DAY_TIME = 7 * 24 * 60 * 60;

	public const string REGISTER = "alliance_warfare_register";
	public const string UNREGISTER = "alliance_warfare_register_cancel";

	public UIButton signUpButton;
	public UIButton unRegisterButton;
	public UILabel signUpLabel;
	public UILabel unregisterLabel;
	public UILabel signUpCondition;
	public UILabel allianceWarStartTimeLabel;

	/// <summary>
	/// Registration thresholds filled by InitData and used by UpdateUI, IsConditionSatisfied and
	/// the failure toasts.
	/// </summary>
	private int allianceLevel;
	private long alliancePower;
	private int sevenDayActivityCount;
	private int allianceRank;
	private int signUpCd;
	/// <summary>
	/// Decides which of the two buttons is visible; reloaded from allianceWarData on every Show and
	/// flipped by the register and cancel callbacks.
	/// </summary>
	private bool registerSuccess;
	/// <summary>
	/// Set by the two data callbacks; both must be true before UpdateUI starts the eligibility
	/// check.
	/// </summary>
	private bool isAllianceMemberDataReady = false;
	private bool isWonderDataReady = false;

	public override void Show (bool requestData)
	{
		// InitData runs first so thresholds and registerSuccess are set before the base draws
		// anything; the requestData argument is not forwarded, since base.Show always gets false.
		InitData ();
		base.Show (false);
	}

	private void InitData()
	{
		GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData (ALLIANCE_LEVEL_MIN_KEY);
		if (data != null) {
			allianceLevel = data.ValueInt;
		}

		data = ConfigManager.inst.DB_GameConfig.GetData (ALLIANCE_POWER_MIN_KEY);
		if (data != null) {
			alliancePower = data.ValueLong;
		}

		data = ConfigManager.inst.DB_GameConfig.GetData (ALLIANCE_ACTIVITY_MEMBER_MIN_KEY);
		if (data != null) {
			sevenDayActivityCount = data.ValueInt;
		}

		data = ConfigManager.inst.DB_GameConfig.GetData (ALLIANCE_RANK_MAX_KEY);
		if (data != null) {
			allianceRank = data.ValueInt;
		}

		data = ConfigManager.inst.DB_GameConfig.GetData (ALLIANCE_SIGN_UP_CD);
		if (data != null) {
			signUpCd = data.ValueInt;
		}
	
		// The server's registration state replaces whatever the flag held from an earlier showing.
		if (allianceWarData.IsRegistered) {
			registerSuccess = true;
		}
		else {
			registerSuccess = false;
		}
	}

	public override void UpdateUI()
	{
		instruction.text = Utils.XLAT (INSTRUCTION);
		// Seconds until registration closes, passed as parameter "0" of the enrollment status
		// text.
		long diffTime = allianceWarData.RegisterEndTime - NetServerTime.inst.ServerTimestamp;

		Dictionary<string, string> timeDic = new Dictionary<string, string> ();
		timeDic.Add ("0", Utils.FormatTime (diffTime, true, true, true));
		state.text = ScriptLocalization.GetWithPara ("alliance_warfare_enrollment_status", timeDic, true);

		// Parameters "0" to "3" are, in order, minimum level, minimum power, minimum active
		// members and maximum rank.
		Dictionary<string, string> conditionDic = new Dictionary<string, string> ();
		conditionDic.Add ("0", allianceLevel.ToString ());
		conditionDic.Add ("1", alliancePower.ToString ());
		conditionDic.Add ("2", sevenDayActivityCount.ToString ());
		conditionDic.Add ("3", allianceRank.ToString ());

		signUpCondition.text = ScriptLocalization.GetWithPara (CONDITION_DESCRIPTION, conditionDic, true);

		if (registerSuccess) {
			ShowRegisterButton (false);
			ShowUnRegisterButton (true);
		}
		else {
			ShowUnRegisterButton (false);
			ShowRegisterButton (true);
			// A non-zero RegisterCDTime is a cooldown end timestamp. For example, if it ends 90
			// seconds from now, the button is disabled and reads REGISTER followed by the
			// formatted 90 seconds in parentheses. Once it has passed, the button is re-enabled
			// and the field is zeroed so later calls skip this branch.
			if (allianceWarData.RegisterCDTime != 0L) {
				long cdTime = allianceWarData.RegisterCDTime - NetServerTime.inst.ServerTimestamp;
				if (cdTime >= 0) {
					signUpButton.isEnabled = false;
					signUpLabel.text = Utils.XLAT (REGISTER) + string.Format ("({0})", Utils.FormatTime (cdTime, false, true, true));
				} else {
					signUpButton.isEnabled = true;
					signUpLabel.text = Utils.XLAT (REGISTER);
					allianceWarData.RegisterCDTime = 0;
				}
			}
			else {
				// With no cooldown only the label is set and isEnabled is left alone, so a button
				// disabled by a press stays disabled until ExecuteRegisterRequest or a failed request
				// re-enables it.
				signUpLabel.text = Utils.XLAT (REGISTER);
			}
		}

		// Both flags are cleared before the request so that later UpdateUI calls do not send it
		// again.
		if (isAllianceMemberDataReady && isWonderDataReady) {
			this.isAllianceMemberDataReady = false;
			this.isWonderDataReady = false;
			ExecuteRegisterRequest ();
		}

		timeDic.Clear ();
		timeDic.Add ("0", Utils.FormatTimeYYYYMMDDHHMMSS (ActivityManager.Intance.allianceWar.FightStartTime, "-"));
		allianceWarStartTimeLabel.text = ScriptLocalization.GetWithPara ("alliance_warfare_this_round_opens_description", timeDic, true);
	}

	public override void Hide()
	{
		base.Hide ();
	}

	/// <summary>
	/// The &amp;&amp; chain checks alliance data first, so the later dereferences never see null.
	/// The rank must lie in 1..allianceRank, with 0 treated as unranked; with a maximum of 50,
	/// ranks 0 and 51 fail and rank 50 passes.
	/// </summary>
	private bool IsConditionSatisfied()
	{
		bool isSatisfied = false;
		if (PlayerData.inst.allianceData != null && !IsKingdomWarInProgress () &&
			PlayerData.inst.allianceData.allianceLevel >= allianceLevel &&
			PlayerData.inst.allianceData.power >= alliancePower &&
			allianceWarData.AllianceRank > 0 &&
			allianceWarData.AllianceRank <= allianceRank &&
			AllianceBuildUtils.HasAllianceFortress (PlayerData.inst.allianceId) &&
			Satisify7DayActivityCondition()) {

			isSatisfied = true;
		}

		return isSatisfied;
	}

	/// <summary>
	/// Returns true only when this world's wonder is in state "fighting"; missing wonder data is
	/// logged and counts as not in progress, so it does not block sign-up.
	/// </summary>
	private bool IsKingdomWarInProgress()
	{
		bool isKWOpen = false;
		WonderData wonderData = DBManager.inst.DB_Wonder.Get (PlayerData.inst.userData.world_id);
		if (wonderData != null) {
			if (wonderData.State == "fighting") {
				isKWOpen = true;
			}
			else {
				isKWOpen = false;
			}
		} else {
			D.error ("can't find wonder data.");
		}

		return isKWOpen;
	}

	/// <summary>
	/// Counts members whose cached DB_User record shows a login within the last seven days; members
	/// without a record are not counted. A threshold of 0 always passes, even with no alliance
	/// data.
	/// </summary>
	private bool Satisify7DayActivityCondition()
	{
		int activeMemberCount = 0;
		bool satisfied = false;
		if (PlayerData.inst.allianceData != null) {
			foreach (var data in PlayerData.inst.allianceData.members.datas.Values) {
				UserData userData = DBManager.inst.DB_User.Get (data.uid);
				if (userData != null) {
					if (NetServerTime.inst.ServerTimestamp - userData.lastLogin < SEVEN_DAY_TIME) {
						activeMemberCount ++;
					}
				}
			}
		}

		if (activeMemberCount >= sevenDayActivityCount) {
			satisfied = true;
		}

		return satisfied;
	}

	private void ShowRegisterButton(bool show)
	{
		signUpButton.gameObject.SetActive (show);
	}

	private void ShowUnRegisterButton(bool show)
	{
		unregisterLabel.text = Utils.XLAT (UNREGISTER);
		unRegisterButton.gameObject.SetActive (show);
	}

	/// <summary>
	/// Only the alliance creator may register. The button is disabled at once so that repeated
	/// presses do not start more data requests while the first ones are pending.
	/// </summary>
	public void OnSignUpButtonPressed()
	{
		if (PlayerData.inst.allianceData != null) {
			if (PlayerData.inst.allianceData.creatorId == PlayerData.inst.uid) {
				if (!registerSuccess) {
					signUpButton.isEnabled = false;
					SendRegisterRequest ();
				}
			} else {
				UIManager.inst.toast.Show (Utils.XLAT (ONLY_LEADER_TOAST));
			}
		}
		else {
			UnityEngine.Debug.LogError ("There is no alliance data!");
		}
	}

	/// <summary>
	/// Cancelling goes straight to the server with no eligibility checks; non-leaders get the same
	/// toast as on register.
	/// </summary>
	public void OnUnregisterBtnClicked()
	{
		if (PlayerData.inst.allianceData != null) {
			if (PlayerData.inst.allianceData.creatorId == PlayerData.inst.uid) {
				if (registerSuccess) {
					SendUnregisterRequest (OnUnRegisterCompleteCallback);
				}
			} else {
				UIManager.inst.toast.Show (Utils.XLAT (ONLY_LEADER_TOAST));
			}
		}
		else {
			UnityEngine.Debug.LogError ("There is no alliance data!");
		}
	}

	/// <summary>
	/// This overload only starts the data phase, with both requests non-blocking; the actual
	/// register request is sent later by ExecuteRegisterRequest.
	/// </summary>
	private void SendRegisterRequest()
	{
		SendGetAllianceMemberRequest (OnRequestAllianceMemberCallback, false);
		SendGetWonderDataRequest (OnWonderDataCallback, false);
	}

	/// <summary>
	/// The callback runs only when ret is true; on failure the sign-up button is enabled again.
	/// </summary>
	private void SendRegisterRequest(Action<bool, object> callback, bool blockScreen = true)
	{
		MessageHub.inst.GetPortByAction ("AC:register").SendRequest(null, (bool ret, object data) => {
			if(ret) {
				if (callback != null) {
					callback(ret, data);
				}
			} else {
				signUpButton.isEnabled = true;
			}
		}, blockScreen);
	}

	private void SendUnregisterRequest(Action<bool, object> callback, bool blockScreen = true)
	{
		MessageHub.inst.GetPortByAction ("AC:cancelRegister").SendRequest(null, (bool ret, object data) => {
			if(ret) {
				if (callback != null) {
					callback(ret, data);
				}
			}
		}, blockScreen);
	}

	/// <summary>
	/// The response data is not read here; the callback only marks the member data ready.
	/// </summary>
	private void SendGetAllianceMemberRequest(Action<bool, object> callback, bool blockScreen = true)
	{
		Hashtable ht = new Hashtable ();
		ht ["alliance_id"] = PlayerData.inst.allianceId;
		MessageHub.inst.GetPortByAction ("Alliance:getAllianceMemberInfo").SendRequest (ht, (bool ret, object data) => {
			if(ret) {
				if (callback != null) {
					callback(ret, data);
				}
			} else {
				signUpButton.isEnabled = true;
			}
		}, blockScreen);
	}

	/// <summary>
	/// Requests wonder map data for the player's own world, sent as a one-element list under
	/// "world_ids".
	/// </summary>
	private void SendGetWonderDataRequest(Action<bool, object> callback, bool blockScreen = true)
	{
		Hashtable e = new Hashtable ();
		ArrayList arrayList = new ArrayList();
		arrayList.Add (PlayerData.inst.userData.world_id);
		e["world_ids"] = arrayList;
		MessageHub.inst.GetPortByAction("wonder:loadWonderMapData").SendRequest(e, (bool ret, object data) => {
			if(ret) {
				if (callback != null) {
					callback(ret, data);
				}
			} else {
				signUpButton.isEnabled = true;
			}
		}, blockScreen);
	}

	/// <summary>
	/// When the check fails, only one toast is shown: the first unmet condition in the order level,
	/// power, rank, activity, kingdom war, fortress. This order differs from IsConditionSatisfied.
	/// The button is re-enabled in every failure case, including when alliance data is null and no
	/// toast is shown.
	/// </summary>
	private void ExecuteRegisterRequest()
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		
		if (IsConditionSatisfied ()) {
			SendRegisterRequest (OnRegisterCompleteCallback);
		} else {
			if (PlayerData.inst.allianceData != null) {
				if (PlayerData.inst.allianceData.allianceLevel < allianceLevel) {
					para.Add ("0", allianceLevel.ToString ());
					string str = ScriptLocalization.GetWithPara (ALLIANCE_LEVEL_TOAST, para, true);
					UIManager.inst.toast.Show (str);
				} else if (PlayerData.inst.allianceData.power < alliancePower) {
					para.Add ("0", alliancePower.ToString ());
					string str = ScriptLocalization.GetWithPara (ALLIANCE_POWER_TOAST, para, true);
					UIManager.inst.toast.Show (str);
				} else if (allianceWarData.AllianceRank == 0 || allianceWarData.AllianceRank > allianceRank) {
					para.Add ("0", allianceRank.ToString ());
					string str = ScriptLocalization.GetWithPara (ALLIANCE_RANK_TOAST, para, true);
					UIManager.inst.toast.Show (str);
				} else if (!Satisify7DayActivityCondition ()) {
					para.Add ("0", sevenDayActivityCount.ToString ());
					string str = ScriptLocalization.GetWithPara (ALLIANCE_7_DAT_TOAST, para, true);
					UIManager.inst.toast.Show (str);
				} else if (IsKingdomWarInProgress ()) {
					UIManager.inst.toast.Show (Utils.XLAT (ACTIVITY_IN_PROGRESS_TOAST));
				} else if (!AllianceBuildUtils.HasAllianceFortress (PlayerData.inst.allianceId)) {
					UIManager.inst.toast.Show (Utils.XLAT (DONT_HAVE_FORTRESS));
				}
			}

			this.signUpButton.isEnabled = true;
		}
	}

	/// <summary>
	/// The flag is consumed by UpdateUI together with isWonderDataReady.
	/// </summary>
	private void OnRequestAllianceMemberCallback(bool ret, object data)
	{
		if (ret) {
			this.isAllianceMemberDataReady = true;
		}
	}

	private void OnWonderDataCallback(bool ret, object data)
	{
		if (ret) {
			this.isWonderDataReady = true;
		}
	}

	/// <summary>
	/// Redraws at once with the new flag so the cancel button appears, then asks the base state for
	/// fresh data without blocking the screen.
	/// </summary>
	private void OnRegisterCompleteCallback(bool ret, object data)
	{
		if (ret) {
			UIManager.inst.toast.Show (Utils.XLAT (SIGN_UP_SUCESS_TOAST));
			registerSuccess = true;
			UpdateUI ();
			RequestData (false);
		}
	}

	private void OnUnRegisterCompleteCallback(bool ret, object data)
	{
		if (ret) {
			UIManager.inst.toast.Show (Utils.XLAT (SIGN_UP_CANCELED_TOAST));
			registerSuccess = false;
			UpdateUI ();
			RequestData (false);
		}
	}
}
