/*
 * Shows one alliance's public details and, depending on whether the alliance is private and
 * whether the player has already applied, offers join, apply or cancel-application actions. OnOpen
 * takes the AllianceData from its Parameter, draws everything through UpdateUI, and listens for
 * invite/apply changes and for the player's application being accepted, which closes the dialog.
 * The click handlers go through AllianceManager. A failed join sets a flag, so the next Update
 * re-fetches the alliance's detail info and redraws. OnClose removes both listeners, so OnOpen and
 * OnClose must stay paired.
 */
using UnityEngine;
using UI;
using DB;

public class AllianceJoinAndApplyDialog : Dialog
{
	public AllianceSymbol m_AllianceSymbol;
	public UILabel m_AllianceName;
	public UILabel m_LeaderName;
	public UILabel m_Power;
	public UILabel m_MemberCount;
	public UILabel m_Language;
	public UILabel m_GiftLevel;
	public UILabel m_Message;
	public UILabel m_PowerRequired;
	public UILabel m_LevelRequired;
	public GameObject m_PowerRoot;
	public GameObject m_LevelRoot;
	public UITable m_Table;
	public UIButton m_JoinButton;
	public UIButton m_ApplyButton;
	public UIButton m_CancelButton;
	public UIButton m_ContactLeaderButton;
	public GameObject m_AppliedTip;

	/// <summary>
	/// Set once in OnOpen and read by every handler; UpdateUI only warns when it is null, while the
	/// click handlers use it directly.
	/// </summary>
	private AllianceData m_AllianceData;
	/// <summary>
	/// When true, or when the alliance is on another world, every join/apply control and
	/// requirement row is hidden.
	/// </summary>
	private bool m_JustView;
	/// <summary>
	/// Raised by a failed join and consumed by Update, so the refresh request is sent once from the
	/// main loop rather than from inside the callback.
	/// </summary>
	private bool m_NeedReload;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		// The caller must pass this dialog's Parameter; any other parameter type gives null here.
		Parameter param = orgParam as Parameter;
		m_AllianceData = param.allianceData;
		m_JustView = param.justView;

		UpdateUI();

