/*
 * Shows why an account is banned and offers three ways out: start a new game, switch account, or
 * contact support. OnOpen stores the Parameter passed in by the UI system, and Init writes the
 * localized ban message that GetDescription builds from the reason code and the ban timestamp. The
 * new-game and switch-account buttons both go through RequestUserBindingInfo. That method fetches
 * the account's bound logins from the server at most once per dialog instance, refills
 * AccountManager's account list, and then runs the given follow-up. A new game starts only after
 * one or two confirmation warnings, and the dialog closes itself after sign-up.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UI;
using System;


public class LoginErrDialog: UI.Popup
{
	/// <summary>
	/// 账号封禁原因（普通原因）
	/// </summary>
	public const int BAN_REASON_NORMAL = 1;
	/// <summary>
	/// 账号封禁原因（外挂）
	/// </summary>
	public const int BAN_REASON_ROBOT = 2;
	/// <summary>
	/// 账号封禁原因（返利）
	/// </summary>
	public const int BAN_REASON_REFUNDS = 3;
	/// <summary>
	/// 账号封禁原因（买资源）
	/// </summary>
	public const int BAN_REASON_BUY_RESOURCES = 4;
	/// <summary>
	/// 账号封禁原因（其他充值）
	/// </summary>
	public const int BAN_REASON_OTHER_PAY = 5;
	/// <summary>
	/// 账号封禁原因（聊天违规）
	/// </summary>
	public const int BAN_REASON_IVALID_WORDS = 6;
	/// <summary>
	/// 账户封禁原因（疑似外挂）
	/// </summary>
	public const int BAN_REASON_OFFLINE_SUSPECT = 7;
	/// <summary>
	/// 账户封禁原因（离线奖励）
	/// </summary>
	public const int BAN_REASON_OFFLINE_CHEAT = 8;
	/// <summary>
	/// 账户封禁原因（卖资源）
	/// </summary>
	public const int BAN_REASON_SELL_RESOURCES = 98;


	/// <summary>
	/// 账户封禁原因（服务器自动封）
	/// </summary>
	public const int BAN_REASON_AUTO_BAN = 99;

    /// <summary>
    /// Label that receives the full ban message built by GetDescription.
    /// </summary>
    public UILabel _description;
    /// <summary>
    /// Set in OnOpen; stays null when the popup is opened with a parameter of another type, and
    /// then the description is empty.
    /// </summary>
    Parameter param = null;

	//是否请求过绑定的信息
	private bool isCalledBindingInfo = false;

    /// <summary>
    /// Filled by whoever opens the popup. reason is matched against the BAN_REASON_ constants, and
    /// any negative timestamp selects the permanent-ban wording.
    /// </summary>
    public class Parameter : PopupParameter
    {
        public string username;
        public long reason;
        /// <summary>
        /// Server-time value that temporary-ban messages show as year, month, day and HH:mm after
        /// Utils.ServerTime2DateTime converts it.
        /// </summary>
        public long timestamp;
    }
	//------------------------------------------------------------------------------------------

	void RequestUserBindingInfo(Action action)
	{

		// Only the first call per dialog instance reaches the server; later calls run the action
		// at once. The flag is set before the reply arrives, so a press while the request is
		// pending runs its action straight away. If the request fails, that call's action is
		// dropped and the flag stays set, so the next press skips the request and runs its action
		// directly.
		if(isCalledBindingInfo)
		{
			action();
			return;
		}
		isCalledBindingInfo = true;
		var hashtable = new System.Collections.Hashtable();
		// The player is identified by AccountId, which is replaced by IxnelixID whenever that ID
		// is non-empty.
		hashtable.Add("fpid", AccountManager.Instance.AccountId);//兼容1.0
		if(!string.IsNullOrEmpty(AccountManager.Instance.IxnelixID)){
			hashtable ["fpid"] = AccountManager.Instance.IxnelixID;
		}
		MessageHub.inst.GetPortByAction("call:account").SendLoader (hashtable,
			(bool ret, object orgData) => {
				if (ret)
				{
					// The list is emptied before refilling so entries from an earlier fetch do not
					// remain.
					AccountManager.Instance.ClearAccounts();
					Hashtable hash = orgData as Hashtable;

					// The reply holds up to five numbered slots, account_name_1 to account_name_5.
					// A slot is added only when both its name and type are present and non-null,
					// and a missing or unparsable mtime becomes 0.
					for(int i=0;i<5;i++)
					{
						string userKey = "account_name_" + (i + 1);
						string typeKey = "account_type_" + (i + 1);
						string mtimeKey = "account_mtime_" + (i + 1);
						if (hash.ContainsKey(userKey) && hash[userKey] != null
							&& hash.ContainsKey(typeKey) && hash[typeKey] != null)
						{
							string name = hash[userKey].ToString();
							string type = hash[typeKey].ToString();
							int mtime = 0;
							if(hash[mtimeKey] != null)
							{
								string mtimeStr = hash[mtimeKey].ToString();
								int.TryParse(mtimeStr, out mtime);
							}
							AccountManager.Instance.AddAccount(name, type, mtime);
						}
					}

					action();
				}
		}, true, false);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>
	/// 开始游戏
	/// </summary>
	public void OnStartNewGamePressed()
	{
		RequestUserBindingInfo(()=>{
			// An unbound account sees two warnings in a row (AgainConfirm, then
			// ConfirmSignupGame). A bound account sees one warning before sign-up.
			if( AccountManager.Instance.IsNotBindAccount){
				//将提示框和流程的逻辑放在前面是因为B计划后不允许有邮箱登陆signin的情况，所以在onSignup之前加判断
				string content = ScriptLocalization.Get ("account_warning_not_bound_switch_description", true);
				Utils.ShowWarning(content, ChooseConfirmationBox.ButtonState.Confirm, AgainConfirm, null);
			}else{
				string content = ScriptLocalization.Get ("account_warning_bound_new_game_description", true);
				Utils.ShowWarning(content, ChooseConfirmationBox.ButtonState.Confirm, ConfirmSignupGame, null);
			}
		});

	}


	private void AgainConfirm(){//重复确认
		string content = ScriptLocalization.Get ("account_warning_not_bound_reset_description", true);
		Utils.ShowWarning(content, ChooseConfirmationBox.ButtonState.Confirm, ConfirmSignupGame, null);
	}

	/// <summary>
	/// Reached only from a confirmed warning; it signs up a fresh account and then closes this
	/// popup.
	/// </summary>
	private void ConfirmSignupGame(){
		AccountManager.Instance.Signup();
		CloseSelf();
	}

	//------------------------------------------------------------------------------------------

	/// <summary>
	/// 切换账号
	/// </summary>
	public void OnSwitchAccountPressed()
	{
		RequestUserBindingInfo(()=>{
			// Runs only after RequestUserBindingInfo has had its chance to refill AccountManager's
			// account list.
			UI.UIManager.inst.OpenPopup("Account/AccountSwitchPopup", null);
		});
	}

	/// <summary>
	/// 联系客服
	/// </summary>
	public void OnContactServiePressed()
	{
		// Resets the support service state before AccountManager shows the help screen.
		AIhelpService.Instance.Reset();
		AccountManager.Instance.ShowFASQs();
	}

	/// <summary>
	/// 关闭界面
	/// </summary>
	void CloseSelf()
	{
		UI.UIManager.inst.ClosePopup(this.ID);
	}

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        LoginErrLog("Init");
        // Runs on every OnOpen, after param has been assigned.
        _description.text = GetDescription(param);
    }

    /// <summary>
    /// 获取描述文本
    /// </summary>
    /// <param name="p">参数</param>
    /// <returns>描述文本</returns>
    private string GetDescription(Parameter p)
    { 
        // Returns an empty text when no Parameter was given.
        if(param == null) return string.Empty;

        string key;

        // Converted once up front, even for reasons whose message never shows the date.
        DateTime banTime = Utils.ServerTime2DateTime(p.timestamp);

        // Each reason picks a permanent key when timestamp < 0 and a temporary key otherwise.
        // Placeholders 0 to 4 receive the username, year, month, day and a zero-padded time, so a
        // time of 9:05 is shown as "09:05". Reasons 7 and 8 share one verification message with no
        // placeholders, and any unlisted reason yields an empty string.
        switch (p.reason)
        {
			case BAN_REASON_NORMAL:
                key = p.timestamp < 0 ? "account_banned_permanent_abnormal_description" 
                    : "account_banned_temporary_activity_description";
				return Utils.XLAT (key, new object[] {
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			case BAN_REASON_ROBOT:
                key = p.timestamp < 0 ? "account_banned_permanent_software_description" 
                    : "account_banned_temporary_software_description";
				return Utils.XLAT (key, new object[] {
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			case BAN_REASON_REFUNDS:
                key = p.timestamp < 0 ? "account_banned_permanent_gains_description"
                    : "account_banned_temporary_gains_description";
				return Utils.XLAT (key, new object[] {
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			case BAN_REASON_BUY_RESOURCES:
                key = p.timestamp < 0 ? "account_banned_permanent_resource_buying_description"
                    : "account_banned_temporary_resource_buying_description";
				return Utils.XLAT (key, new object[] {
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			case BAN_REASON_OTHER_PAY:
                key = p.timestamp < 0 ? "account_banned_permanent_puppet_description" 
                    : "account_banned_temporary_puppet_description";
				return Utils.XLAT (key, new object[]{ 
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			case BAN_REASON_IVALID_WORDS:
                key = p.timestamp < 0 ? "account_banned_permanent_speech_description" 
                    :"account_banned_temporary_speech_description";
				return Utils.XLAT (key, new object[]{ 
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			case BAN_REASON_SELL_RESOURCES:
				key = p.timestamp < 0 ? "account_banned_permanent_resource_selling_description" 
				:"account_banned_temporary_resource_selling_description";
				return Utils.XLAT (key, new object[]{ 
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

			// Uses the same two keys as BAN_REASON_NORMAL.
			case BAN_REASON_AUTO_BAN:
                key = p.timestamp < 0 ? "account_banned_permanent_abnormal_description" 
                    :"account_banned_temporary_activity_description";
				return Utils.XLAT (key, new object[]{ 
					"0", p.username, 
					"1", banTime.Year.ToString(), "2", banTime.Month.ToString(), "3", banTime.Day.ToString(),
					"4", string.Format("{0:00}:{1:00}", banTime.Hour, banTime.Minute)
				});

            case BAN_REASON_OFFLINE_SUSPECT:
                return Utils.XLAT("account_verification_failed_ban_description");

            case BAN_REASON_OFFLINE_CHEAT:
                return Utils.XLAT("account_verification_failed_ban_description");
        }
        return string.Empty;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // The cast uses as, so a parameter of any other type leaves param null and the description
        // empty.
        param = orgParam as Parameter;
        Init();
    }


	public static void LoginErrLog(string msg)
	{

	}

}
