/*
 * Renders one expandable row for a march stationed at a fortress: owner portrait and name, troop
 * total, dragon markers, a state hint, and a recall or send-home button whose label and visibility
 * depend on who owns the march and the fortress and on alliance titles. SetData loads the march
 * and its owner from the DB tables, then refreshes text, troops, dragon, table layout, button
 * state and leader flag in that order. Clicking toggles the detail section and, after a short
 * delay, sizes the background to the measured content and calls OnOpenCallBackDelegate so the
 * parent list can lay itself out again.
 */
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceFortressJoinedSlotItem : MonoBehaviour
{
    public UITexture playerIcon;
    public UILabel playerName;
    public UILabel memberCount;
    public UILabel troopsCount;
    public UIProgressBar progressBar;
    public UILabel progressLabel;
    public UIButton speedUpBt;
    public UILabel btnsts;
    public UILabel tip;

    public UISprite dragonIcon;
    public UISprite dragonPhantomIcon;
    public GameObject noDragon;
    public GameObject OpenContent;
    public GameObject dragonContent;
    public UISprite openBg;
    public UISprite normalBg;
    public UISprite arrow;
    public DragonUIInfo dragonInfo;
    public MarchTroopsUIInfo marchInfo;
    public UITable childContainer;
    public UIButton disband;
    /// <summary>
    /// Cleared on the first expansion; the first open and later opens add different padding to the
    /// measured height in OnClickHandler.
    /// </summary>
    private bool firstTime  =true;
	public bool isLock = true;

    #region leader star
    public GameObject leaderFlag;
	public UILabel leaderBenefit;
    #endregion

    private long march_id;
    private string state;

    private bool isOpen;//点击之后详细信息是否展开
    public System.Action OnOpenCallBackDelegate;

    #region Leader operations
    private void ShowLeaderFlag()
    {
        if(leaderFlag!=null)
            leaderFlag.gameObject.SetActive(true);
    }

    private void HideLeaderFlag()
    {
        if (leaderFlag != null)
            leaderFlag.gameObject.SetActive(false);
    }

    /// <summary>
    /// The flag is always hidden first, so a march that is no longer leader loses it. A leader with
    /// time left gets the flag and benefit text and loses the tip; a leader whose time ran out gets
    /// the tip back and loses the benefit text. For non-leaders the tip and benefit label are left
    /// as they are.
    /// </summary>
    public void CheckLeader()
    {
        this.HideLeaderFlag();

        if (SuperDefendPayload.Instance.IsLeader(march_id))
        {
            if (SuperDefendPayload.Instance.LeftTime > 0)
            {
                this.ShowLeaderFlag();
				if (null != leaderBenefit)
				{
					leaderBenefit.gameObject.SetActive(true);
					leaderBenefit.text = Utils.XLAT("march_mega_rally_leader_benefits_description");
				}
                tip.gameObject.SetActive(false);
            }
            else
            {
                if (null != leaderBenefit)
                {
                    leaderBenefit.gameObject.SetActive(false);
                }
                tip.gameObject.SetActive(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// The second argument is stored in state and picks the hint in GetHintByState; the slot item
    /// passes the fortress state string here.
    /// </summary>
    public void SetData(long march_id, string rally_id)
    {
        this.march_id = march_id;
        this.state = rally_id;
        MarchData mdata = DBManager.inst.DB_March.Get(march_id);

        // If the march is missing nothing changes; if only the owner is missing the troop count is
        // updated and the other fields keep their old values.
        if (mdata == null)
        {
            return;
        }

        this.troopsCount.text = mdata.troopsInfo.totalCount.ToString();
        UserData ud = DBManager.inst.DB_User.Get(mdata.ownerUid);
        if (ud == null)
        {
            return;
        }

        this.playerName.text = ud.userName;
        string portraitPath = UserData.GetPortraitIconPath(ud.portrait);
        CustomIconLoader.Instance.requestCustomIcon(this.playerIcon, portraitPath, ud.Icon);
		LordTitlePayload.Instance.ApplyUserAvator(this.playerIcon, ud.LordTitle);		
        RefreshUI();
        RefreshTroops();
        RefreshDragon();
        NGUITools.SetActive(this.disband.gameObject, false);
        childContainer.repositionNow = true;
        childContainer.Reposition();
        // This must follow RefreshUI, which reactivates the button; running after it lets the
        // ownership and title rules hide the button again.
        UpdateCallBackBtnState();
        this.CheckLeader();
    }

    /// <summary>
    /// Decides the action button in three steps: an outside march at a fortress owned by the
    /// player's alliance gets the send-back label; a march or fortress outside the player's
    /// alliance shows only the player's own recall; otherwise alliance titles decide. A disabled
    /// result hides the button rather than greying it.
    /// </summary>
    private void UpdateCallBackBtnState()
    {
        long playerTitle = 0;
        long marchTitle = 0;
        AllianceData ad = PlayerData.inst.allianceData;
        MarchData md = DBManager.inst.DB_March.Get(march_id);
        TileData selectedTile = PVPSystem.Instance.Map.SelectedTile;
        // The fortress is looked up from the currently selected map tile, so the row relies on the
        // selected tile being the fortress whose list is shown.
        AllianceFortressData afd = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(selectedTile.Location);
        if(afd == null || md == null)
        {
            return;
        }

        //fortress is mine and march is others
        if(ad != null && afd.OwnerAllianceID == ad.allianceId && md.ownerAllianceId != ad.allianceId)
        {
            btnsts.text = ScriptLocalization.Get("watchtower_march_send_back_reinforcements_button");
            return;
        }

        //marchis others
        if (ad == null || md.ownerAllianceId != ad.allianceId || afd.allianceId != ad.allianceId)
        {
            if (md.ownerUid == PlayerData.inst.uid)
            {
                btnsts.text = ScriptLocalization.Get("march_callback");
            }
            else
            {
                NGUITools.SetActive(this.speedUpBt.gameObject, false);
            }            
            return;
        }

        if (ad != null)
        {
            AllianceMemberData amd = ad.members.Get(PlayerData.inst.uid);
            if(amd != null)
            {
                playerTitle = amd.title;
            }
            AllianceMemberData marchMD = ad.members.Get(md.ownerUid);
            if(marchMD!=null)
            {
                marchTitle = marchMD.title;
            }
        }

        // Titles 5 and up can act on any member's march; title 4 only on marches of lower titles.
        // For example, a title 4 player with a title 3 owner is enabled, but with a title 4 owner
        // is disabled and the button is hidden.
        if(5 <= playerTitle)
        {
            speedUpBt.isEnabled = true;
        }
        else if (4 == playerTitle)
        {
            if (marchTitle < playerTitle)
            {
                speedUpBt.isEnabled = true;
            }
            else
            {
                speedUpBt.isEnabled = false;
            }
        }
        else
        {
            if (md.ownerUid == PlayerData.inst.uid)
            {
                speedUpBt.isEnabled = true;
            }
            else
            {
                speedUpBt.isEnabled = false;
            }
        }

        // The player's own march is always enabled, overriding the title checks above.
        if(md.ownerUid == PlayerData.inst.uid)
        {
            speedUpBt.isEnabled = true;
        }

        if (speedUpBt.isEnabled)
        {
            if (md.ownerUid == PlayerData.inst.uid)
            {
                btnsts.text = ScriptLocalization.Get("march_callback");
            }
            else
            {
                btnsts.text = ScriptLocalization.Get("watchtower_march_send_back_reinforcements_button");
            }
        }
        else
        {
            NGUITools.SetActive(speedUpBt.gameObject, false);
        }
    }

    private void RefreshUI()
    {
        NGUITools.SetActive(progressBar.gameObject, false);
        NGUITools.SetActive(tip.gameObject, true);
        NGUITools.SetActive(speedUpBt.gameObject, true);
        this.tip.text = GetHintByState();
    }

    /// <summary>
    /// The arrow only turns when the value actually changes: -90 degrees on Z when open, zero when
    /// closed.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            if(isOpen != value)
            {
                isOpen = value;

                if (isOpen)
                {
                    this.arrow.transform.localEulerAngles = new Vector3(0, 0, -90);
                }
                else
                {
                    this.arrow.transform.localEulerAngles = Vector3.zero;
                }
            }
        }
    }

    public void OnClickHandler()
    {
        // A march id of zero or below means no march was set, so clicks are ignored.
        if(march_id <= 0)
        {
            return;
        }
        IsOpen = !IsOpen;
        NGUITools.SetActive(this.OpenContent, IsOpen);
        // The background stays hidden while the content changes and is shown again only after it
        // has been resized.
        NGUITools.SetActive(normalBg.gameObject, false);
        MarchData mdata = DBManager.inst.DB_March.Get(march_id);

        NGUITools.SetActive(disband.transform.parent.gameObject, false);

        // Measuring waits 0.01 seconds instead of running at once, after the detail section has
        // been toggled.
        Utils.ExecuteInSecs(0.01f, delegate
        {
            if (!IsOpen)
            {
                // A collapsed row always returns to a fixed height of 255.
                this.normalBg.height = 255;
            }
            else
            {
                // For example, with the disband group hidden and content bounds 400 high, the
                // first opening sets the height to 400 and later openings to 480.
                Bounds bb = NGUIMath.CalculateRelativeWidgetBounds(transform, false);
                if (disband.transform.parent.gameObject.activeSelf)
                {
                    if (firstTime)
                    {
                        firstTime = false;
                        this.normalBg.height = (int)bb.size.y + 150;
                    }
                    else
                    {
                        this.normalBg.height = (int)bb.size.y + 30;
                    }
                }
                else
                {
                    if (firstTime)
                    {
                        firstTime = false;
                        this.normalBg.height = (int)bb.size.y;
                    }
                    else
                    {
                        this.normalBg.height = (int)bb.size.y + 80;
                    }
                }
            }
            NGUITools.SetActive(normalBg.gameObject, true);
            normalBg.ResizeCollider();
            // The collider and table reposition come before the callback, so the container
            // repositions its table using this row's new height.
            NGUITools.AddWidgetCollider(this.transform.parent.gameObject);
            childContainer.Reposition();
            if (OnOpenCallBackDelegate != null)
            {
                OnOpenCallBackDelegate();
            }
        });
    }

    private void RefreshTroops()
    {
        marchInfo.SetData(march_id);
    }

    private void RefreshDragon()
    {
        MarchData mdata = DBManager.inst.DB_March.Get(march_id);
        string normalType = "attack";
        bool hidden = false;

        NGUITools.SetActive(dragonIcon.gameObject, mdata.HasRealDragon());
        NGUITools.SetActive(dragonPhantomIcon.gameObject, mdata.HasPhantomDragon());

        NGUITools.SetActive(dragonInfo.gameObject, hidden);
        NGUITools.SetActive(noDragon, !mdata.withDragon);
       	if(hidden)
       	{
            dragonInfo.SetDragon(mdata.dragonId, normalType, (int)mdata.dragon.tendency, mdata.dragon.level, mdata.dragon.phantomEndTime);
       	}
    }

    /// <summary>
    /// The owner recalls their own march; anyone else sends the owner's troops home from the
    /// fortress on the selected tile. If the march is the current defense leader with time left, a
    /// confirmation naming the owner comes first.
    /// </summary>
    public void RecallMarch()
    {
        MarchData mdata = DBManager.inst.DB_March.Get(march_id);
        if (mdata.ownerUid == PlayerData.inst.uid)
        {
            GameEngine.Instance.marchSystem.Recall(march_id);
        }
        else
        {
            TileData selectedTile = PVPSystem.Instance.Map.SelectedTile;
            AllianceFortressData afd = DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(selectedTile.Location);
            if(SuperDefendPayload.Instance.LeftTime > 0 && SuperDefendPayload.Instance.IsLeader(march_id))
            {
                var param = new MessageBoxWith2Buttons.Parameter();
                param.title = Utils.XLAT("watchtower_march_send_back_reinforcements_button");
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("0", mdata.ownerUserName);
                string ct = I2.Loc.ScriptLocalization.GetWithPara("march_mega_defense_return_warning_description", para);
                param.content = ct;
                param.yes = Utils.XLAT("id_uppercase_confirm");
                param.no = Utils.XLAT("id_uppercase_cancel");
                param.yesCallback = () =>
                {
                    // The lambda captures afd and mdata when the popup opens, so confirming later
                    // uses those same objects.
                    GameEngine.Instance.marchSystem.SendFortressTroopHome(afd.fortressId, 0, mdata.ownerUid);
                };
                UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
            }
            else
            {
                GameEngine.Instance.marchSystem.SendFortressTroopHome(afd.fortressId, 0, mdata.ownerUid);
            }            
        }
       
    }

    /// <summary>
    /// Called every second through the slot item; it re-applies visibility, the state hint, the
    /// button rules and the leader flag.
    /// </summary>
    public void Refresh()
    {
        RefreshUI();
        UpdateCallBackBtnState();
        this.CheckLeader();
    }

    public void Speeduphandler()
    {
        var data = new MarchSpeedUpPopup.Parameter();
        data.marchData = DBManager.inst.DB_March.Get(march_id);
        UIManager.inst.OpenPopup("MarchSpeedUpPopup", data);
    }

    /// <summary>
    /// Dropping the callback stops a row from calling back into its container once the list is
    /// cleared.
    /// </summary>
    public void Clear()
    {
        this.OnOpenCallBackDelegate = null;
    }

    /// <summary>
    /// Only the building and defending states map to a hint key here.
    /// </summary>
    private string GetHintByState()
    {
        string hint = string.Empty;
        string box = string.Empty;
        switch (state)
        {
            case "building":
                box = "alliance_fort_player_status_constructing";
                break;
            case "defending":
                box = "alliance_fort_player_status_defending";
                break;
        }
        hint = ScriptLocalization.Get(box);
        return hint;
    }
}