		DBManager.inst.DB_AllianceInviteApply.onDataChanged += OnAllianceInviteApplyChanged;
        AllianceManager.Instance.onPushAcceptApply += OnAcceptApply;
    }

    /// <summary>
    /// An accepted application means the player now belongs to an alliance, so this dialog closes.
    /// </summary>
    private void OnAcceptApply(object data)
    {
        UIManager.inst.CloseDlg();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		DBManager.inst.DB_AllianceInviteApply.onDataChanged -= OnAllianceInviteApplyChanged;
        AllianceManager.Instance.onPushAcceptApply -= OnAcceptApply;
    }

    void Update()
	{
		if (m_NeedReload)
		{
			// Cleared before sending so that only one request goes out per failed join.
			m_NeedReload = false;

			var request = new System.Collections.Hashtable();
			request["alliance_id"] = m_AllianceData.allianceId;
			// The response content is not read here; the callback only redraws from
			// m_AllianceData.
			MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(request, (ret, data) => {UpdateUI();}, true);
		}
	}

	void OnAllianceInviteApplyChanged(long uid, long allianceId)
	{
		// Only changes for the alliance on display cause a redraw; the uid is ignored.
		if (allianceId == m_AllianceData.allianceId)
		{
			UpdateUI();
		}
	}

	void UpdateUI()
	{
		if (m_AllianceData != null)
		{
			// The button is disabled when the player is the alliance creator, because the leader
			// is the creator.
			m_ContactLeaderButton.isEnabled = (m_AllianceData.creatorId != PlayerData.inst.uid);

			m_AllianceSymbol.SetSymbols(m_AllianceData.allianceSymbolCode);
			m_AllianceName.text = string.Format("[{0}] {1}", m_AllianceData.allianceAcronym, m_AllianceData.allianceName);
			m_Language.text = Language.Instance.GetLanguageName(m_AllianceData.language);
			m_Power.text = Utils.FormatThousands(m_AllianceData.power.ToString());
			m_MemberCount.text = string.Format("{0}/{1}", m_AllianceData.memberCount, m_AllianceData.memberMax);
			int giftLevel = ConfigManager.inst.DB_Gift_Level.GetLevelByPoints((int)m_AllianceData.giftPoints);
			m_GiftLevel.text = giftLevel.ToString();

			long leadserUid = m_AllianceData.creatorId;
			UserData leadserUserData = DBManager.inst.DB_User.Get(leadserUid);
			// If the creator is not in the local user table, the leader label keeps its previous
			// text.
			if (leadserUserData != null)
			{
               m_LeaderName.text = leadserUserData.userName;
            }
			else
			{
				D.warn("Bad user data.");
			}

			// A null or empty message falls back to the localized no-motto text.
			if (!string.IsNullOrEmpty(m_AllianceData.publicMessage))
			{
				m_Message.text = m_AllianceData.publicMessage;
			}
			else
			{
				m_Message.text = I2.Loc.ScriptLocalization.Get("alliance_no_motto_description");
			}

			m_PowerRequired.text = Utils.FormatThousands(m_AllianceData.powerLimit.ToString());
			m_LevelRequired.text = Utils.FormatThousands(m_AllianceData.levelLimit.ToString());

			// Viewing only, or an alliance on a different world, removes every action so nothing
			// can be joined or applied to from here.
			if (m_JustView || m_AllianceData.worldId != PlayerData.inst.userData.world_id)
			{
				m_CancelButton.gameObject.SetActive(false);
				m_AppliedTip.gameObject.SetActive(false);
				m_ApplyButton.gameObject.SetActive(false);
				m_JoinButton.gameObject.SetActive(false);
				m_PowerRoot.SetActive(false);
				m_LevelRoot.SetActive(false);
			}
			else
			{
				// Four cases follow: private and applied shows Cancel with the applied tip;
				// private and not applied shows Apply; public and not applied shows Join; public
				// and applied shows none of them.
				bool applied = DBManager.inst.DB_AllianceInviteApply.IsApplied(m_AllianceData.allianceId);
				m_CancelButton.gameObject.SetActive(m_AllianceData.isPirvate && applied);
				m_AppliedTip.gameObject.SetActive(m_AllianceData.isPirvate && applied);
				m_ApplyButton.gameObject.SetActive(!applied && m_AllianceData.isPirvate);
				m_JoinButton.gameObject.SetActive(!applied && !m_AllianceData.isPirvate);
				// Requirement rows appear only before applying and only when they restrict
				// anything: powerLimit 0 hides the power row, and levelLimit 1 hides the level row
				// while 2 or more shows it.
				m_PowerRoot.SetActive(!applied && m_AllianceData.powerLimit > 0);
				m_LevelRoot.SetActive(!applied && m_AllianceData.levelLimit > 1);
				m_Table.Reposition();
			}
		}
		else
		{
			D.warn("Bad alliance data.");
		}
	}

	public void OnJoinClick()
	{
		AllianceManager.Instance.JoinAlliance(m_AllianceData.allianceId, JoinAllianceCallback);
	}

	public void OnApplyClick()
	{
		AllianceManager.Instance.Apply(m_AllianceData.allianceId, ApplyAllianceCallback);
	}

	public void OnCancelClick()
	{
		// The revoke callback redraws the buttons whatever the outcome.
		AllianceManager.Instance.RevokeApplication(m_AllianceData.allianceId, OnRevokeApplication);
	}

    public void OnAllianceMember()
    {
        AllianceOtherMemberDialog.Parameter param = new AllianceOtherMemberDialog.Parameter();
        param.allianceData = m_AllianceData;
        UIManager.inst.OpenDlg("Alliance/AllianceOtherMemberDialog", param, true, true, true);
    }

    public void OnAllianceBoard()
    {
        AllianceBoardDialog.Parameter param = new AllianceBoardDialog.Parameter();
        param.allianceData = m_AllianceData;
        UIManager.inst.OpenDlg("Alliance/AllianceBoardDialog", param, true, true, true);
    }

    public void OnContactLeader()
    {
        // Opens mail composition addressed to the creator's user name; nothing happens if that
        // user is not cached locally.
        long uid = m_AllianceData.creatorId;
        UserData userData = DBManager.inst.DB_User.Get(uid);
        if (userData != null)
        {
            var recipents = new System.Collections.Generic.List<string>();
            recipents.Add(userData.userName);
            UIManager.inst.OpenDlg("Mail/MailComposeDlg",
                new MailComposeDlg.Parameter()
                {
                    recipents = recipents
                },
                true, true, true);
        }
    }

    void OnRevokeApplication(bool ret, object data)
    {
        UpdateUI();
    }

	void JoinAllianceCallback(bool ret, object data)
    {
        // On success the dialog closes and a toast names the alliance read through
        // PlayerData.inst.allianceId after the join.
        if (ret)
        {
            UIManager.inst.CloseDlg(null);
            var alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
            var p = new System.Collections.Generic.Dictionary<string, string>();
            p["Alliance_Name"] = alliance.allianceName;
            var toastData = ConfigManager.inst.DB_Toast.GetData("toast_alliance_join");
            ToastArgs args = new ToastArgs(toastData, p);
            ToastManager.Instance.AddToast("BASIC_TOAST", args);
        }
        else
        {
            // On failure the shown data may be out of date, so Update re-fetches it on the next
            // frame.
            m_NeedReload = true;
        }
    }

    void ApplyAllianceCallback(bool ret, object data)
    {
        // On success the application popup opens for this alliance and a toast names it; a failure
        // leaves the dialog unchanged.
        if (ret)
        {
            AllianceApplication.Parameter param = new AllianceApplication.Parameter();
            param.allianceId = m_AllianceData.allianceId;
            UIManager.inst.OpenPopup("Alliance/AllianceApplication", param);

            var alliance = DBManager.inst.DB_Alliance.Get(m_AllianceData.allianceId);
            var p = new System.Collections.Generic.Dictionary<string, string>();
            p["Alliance_Name"] = alliance.allianceName;
            var toastData = ConfigManager.inst.DB_Toast.GetData("toast_alliance_application");
            ToastArgs args = new ToastArgs(toastData, p);
            ToastManager.Instance.AddToast("BASIC_TOAST", args);
        }
    }

	/// <summary>
	/// Carries the alliance to show and the view-only switch into OnOpen.
	/// </summary>
	new public class Parameter : Dialog.DialogParameter
	{
		public AllianceData allianceData;
		public bool justView;
	}
}
