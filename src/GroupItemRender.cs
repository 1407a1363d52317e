/*
 * One alliance row in an alliance-war group list, showing kingdom, alliance name and symbol,
 * score, ore and, once the group is complete, the rank. FeedData stores the group, wires the enter
 * and back buttons and redraws; the owner reacts through three public Action callbacks for row
 * selection, entering and returning. Selecting a row through Select shows either the return-home
 * or the enter button depending on whether the group is in the player's home world.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class GroupItemRender : MonoBehaviour {
    public UILabel kingdomName;
    public UILabel allianceName;
    public UILabel score;

    public GameObject selected;
    public GameObject selfSymbol;

    public AllianceSymbol allianceSymbol;

    public UITexture rankNum;

    public UIButton backBtn;
    public UIButton enterBtn;

    public UILabel backLabel;
    public UILabel enterLabel;

    public UISprite color;

    public UILabel rankText;

    public UILabel currentPos;

    public UILabel mineCount;

    private const string ENTER_LOC = "id_goto_foreign_country";
    private const string BACK_LOC = "id_uppercase_return_home";
    private const string SCORE_PRE = "alliance_warfare_match_ranking_status";
    private const string MINE_PRE = "alliance_war_mine_name";
    private const string CURRENT_POS = "alliance_warfare_troops_location_now";

    private const string ICON_NO_PATH = "Texture/LeaderboardIcons/icon_no";
    private const int MAX_ICON_LEVEL = 3;

    private AllianceGroupData groupData;
    private int rank;
    private bool isCompleteState;

    public Action<GroupItemRender> onSelectedHandler;
    public Action<GroupItemRender> onEnterBtnClicked;
    public Action<GroupItemRender> onBackBtnClicked;

    public AllianceGroupData GroupData
    {
        get { return groupData; }
    }

    public void FeedData(AllianceGroupData data)
    {
        // A null group is still stored, so GroupData returns null, but no button listeners are
        // added and nothing is redrawn.
        groupData = data;
        if (groupData == null)
            return;
        InitDelegate();
        UpdateUI();
    }

    /// <summary>
    /// Rank and state are stored before the one-argument overload runs, since UpdateUI reads them.
    /// </summary>
    public void FeedData(AllianceGroupData data, int rank,bool isCompleteState)
    {
        this.rank = rank;
        this.isCompleteState = isCompleteState;
        FeedData(data);
    }

    /// <summary>
    /// The buttons forward to the handlers below, which do nothing when no callback is set.
    /// </summary>
    void InitDelegate()
    {
       EventDelegate.Add(enterBtn.onClick, ()=>{
            OnEnterBtnPressedHandler();
        });
        EventDelegate.Add(backBtn.onClick, ()=>{
            OnBackBtnPressedHandler();
        });
    }

    void UpdateUI()
    {
        allianceName.text = string.Format("[{0}]{1}",groupData.acronym,groupData.name);
        Dictionary<string, string> param = new Dictionary<string, string>();
        double scoreContent = 0;
        // The displayed score is the group's score times the configured per-ore factor, rounded to
        // a whole number: 12 times 2.5 gives 30. Without that config entry the factor stays 0 and
        // the score shows 0.
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("alliance_warfare_score_per_ore");
        if(info != null){
            scoreContent = info.Value;
        }
        param.Add("0", Math.Round( groupData.score * scoreContent,0).ToString());
        var scoreDesc = ScriptLocalization.GetWithPara(SCORE_PRE, param, true);
        score.text = scoreDesc;
        param.Clear();
        param.Add("0", groupData.ore.ToString());
        mineCount.text = ScriptLocalization.GetWithPara(MINE_PRE, param, true);
        allianceSymbol.SetSymbols(groupData.symbol_code);
        if(IsSelfAlliance()){
            selfSymbol.SetActive(true);
        }else{
            selfSymbol.SetActive(false);
        }
        kingdomName.text = string.Format("{0} #{1}",Utils.XLAT("id_kingdom"),groupData.world_id.ToString());
        // The current-position tag and color strip appear only for the kingdom the player is in
        // now.
        if(PlayerData.inst.userData.current_world_id == groupData.world_id){
            currentPos.gameObject.SetActive(true);
            currentPos.text = string.Format("({0})",Utils.XLAT(CURRENT_POS));
            color.gameObject.SetActive(true);
        }else{
            currentPos.gameObject.SetActive(false);
            color.gameObject.SetActive(false);
        }
        // Ranks are shown only in the complete state; ranks up to 3 use an icon whose path ends in
        // the rank, e.g. rank 2 loads icon_no2, while larger ranks use plain text.
        if(isCompleteState){
            if(rank <= 3){
                rankText.gameObject.SetActive(false);
                rankNum.gameObject.SetActive(true);
                BuilderFactory.Instance.HandyBuild(rankNum, ICON_NO_PATH+rank.ToString(),null);
            }else{
                rankNum.gameObject.SetActive(false);
                rankText.gameObject.SetActive(true);
                rankText.text = rank.ToString();
            }
        }else{
            rankNum.gameObject.SetActive(false);
            rankText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Compares with the player's allianceId field.
    /// </summary>
    bool IsSelfAlliance()
    {
        bool ret = false;
        if(groupData.alliance_id == PlayerData.inst.userData.allianceId){
            ret = true;
        }
        return ret;
    }
    /// <summary>
    /// Write-only; deselecting hides both travel buttons.
    /// </summary>
    public bool Select
    {
        set
        {
            NGUITools.SetActive(selected, value);
            if (value)
            {
                UpdateButtonState();
            }else{
                backBtn.gameObject.SetActive(false);
                enterBtn.gameObject.SetActive(false);
            }
        }
    }

    void UpdateButtonState()
    {
        // The group's world is compared with the player's home world here, not the current one:
        // home groups get the return button, others the enter button.
        if(groupData.world_id == PlayerData.inst.userData.world_id ){
            backBtn.gameObject.SetActive(true);
            backLabel.text = Utils.XLAT(BACK_LOC);
            enterBtn.gameObject.SetActive(false);
        }else{
            backBtn.gameObject.SetActive(false);
            enterBtn.gameObject.SetActive(true);
            enterLabel.text = Utils.XLAT(ENTER_LOC);
            UpdateEnterBtnState();
        }
    }
    void UpdateEnterBtnState()
    {
        // Entering is disabled when the player is already in that group's kingdom.
        if(groupData.world_id == PlayerData.inst.userData.current_world_id ){
            enterBtn.isEnabled = false;
        }else{
            enterBtn.isEnabled = true;
        }
    }

    /// <summary>
    /// Passes this row to the owner's selection callback, if one is set.
    /// </summary>
    public void OnClick()
    {
        if (onSelectedHandler != null)
        {
            onSelectedHandler(this);
        }
    }

    void OnEnterBtnPressedHandler()
    {
        if(onEnterBtnClicked != null){
            onEnterBtnClicked(this);
        }
    }
    void OnBackBtnPressedHandler()
    {
        if(onBackBtnClicked != null){
            onBackBtnClicked(this);
        }
    }
}
