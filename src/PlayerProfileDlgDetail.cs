/*
 * Shows one player's profile for the uid given in the dialog parameter, in a self layout or an
 * other-player layout. OnShow subscribes to hero updates and sends two requests. The profile reply
 * rebuilds the stats table, and the basic-info reply refreshes labels, portrait, alliance symbol
 * and buttons through UpdateUI. UpdateState picks the scroll view and table that later updates
 * draw into. OnHide clears the button handlers that UpdateBtns adds and unsubscribes, and OnClose
 * empties the third-party hero and gem inventories.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using I2.Loc;

public class PlayerProfileDlgDetail :  UI.Dialog {
	const string IMAGE_PRE = "Texture/Hero/player_portrait_";

	public class Parameter : UI.Dialog.DialogParameter
	{
		public long uid;
	}

	public UILabel title;
	public PlayerProfileInfo info;
	public AllianceSymbol mAllianceSymbol;
	public UITexture image;

	public UIScrollView scrollViewSelf;
	public UIScrollView scrollViewOther;
	public UITable detailTableSelf;
	public UITable detailTableOhter;
	public GameObject otherView;
	public GameObject selfView;
	public UIButton btnSendWonderGift;

	public UIButton btn1;
	public UILabel btnLabel1;

	public UIButton btn2;
	public UILabel btnLabel2;

	public UIButton btn3;
	public UILabel btnLabel3;

	public UIButton btn4;
	public UILabel btnLabel4;

	public Icon contentTemplate;
	public Icon titleTemplate;

	public UISprite titleSprite;
	public UITexture titleTexture;
	public UILabel titleText;

	public UISprite heroProfileNewSprite;

    public UIButton nominateButton;

	public PlayerProfileDetailEquipmentPanel equipmentPanel;

	public ArtifactSlot[] allArtifactSlot;
	public ArtifactTimeLimitedSlot artifactTimeLimitedSlot;

	public UIGrid buttonContainer;

	/// <summary>
	/// Player being viewed; compared with PlayerData.inst.uid throughout to choose self or other
	/// behaviour.
	/// </summary>
	private long uid;
	/// <summary>
	/// Point at the self or other variants chosen by UpdateState; UpdateTable and UpdateHeroInfo
	/// draw into whichever is current.
	/// </summary>
	private UIScrollView scrollView;
	private UITable detailTable;

	public override void OnOpen(UIControler.UIParameter param) {
		Parameter cparam = param as Parameter;
		uid = cparam != null ? cparam.uid : PlayerData.inst.uid;
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);

		DB.DBManager.inst.GetInventory(BagType.Hero).ClearThirdPartyInventory();
		DB.DBManager.inst.DB_Gems.ClearThirdPartyInventory();
	}

	public override void OnShow(UIControler.UIParameter param) {
		base.OnShow(param);

		Parameter cparam = param as Parameter;
		if (cparam != null)
		{
			uid = cparam.uid;
		}

		// Subscribing before the requests go out lets hero updates refresh artifact slots while
		// the dialog is visible.
		AddEventHandler();

		SendMsg(uid);
		LoadUserBasicInfo (uid);
		// Runs right away, so detailTable and scrollView are already chosen when either reply
		// arrives.
		UpdateState ();
	}

	public override void OnHide(UIControler.UIParameter param)
	{
		base.OnHide(param);

		// UpdateBtns adds handlers with onClick.Add each time it runs, so they are cleared here
		// before the next show adds them again.
		btn1.onClick.Clear ();
		btn2.onClick.Clear ();
		btn3.onClick.Clear ();
		btn4.onClick.Clear ();

		artifactTimeLimitedSlot.ClearData();
		RemoveEventHandler();
	}

	public void OnBackBtnClick() {
		UIManager.inst.BackToPreDlg ();
	}

	public void OnCloseBtnClick() {
		UIManager.inst.CloseDlg ();
	}

	public void OnRenameBtnClick() {
		PlayerProfileRenamePopup.Parameter param = new PlayerProfileRenamePopup.Parameter();
		param.closeCallBack = OnRenamePopupClose;
		UIManager.inst.OpenPopup ("PlayerProfileRenamePopup", param);
	}

    public void OnNominateBtnClick()
    {
        UserData userData = DBManager.inst.DB_User.Get(uid);
        if (userData != null)
        {
            WonderData wd = DBManager.inst.DB_Wonder.Get(userData.world_id);
            // Titles are only handled while the viewed player's kingdom wonder is in the
            // "protected" state.
            if (wd != null && wd.State == "protected")
            {
                Hashtable postData = new Hashtable();
                postData.Add("target_world_id", userData.world_id);
                MessageHub.inst.GetPortByAction("wonder:loadTitleInfo").SendRequest(postData, (ret, data) =>
                {
                    if (ret)
                    {
                        if (data != null)
                        {
                            // Stores the returned title table so the DB_WonderTitle lookups below
                            // see the current data.
                            ConfigManager.inst.DB_WonderTitle.UpdateWonderTitleData(data as Hashtable);
                        }

                        // A king gets the title management dialog; anyone else gets a read-only
                        // popup for the viewed player's title.
                        if (PlayerData.inst.userData.IsKing)
                        {
                            UIManager.inst.OpenDlg("Wonder/KingdomTitleDlg", new KingdomTitleDlg.Parameter()
                            {
                                kingdomId = userData.world_id,
                                needNominateUserId = (wd != null && wd.KING_UID == PlayerData.inst.uid && wd.KING_UID != uid) ? uid : 0
                            }, true, true, true);
                        }
                        else
                        {
                            WonderTitleInfo wonderTitleInfo = ConfigManager.inst.DB_WonderTitle.Get(userData != null ? userData.Title.ToString() : string.Empty);
                            // Nothing opens when the viewed player's Title has no config entry.
                            if (wonderTitleInfo != null)
                            {
                                UIManager.inst.OpenPopup("Wonder/KingdomTitleInfoPopup", new KingdomTitleInfoPopup.Parameter()
                                {
                                    kingdomId = userData.world_id,
                                    wonderTitleInfo = wonderTitleInfo,
                                    showKingBenefit = userData != null && userData.IsKing,
                                    needViewInfo = false,
                                });
                            }
                        }
                    }
                }, true);
            }
        }
    }

    void OnRenamePopupClose() {
		UpdateUI ();
	}

	public void OnChangePortraitClick() {
		UIManager.inst.OpenDlg ("PlayerProfile/PlayerProfileChangePortraitDlg");
	}

	public void OnSettingBtnClick() {
		UIManager.inst.OpenDlg ("SettingDlg", null, true, true, true);
	}

	public void OnChangeMottoBtnClick()
	{
		UIManager.inst.OpenPopup("PlayerProfileChangeMottoPopup", new PlayerProfileChangeMottoPopup.Parameter() { closeCallBack = UpdateUI });
	}

	public void OnButtonSendWonderGiftClicked()
	{
		UserData userData = DBManager.inst.DB_User.Get(uid);
		if (userData != null)
		{
			// Gifts are addressed to the viewed player only inside the same kingdom; otherwise
			// receiverId is 0.
			long receiverId = PlayerData.inst.userData.world_id == userData.world_id ? uid : 0;
			WonderGiftDlg.Parameter param = new WonderGiftDlg.Parameter { receiverId = receiverId };
			UIManager.inst.OpenDlg("Wonder/WonderGiftDlg", param, true, true, true);
		}
	}

	/// <summary>
	/// Runs after basic info loads and again when the rename or motto popup closes. It ends by
	/// repositioning the button grid, since UpdateBtns can show or hide the gift button.
	/// </summary>
	private void UpdateUI() {
		UpdateState ();
		UpdateHeroInfo ();
		UpdateTitle ();
		UpdateSymbol ();
		UpdateImage ();
		UpdateBtns ();
		UpdateHeroProfileNewStatus ();

        buttonContainer.repositionNow = true;
        buttonContainer.Reposition();
	}

	private void UpdateHeroProfileNewStatus()
	{
		if (heroProfileNewSprite)
		{
			NGUITools.SetActive(heroProfileNewSprite.gameObject, HeroProfileUtils.HasNewHeroProfile());
		}
	}

	private void UpdateState() {
		// Both views are toggled here and again in the branch below; the branch also picks the
		// matching scroll view and table.
		otherView.SetActive (uid != PlayerData.inst.uid);
		selfView.SetActive (uid == PlayerData.inst.uid);

		if (uid == PlayerData.inst.uid) {
			otherView.SetActive (false);
			selfView.SetActive (true);
			scrollView = scrollViewSelf;
			detailTable = detailTableSelf;
		} else {
			otherView.SetActive (true);
			selfView.SetActive (false);
			scrollView = scrollViewOther;
			detailTable = detailTableOhter;
		}

		UpdateArtifactStatus();
	}

	private void UpdateBtns() {
		UserData use = DBManager.inst.DB_User.Get (uid);
		btn1.onClick.Clear ();
		btn2.onClick.Clear ();
		btn3.onClick.Clear ();
		btn4.onClick.Clear ();
		btn1.isEnabled = true;
		// Button 1 opens your own alliance when the viewed player shares it, or that alliance's
		// detail when it differs. If the viewed player has no alliance and you do, it becomes an
		// invite that only members with title 4 or higher can use; otherwise it is disabled.
		if (use.allianceId != 0) {
			if (use.allianceId == PlayerData.inst.allianceId) {
				btn1.onClick.Add (new EventDelegate (OnAllianceBtnClick));
			} else {
				btn1.onClick.Add (new EventDelegate (OnOtherAllianceBtnClick));
			}
			btnLabel1.text = Utils.XLAT("id_uppercase_alliance");
		} else if (PlayerData.inst.allianceId != 0) {
			AllianceMemberData member = PlayerData.inst.allianceData.members.Get(PlayerData.inst.uid);
			if (member.title >= 4) {
				btn1.onClick.Add (new EventDelegate (OnInviteAllianceBtnClick));
			}else{
				btn1.isEnabled = false;
			}
			btnLabel1.text = Utils.XLAT("player_profile_alliance_invite");
		} else {
			btn1.isEnabled = false;
			btnLabel1.text = Utils.XLAT("id_uppercase_alliance");
		}
			
		btn2.onClick.Add (new EventDelegate (OnCommentBtnClick));
		btnLabel2.text = Utils.XLAT("player_profile_comment");

		btn3.onClick.Add (new EventDelegate (OnMailBtnClick));
		btnLabel3.text = Utils.XLAT("player_profile_mail");

		btn4.onClick.Add (new EventDelegate (OnManagerBtnClick));
		btnLabel4.text = Utils.XLAT("player_profile_manage");

        UpdateNominateBtnStatus();

		// The royal gift button shows only to the king of the viewed player's kingdom.
		if (use.world_id == PlayerData.inst.userData.world_id
			&& PlayerData.inst.userData.IsKing)
		{
			NGUITools.SetActive(btnSendWonderGift.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(btnSendWonderGift.gameObject, false);
		}
	}

    private void UpdateNominateBtnStatus()
    {
        UserData use = DBManager.inst.DB_User.Get(uid);
        WonderData wd = use == null ? null : DBManager.inst.DB_Wonder.Get(use.world_id);
        WonderTitleInfo info = ConfigManager.inst.DB_WonderTitle.Get(use.Title.ToString());
        // Shown while the kingdom wonder is protected and either the local player is king or the
        // viewed player already holds a title.
        bool isNominateButtonActive = (wd != null && wd.State == "protected" && (PlayerData.inst.userData.IsKing || use.Title > 0));
        NGUITools.SetActive(nominateButton.gameObject, isNominateButtonActive);
        // A titled player shows the title icon and name; an untitled one shows the plain sprite
        // and the generic "titles" text.
        NGUITools.SetActive(titleSprite.gameObject, use.Title <= 0);
        NGUITools.SetActive(titleTexture.gameObject, use.Title > 0);
        titleText.text = use.Title > 0 && info != null ? info.Name : Utils.XLAT("id_titles");
        // The title texture is loaded only when the nominate button is active and a title config
        // was found.
        if (isNominateButtonActive && info != null)
        {
            BuilderFactory.Instance.HandyBuild(titleTexture, "Texture/Kingdom/" + info.icon, null);
        }
    }

	private void UpdateTable(Hashtable args)
	{
        Transform tb = detailTable.transform;
        // Each child is detached before Destroy. Destroy only takes effect at the end of the
        // frame, so without the detach childCount would never reach zero and the loop would never
        // end.
        while (tb.childCount > 0)
        {
            Transform trans = tb.GetChild(0);
            trans.gameObject.SetActive(false);
            trans.transform.parent = null;
            GameObject.Destroy(trans.gameObject);
        }

		// Your own profile lists combat and power values from the server, then four config-driven
		// sections. Another player's profile lists combat stats only.
		if (uid == PlayerData.inst.uid) {
			AddBacicPlayerprofileInfo("combat_stats", args);
			AddBacicPlayerprofileInfo("power", args);
			AddPlayerprofileInfo ("military");
			AddPlayerprofileInfo ("resource");
			AddPlayerprofileInfo ("city_development");
			AddPlayerprofileInfo ("city_defense");
		} else {
			AddBacicPlayerprofileInfo("combat_stats", args);
		}

		// Lays out the new rows now that the table holds them all.
		detailTable.Reposition ();
	}

	/// <summary>
	/// Adds a section heading, then one row per config entry in ascending oder. Each value is the
	/// server value under the entry's ID, or the ID itself when args lacks it: an entry whose ID
	/// maps to 120 in args shows "120".
	/// </summary>
	private void AddBacicPlayerprofileInfo(string category, Hashtable args)
	{
		AddInfoTitle (category);
		List<ConfigPlayerProfileInfo >list = ConfigManager.inst.DB_PlayerProfile.GetPlayerProfileInfoByCategory (category);
		list.Sort (delegate (ConfigPlayerProfileInfo x, ConfigPlayerProfileInfo y) {
			return x.oder.CompareTo(y.oder);
		});
		for (int i = 0; i < list.Count; i++) {
			ConfigPlayerProfileInfo profileInfo = list[i];
			GameObject obj = NGUITools.AddChild (detailTable.gameObject, contentTemplate.gameObject);
			obj.SetActive(true);
			obj.GetComponent<Icon> ().FeedData (new IconData(null, profileInfo.Name, args != null && args.ContainsKey(profileInfo.ID) ? args[profileInfo.ID].ToString() : profileInfo.ID));
		}
		// The kills value sits in the header info block, not in the table, and is only set when
		// the reply carries troops_killed.
		if (info.killValue != null && args != null && args.ContainsKey("troops_killed"))
		{
			info.killValue.text = args["troops_killed"].ToString();
		}
	}

	private void AddPlayerprofileInfo(string category)
	{
		AddInfoTitle (category);
		AddInfoByCategory (category);
	}

	/// <summary>
	/// Same ordering as the basic section, but the values come from each config entry's
	/// DisplayContent rather than from the server reply.
	/// </summary>
	private void AddInfoByCategory(string category) {
		List<ConfigPlayerProfileInfo >list = ConfigManager.inst.DB_PlayerProfile.GetPlayerProfileInfoByCategory (category);
		list.Sort (delegate (ConfigPlayerProfileInfo x, ConfigPlayerProfileInfo y) {
			return x.oder.CompareTo(y.oder);
		});
		for (int i = 0; i < list.Count; i++) {
			ConfigPlayerProfileInfo info = list[i];
			GameObject obj = NGUITools.AddChild (detailTable.gameObject, contentTemplate.gameObject);
			obj.SetActive(true);
            obj.GetComponent<Icon>().FeedData(new IconData(null, info.Name, info.DisplayContent));
		}
	}

	private void AddInfoTitle(string title) {
        GameObject obj = NGUITools.AddChild(detailTable.gameObject, titleTemplate.gameObject);
		obj.SetActive(true);
		// The category name is turned into a localization key, so "power" looks up
		// "lord_details_power_subtitle".
		string str = string.Format ("lord_details_{0}_subtitle", title);
        obj.GetComponent<Icon>().FeedData(new IconData(null, Utils.XLAT(str)));
	}

	private void UpdateImage()
	{
		UserData use = DBManager.inst.DB_User.Get (uid);
		// A negative portrait index leaves the current texture unchanged.
		if (use.portrait >= 0) {
			Utils.SetPortrait(image, use.PortraitPath);
		}
	}

	private void UpdateTitle()
	{
		title.text = ScriptLocalization.Get ("player_profile_name", true);
	}

	private void UpdateSymbol()
	{
		UserData userdata = DBManager.inst.DB_User.Get (uid);
		AllianceData allianceData = DBManager.inst.DB_Alliance.Get (userdata.allianceId);
		// The symbol is hidden whenever no alliance record is found for the viewed player's
		// allianceId.
		if (allianceData != null) {
			mAllianceSymbol.gameObject.SetActive (true);
			mAllianceSymbol.SetSymbols (allianceData.allianceSymbolCode);
		} else {
			mAllianceSymbol.gameObject.SetActive (false);
		}
	}

	private void UpdateHeroInfo() {
		UserData user = DBManager.inst.DB_User.Get (uid);
		equipmentPanel.SetData (user);

		AllianceData alliance = DBManager.inst.DB_Alliance.Get (user.allianceId);

		info.name.text = ScriptLocalization.Get("player_profile_playername", true) + ":";
		info.nameValue.text = user.userName;
		info.alliance.text = ScriptLocalization.Get("player_profile_alliance", true) + ":";
		if (alliance != null) {
			info.allianceValue.text = alliance.allianceFullName;
		} else {
			// Shown when the viewed player's alliance record is not found.
			info.allianceValue.text = "--";
		}
		info.kiongdom.text = ScriptLocalization.Get("player_profile_kingdom", true) + ":";
		info.kingdomValue.text = user.world_id.ToString();
		info.group.text = ScriptLocalization.Get("id_kingdom_group", true) + ":";
		info.groupValue.text = user.groupName;
		info.motto.text = ScriptLocalization.Get("player_profile_motto", true) + ":";
		info.mottoValue.text = user.signature;
		info.power.text = ScriptLocalization.Get("player_profile_power", true) + ":";
		info.powerValue.text = user.power.ToString();

		// Only the caption is set here; killValue is filled from the profile reply in
		// AddBacicPlayerprofileInfo.
		info.kill.text = ScriptLocalization.Get("player_profile_kills", true) + ":";

		// Scrolls the current view back to its start after the labels change.
		scrollView.ResetPosition();
	}
	
	void SendMsg(long uid)
	{
		HubPort port = MessageHub.inst.GetPortByAction ("player:loadUserProfile");
		Hashtable postData = new Hashtable();
		// Sends the local player's uid as uid and the viewed player as target_uid.
		postData ["uid"] = PlayerData.inst.uid;
		postData ["target_uid"] = uid;

		CityData cityData = DBManager.inst.DB_City.GetByUid(uid);
		// Uses 0 when no city for the viewed player is cached in DB_City.
		postData ["target_city_id"] = cityData == null ? 0 : cityData.cityId;
		
		port.SendRequest (postData, OnProfileLoaded, true);
	}

	private void LoadUserBasicInfo(long uid) {
		HubPort port = MessageHub.inst.GetPortByAction ("Player:loadUserBasicInfo");
		Hashtable postData = new Hashtable();
		postData ["target_uid"] = uid;
		// A successful reply triggers UpdateUI, which reads this player from DB_User.
		port.SendRequest (postData, OnBasicInfoLoaded, true);
	}
	
	void OnProfileLoaded(bool result, object args)
	{
		if (result) {
			// The reply is passed on even if it is not a Hashtable; UpdateTable then treats the
			// null args as having no values.
			Hashtable ht = args as Hashtable;
            UpdateTable(ht);
		}
	}

	void OnBasicInfoLoaded(bool result, object args)
	{
		if (result)
		{
			UpdateUI();
		}
	}

	private void OnAllianceBtnClick() {
		UIManager.inst.OpenDlg ("Alliance/AllianceDlg",null, true, true, true);
	}

	private void OnOtherAllianceBtnClick() {
		UserData userData = DBManager.inst.DB_User.Get (uid);
		Hashtable postData = new Hashtable();
		postData ["alliance_id"] = userData.allianceId;
		// Loads the alliance's details first and opens the join dialog only on success, using the
		// alliance data cached in DB_Alliance.
		MessageHub.inst.GetPortByAction ("Alliance:getAllianceDetailInfo").SendRequest(postData, delegate(bool ret, object data) {
			if(ret){
				AllianceJoinAndApplyDialog.Parameter param = new AllianceJoinAndApplyDialog.Parameter();
				param.allianceData = DBManager.inst.DB_Alliance.Get (userData.allianceId);
				// Players already in an alliance get a view-only dialog rather than a join or
				// apply one.
				param.justView = PlayerData.inst.allianceId > 0;
				UIManager.inst.OpenDlg ("Alliance/AllianceJoinAndApplyDialog",param, true, true, true);
			}
		}, true);
	}
	
	private void OnManagerBtnClick() {
        Utils.PopUpCommingSoon();
	}

	private void OnMailBtnClick() {
		UserData user = DBManager.inst.DB_User.Get (uid);
		PlayerData.inst.mail.ComposeMail(new List<string>() { user.userName });
	}

	public void onCopyNameClick()
	{
		UserData user = DBManager.inst.DB_User.Get (uid);
		Utils.SetClipboardText (user.userName);
		string toastText = ScriptLocalization.Get("toast_player_profile_copy_name_success", true);
		// The copy confirmation toast stays for one second.
		UIManager.inst.toast.Show(toastText, null, 1f);
	}

	private void OnInviteAllianceBtnClick()
	{
		AllianceInviteConfirmPopup.Parameter param = new AllianceInviteConfirmPopup.Parameter();
		param.uid = uid;
		UIManager.inst.OpenPopup ("Alliance/AllianceInviteConfirmPopup", param);
	}

	private void OnCommentBtnClick()
	{
        Utils.PopUpCommingSoon();
	}

	private void UpdateArtifactStatus()
	{
		// Each artifact slot and the time-limited slot reload their display for the viewed uid,
		// not for the local player.
		for (int i = 0; i < allArtifactSlot.Length; i++)
		{
			allArtifactSlot[i].RefreshForPlayer(uid);
		}

		artifactTimeLimitedSlot.RefreshForPlayer(uid);
	}

	/// <summary>
	/// Any hero data update refreshes the artifact slots; the id it receives is not used.
	/// </summary>
	private void OnHeroDataUpdated(long cityId)
	{
		UpdateArtifactStatus();
	}

	private void AddEventHandler()
	{
		// Removing before adding keeps a single subscription even if OnShow runs twice without an
		// OnHide in between.
		DBManager.inst.DB_hero.onDataUpdated -= OnHeroDataUpdated;
		DBManager.inst.DB_hero.onDataUpdated += OnHeroDataUpdated;
	}

	private void RemoveEventHandler()
	{
		DBManager.inst.DB_hero.onDataUpdated -= OnHeroDataUpdated;
	}
}
