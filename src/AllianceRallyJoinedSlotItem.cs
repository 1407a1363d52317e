/*
 * Fills one joined rally or reinforcement slot from the march, user, hero and legend-card tables,
 * keyed by the march id passed to SetData. SetData caches the id and RallyInfoData and sets the
 * owner, level, troop count and leader markers once. It then runs RefreshUI, RefreshTroops,
 * RefreshDragon and RefreshHeroCards, while Refresh repeats only RefreshUI for the per-second
 * countdown. OnClickHandler toggles the expanded panel and resizes the background after a short
 * delay, then calls OnOpenCallBackDelegate so the parent table can lay out again. For slots with
 * no march, a click only shows a toast chosen by isLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceRallyJoinedSlotItem : MonoBehaviour{
	public UITexture playerIcon;
	public UILabel playerName;
	public UILabel playerLevel;
	public UILabel troopsCount;
	public UIProgressBar progressBar;
	public UILabel progressLabel;
	public UIButton speedUpBt;
	public UILabel tip;
	public UISprite dragonIcon;
	public UISprite dragonPhantomIcon;
	public GameObject OpenContent;
	public GameObject dragonContent;
	public UISprite openBg;
	public UISprite normalBg;
	public DragonUIInfo dragonInfo;
	public UILabel noDragonLabel;
	public MarchTroopsUIInfo marchInfo;
	public UITable childContainer;
	public UIButton disband;
	public ParliamentHeroItemExtList heroList;

	/// <summary>
	/// Set by the parent row even for open and locked slots, so OnClickHandler can still look up
	/// the rally by Data.DataID when there is no march.
	/// </summary>
	public RallyInfoData Data { get; set; }
	/// <summary>
	/// Stays 0 unless SetData runs, which is what OnClickHandler tests with march_id &lt;= 0 to
	/// take the toast-only branch.
	/// </summary>
	private long march_id;

	/// <summary>
	/// Flipped on every click of a joined slot; it drives OpenContent visibility and which
	/// background height the delayed resize picks.
	/// </summary>
	private bool isOpen;
	/// <summary>
	/// Entries are released, hidden and destroyed in Clear.
	/// </summary>
	private List<AllianceRallyTroopItem> troopItems = new List<AllianceRallyTroopItem>();
	/// <summary>
	/// Invoked at the end of the delayed resize in OnClickHandler; the parent row copies its own
	/// delegate here, and the container points that delegate at a table reposition.
	/// </summary>
	public Action OnOpenCallBackDelegate;

	/// <summary>
	/// True until the first expanded resize; the first open and later opens add different padding
	/// to the measured height.
	/// </summary>
	private bool fistTime = true;
	public UILabel superDescLabel;
	public GameObject leaderFlag;

	/// <summary>
	/// Defaults to true, so a slot that never gets Empty called on it reads as locked; Empty sets
	/// it false, which changes the toast shown in OnClickHandler.
	/// </summary>
	public bool isLock = true;

	/// <summary>
	/// Requires the march to be present in DB_March and the rally in DB_Rally, since both records
	/// are read without a null check here.
	/// </summary>
	public void SetData(long march_id, RallyInfoData data)
	{
		this.march_id = march_id;
		this.Data = data;

		MarchData marchData = DBManager.inst.DB_March.Get(march_id);

		troopsCount.text = marchData.troopsInfo.totalCount.ToString();
		DB.UserData userInfo = DBManager.inst.DB_User.Get(marchData.ownerUid);

		DB.RallyData rally = DBManager.inst.DB_Rally.Get(Data.DataID);
		// The super-rally label and leader flag show only on the slot whose march owner is also
		// the rally owner, i.e. the leader's own march in a super rally.
		if(marchData.IsSuperRally() && marchData.ownerUid == rally.ownerUid)
		{
			superDescLabel.gameObject.SetActive(true);
			leaderFlag.gameObject.SetActive(true);
		}
		else
		{
			superDescLabel.gameObject.SetActive(false);
			leaderFlag.gameObject.SetActive(false);
		}

		// Name and portrait are set only when the owner's user record is loaded.
		if (userInfo != null) {
			playerName.text = userInfo.userName;
			string customPath = DB.UserData.GetPortraitIconPath (userInfo.portrait);
			CustomIconLoader.Instance.requestCustomIcon (playerIcon, customPath, userInfo.Icon, false);
			LordTitlePayload.Instance.ApplyUserAvator(playerIcon, userInfo.LordTitle, 2);
		}
			
		// Level comes from the hero table keyed by the owner uid and is blanked when no hero
		// record exists.
		DB.HeroData hdata = DBManager.inst.DB_hero.Get(marchData.ownerUid);
		if (playerLevel != null) {
			if (hdata != null) {
				playerLevel.text = "" + hdata.level;

			} else {
				playerLevel.text = "";
			}
		}

		// Troops, dragon and hero cards are filled only here; the per-second Refresh path updates
		// just the countdown, tip and speed-up button.
		RefreshUI ();
		RefreshTroops ();
		RefreshDragon ();

		RefreshHeroCards();
			
		// The table is repositioned right away so the rows take the sizes of the content just
		// filled.
		NGUITools.SetActive (disband.gameObject, false);
		childContainer.repositionNow = true;
		childContainer.Reposition ();
		// Speed-up shows only while marching: for an attack rally when Data.IsJoined is set, and
		// for a reinforcement when the player owns the march or is its target; RefreshUI applies
		// the same rule every second.
		NGUITools.SetActive (speedUpBt.gameObject, false);
		if (marchData.state == MarchData.MarchState.marching) {
			if (!Data.IsDefense) {
				NGUITools.SetActive(speedUpBt.gameObject, Data.IsJoined);
			}
			else {
				if(marchData.ownerUid == PlayerData.inst.uid || Data.TargetID == PlayerData.inst.uid)
				{
					NGUITools.SetActive(speedUpBt.gameObject, true);
				}
			}
		}
	}

	private void RefreshUI()
	{
		MarchData marchData = DBManager.inst.DB_March.Get(march_id);
		// Returns early when the march has left the table, keeping whatever was last shown.
		if(marchData == null) return;
		JobHandle job = JobManager.Instance.GetJob(marchData.jobId);

		NGUITools.SetActive(speedUpBt.gameObject, false);
		if (marchData.state == MarchData.MarchState.marching)
		{
			if (!Data.IsDefense) {
				NGUITools.SetActive(speedUpBt.gameObject, Data.IsJoined);
			}
			else {
				if(marchData.ownerUid == PlayerData.inst.uid || Data.TargetID == PlayerData.inst.uid)
				{
					NGUITools.SetActive(speedUpBt.gameObject, true);
				}
			}
			// With no job handle the bar and tip keep their previous state.
			if(job != null)
			{
				if(!job.IsFinished())
				{
					NGUITools.SetActive(progressBar.gameObject, true);
					NGUITools.SetActive(tip.gameObject, false);
					// Progress counts up as the time left shrinks: 30 s left of a 120 s job gives
					// 30/120 = 0.25, so the bar shows 0.75.
					float value = (float)job.LeftTime ()/job.Duration();
					value = 1f - value;
					progressBar.value = value;
					string preTip = string.Empty;
					if(!Data.IsDefense)
					{
						preTip = ScriptLocalization.Get("id_rally_marching",true);
					}else
					{
						preTip = ScriptLocalization.Get("id_reinforce_marching",true);
					}
					progressLabel.text = preTip + " " + Utils.FormatTime(job.LeftTime(), false, false, true);
				}else
				{
					// A finished job whose march state is still marching already shows the arrived
					// tip.
					NGUITools.SetActive(progressBar.gameObject, false);
					NGUITools.SetActive(tip.gameObject, true);
					tip.text = ScriptLocalization.Get("id_rally_arrived",true);
				}
			}
		}else
		{
			// Any state other than marching counts as arrived for attacks and as reinforced for
			// reinforcements.
			NGUITools.SetActive(progressBar.gameObject, false);
			NGUITools.SetActive(tip.gameObject, true);
			if(!Data.IsDefense)
			{
				tip.text = ScriptLocalization.Get("id_rally_arrived",true);
			}else
			{
				tip.text = ScriptLocalization.Get("war_rally_uppercase_reinforced",true);
			}
		}
	}

	/// <summary>
	/// Slots without a march only show a toast. Locked slots explain the slot limit, with separate
	/// text for GVE and RAB rallies, and open slots tell the player they already joined. Joined
	/// slots toggle the expanded panel.
	/// </summary>
	public void OnClickHandler()
	{
		if(march_id <= 0)
		{
			RallyData rallyData = DBManager.inst.DB_Rally.Get(Data.DataID);

			if(isLock)
			{
				string toast = ScriptLocalization.Get("toast_rally_slot_lock_tip",true);
				if(rallyData != null)
				{
					if(rallyData.type == RallyData.RallyType.TYPE_RALLY_GVE)
					{
						toast = ScriptLocalization.Get("toast_gve_rally_max_slots",true);
					}else if(rallyData.type == RallyData.RallyType.TYPE_RALLY_RAB)
					{
						toast = ScriptLocalization.Get("toast_portal_monster_rally_max_slots",true);
					}
				}
				UIManager.inst.toast.Show(toast, null, 3f, false);
			}else if(rallyData != null && rallyData.isJoined)
			{
				string preId = string.Empty;
				if(rallyData.IsSuperRally())
				{
					preId = "toast_mega_rally_already_joined";
				}else
				{
					preId = "toast_rally_already_joined_tip";
				}
				string toast = ScriptLocalization.Get(preId,true);
				UIManager.inst.toast.Show(toast, null, 3f, false);
			}
			return;
		}
		isOpen = !isOpen;
		NGUITools.SetActive (OpenContent, isOpen);
		// The background is hidden here and shown again in the delayed callback at its new height.
		NGUITools.SetActive (normalBg.gameObject, false);

		DB.MarchData marchData = DBManager.inst.DB_March.Get(march_id);
		// The send-home row shows for reinforcements when the player owns the march or is the
		// target. For attack rallies it shows only when the player leads the rally, it is not
		// being called back, and the march belongs to someone else.
		NGUITools.SetActive(disband.transform.parent.gameObject, false);
		if(Data.IsDefense)
		{
			if(marchData.ownerUid == PlayerData.inst.userData.uid || Data.TargetID == PlayerData.inst.uid )
			{
				NGUITools.SetActive(disband.transform.parent.gameObject, true);
			}
		}
		else
		{
			if(Data.IsCallBack)
			{
				NGUITools.SetActive(disband.transform.parent.gameObject, false);
			}else if(Data.IsMyRally && marchData.ownerUid != PlayerData.inst.uid)
			{
				NGUITools.SetActive(disband.transform.parent.gameObject, true);
			}
		}
		// Measured after a short delay so that the bounds include the content just toggled.
		Utils.ExecuteInSecs (0.01f, delegate() {
			if (!isOpen) {
				// A collapsed row uses a fixed height of 255.
				normalBg.height = 255;
			} else {
				// Expanded height is the measured bound plus padding that depends on whether the
				// send-home row is visible and whether this is the first open; a 400-unit bound
				// with the row visible gives 550 the first time and 430 afterwards.
				Bounds b = NGUIMath.CalculateRelativeWidgetBounds (transform, false);	
				if (disband.transform.parent.gameObject.activeSelf) {//此时为playerItem
					if (fistTime) {
						fistTime = false;
						normalBg.height = (int)b.size.y + 150;
					} else {
						normalBg.height = (int)b.size.y + 30;
					}
				} else {
					if (fistTime) {
						fistTime = false;
						normalBg.height = (int)b.size.y;
					} else {
						normalBg.height = (int)b.size.y + 80;
					}
				}
			}
			NGUITools.SetActive (normalBg.gameObject, true);
			// Rebuilds the parent's collider to match the resized widgets.
			NGUITools.AddWidgetCollider (transform.parent.gameObject);
			childContainer.Reposition ();

			if (OnOpenCallBackDelegate != null) {
				OnOpenCallBackDelegate ();
			}
		});
	}

	/// <summary>
	/// Keeps only the owner's legend cards whose hero config has positionType 2 and that are
	/// assigned to a position, and scales the list to 0.7 on x and y.
	/// </summary>
	private void RefreshHeroCards()
	{
		var march_data = DBManager.inst.DB_March.Get (march_id);
		List<LegendCardData> data_list = DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(march_data.ownerUid);

		List<LegendCardData> display_list = new List<LegendCardData>();
		for(var i = 0; i < data_list.Count; i++)
		{
			ParliamentHeroInfo pInfo = ConfigManager.inst.DB_ParliamentHero.Get(data_list[i].LegendId);
			if(pInfo.positionType == 2 && data_list[i].PositionAssigned)
			{
				display_list.Add(data_list[i]);
			}
		}

		Vector3 temp = heroList.transform.localScale;
		temp.x = temp.y = 0.7f;
		// The list is hidden only when the owner has no cards at all; otherwise it is shown with
		// the filtered subset, which may be empty.
		if(data_list == null || data_list.Count == 0)
		{
			heroList.gameObject.SetActive(false);
		}else
		{
			heroList.transform.localScale = temp;
			heroList.gameObject.SetActive(true);
			heroList.SetData(display_list);
		}
	}

	private void RefreshTroops()
	{
		marchInfo.SetData(march_id);
	}

	/// <summary>
	/// The info panel shows whenever the march carries a dragon, and the real and phantom icons
	/// follow their own march flags; the action key is attack_monster for GVE and RAB rallies and
	/// attack otherwise.
	/// </summary>
	private void RefreshDragon()
	{
		MarchData marchInfo = DBManager.inst.DB_March.Get(march_id);
		string action = ( Data.Type == RallyInfoData.RallyDataType.GVE || Data.Type == RallyInfoData.RallyDataType.RAB ) ? "attack_monster" : "attack";
		NGUITools.SetActive (dragonInfo.gameObject, marchInfo.withDragon);
		NGUITools.SetActive (dragonIcon.gameObject, marchInfo.HasRealDragon());
		NGUITools.SetActive (dragonPhantomIcon.gameObject, marchInfo.HasPhantomDragon());
		NGUITools.SetActive (noDragonLabel.gameObject, !marchInfo.withDragon);
		if (marchInfo.withDragon && marchInfo.withDragon) {
			dragonInfo.SetDragon (marchInfo.dragonId, action, (int)marchInfo.dragon.tendency, marchInfo.dragon.level, marchInfo.dragon.phantomEndTime);
		}
	}

	/// <summary>
	/// The rally leader confirms a repatriate request for this march's owner. The reinforced target
	/// either confirms sending a marching reinforcement back or sends the troops home directly.
	/// Otherwise only the march owner can recall the march, and other players get no action.
	/// </summary>
	public void RecallMarch()
	{
		MarchData marchData = DBManager.inst.DB_March.Get(march_id);
		if(Data.IsMyRally)
		{
			DoubleButtonPopup.Parameter confirm = new DoubleButtonPopup.Parameter ();
			confirm.title = ScriptLocalization.Get("id_uppercase_confirm",true);
			confirm.description = ScriptLocalization.Get("war_rally_repatriate_confirmation",true);
			confirm.leftButtonClickEvent = null;
			confirm.rightButtonClickEvent = () => {
				Hashtable postData = new Hashtable();
                 postData.Add("uid", PlayerData.inst.uid);
                 postData.Add("rally_id", Data.DataID);
                 postData.Add("cancel_uid",marchData.ownerUid);
                 RequestManager.inst.SendRequest("rally:repatriate", postData, null, true);
            };
            UIManager.inst.OpenPopup ("DoubleButtonPopup", confirm);
		}
		else
		{
			if(Data.TargetID == PlayerData.inst.uid)
			{
				if(marchData.state == MarchData.MarchState.marching && marchData.type == MarchData.MarchType.reinforce)
				{
					DoubleButtonPopup.Parameter confirm = new DoubleButtonPopup.Parameter ();
					confirm.title = ScriptLocalization.Get("account_warning_title",true);
					confirm.description = ScriptLocalization.Get("send_troops_back_description", true);
					confirm.leftButtonClickEvent = null;
					confirm.rightButtonClickEvent = () => {
						MessageHub.inst.GetPortByAction("PVP:sendIncomingReinforceBack").SendRequest(Utils.Hash(
							"uid",PlayerData.inst.uid,
							"march_id",marchData.marchId,
							"back_uid",marchData.ownerUid
						),(bool ret, object data) => {
							// Rally detail is requested again only on success; a failed request
							// leaves the screen unchanged.
							if(ret)
							{
								PlayerData.inst.allianceWarManager.RequestRefreshRallyDetail();
							}
						}, true);
					};
					UIManager.inst.OpenPopup ("DoubleButtonPopup", confirm);
				}else
				{
					GameEngine.Instance.marchSystem.SendTroopHome (marchData.ownerUid);
				}
			}else if(marchData.ownerUid == PlayerData.inst.uid)
			{
				GameEngine.Instance.marchSystem.Recall (march_id);
			}
		}
	}

	/// <summary>
	/// Called every second through the parent row, so it touches only the countdown, tip and
	/// speed-up button.
	/// </summary>
	public void Refresh()
	{
		RefreshUI ();
	}

	public void Speeduphandler()
	{
		MarchSpeedUpPopup.Parameter parameter = new MarchSpeedUpPopup .Parameter ();
		parameter.marchData = DBManager.inst.DB_March.Get(march_id);
		UIManager.inst.OpenPopup ("MarchSpeedUpPopup",parameter);
	}

	/// <summary>
	/// Clearing the open callback means a resize still pending from OnClickHandler no longer calls
	/// the parent's handler.
	/// </summary>
	public void Clear()
	{
		for(var i = 0; i < troopItems.Count; i++)
		{
			var t = troopItems[i];
			t.Clear();
			NGUITools.SetActive(t.gameObject, false);
			GameObject.Destroy(t);
		}
		troopItems.Clear();
		OnOpenCallBackDelegate = null;
	}
}
