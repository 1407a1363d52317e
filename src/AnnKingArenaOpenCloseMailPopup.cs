/*
 * Shows a system mail for the anniversary tournament, the anniversary start and end, or a world
 * boss start. It loads a header image, sets the body text, and gives the one action button a label
 * and a click handler chosen by mail type. The anniversary start buttons work only inside the
 * tournament time window. The world boss handler reads map coordinates from the mail body and
 * sends the player to them on the world map.
 */
using UnityEngine;
using System.Collections;
using UI;
using System;
using Anniversary;

public class AnnKingArenaOpenCloseMailPopup : BaseReportPopup {
    #region constants
    const string HEAD_PATH = "Texture/GUI_Textures/mail_report_winner";
    const string BOSS_BANNER_PATH = "Texture/AllianceBoss/world_boss";
    #endregion

    #region public members
    public UITable contentTable;
    public UILabel actionBtnLabel;
    public UILabel messageLabel;
    public UIButton actionButton;
    #endregion

    #region properties
    #endregion

    #region methods    
    void UpdateUI()
    {
        LoadHeader();
        UpdateMessage();
        UpdateButtonDisplay();
        RegistEventHandler();
        RepositionContentTable();
    }

    private void LoadHeader() {
        string path = HEAD_PATH;
        // World boss mail uses its own banner; every other mail type uses the shared header
        // texture.
        if (maildata.type == MailType.MAIL_TYPE_WORLD_BOSS_START) {
            path = BOSS_BANNER_PATH;
        }

        BuilderFactory.Instance.HandyBuild(headerTexture,path);
    }

    private void UpdateMessage() {
        messageLabel.text = maildata.GetBodyString();
    }

    private void UpdateButtonDisplay() {
        // Mail types not listed here keep the button's existing label. Only the two start types
        // change the enabled state; the others keep whatever state the button already had.
        switch (maildata.type) {
            case MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_KINGS_START:
                actionBtnLabel.text = Utils.XLAT("event_1_year_celebration_1_year_tournament_name");
                UpdateButtonState();
                break;
            case MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_START:
                actionBtnLabel.text = Utils.XLAT("id_view_details");
                UpdateButtonState();
                break;
            case MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_END:
                actionBtnLabel.text = Utils.XLAT("event_1_year_tournament_hall_of_champions_name");
                break;
            case MailType.MAIL_TYPE_WORLD_BOSS_START:
                actionBtnLabel.text = Utils.XLAT("pve_monster_uppercase_attack");
                break;
        }
    }

    private void UpdateButtonState() {
        // The window is closed at the start and open at the end. For example, a server time equal
        // to TournamentShowTime enables the button, and one equal to EndTime disables it.
        if (NetServerTime.inst.ServerTimestamp >= AnniversaryIapPayload.Instance.TournamentShowTime && NetServerTime.inst.ServerTimestamp < AnniversaryIapPayload.Instance.EndTime) {
            actionButton.isEnabled = true;
        } else {
            actionButton.isEnabled = false;
        }
    }
    
    private void RepositionContentTable() {
        contentTable.repositionNow = true;
    }

    private void OnKingArenaBtnClicked() {
        CloseCurrentPopup();
        UIManager.inst.OpenDlg("Anniversary/AnniversaryMainDlg", new AnniversaryMainDlg.Parameter() { catalogType = AnniversaryCatalog.CatalogType.TOURNAMENT });
    }

    private void OnFinalKingBtnClicked() {
        CloseCurrentPopup();
        UIManager.inst.OpenDlg("Anniversary/AnniversaryOverDlg", null);
    }

    private void OnGotoViewBoss() {
        CloseCurrentPopup();
        // The popup is closed first, so a message without usable coordinates just closes it.
        if (systemMessage != null && systemMessage.HtBody != null && systemMessage.HtBody.ContainsKey("data") && systemMessage.HtBody["data"] != null) {
            // Both coordinates start at -1 so a missing key fails the check below. Int64.TryParse
            // writes 0 when it cannot parse, so only a missing or null value keeps -1.
            long x = -1, y = -1;
            Hashtable data = systemMessage.HtBody["data"] as Hashtable;
            if (data != null && data.ContainsKey ("x") && data ["x"] != null) {
                string x_st = data ["x"].ToString ();
                Int64.TryParse (x_st, out x);
            }
            if (data != null && data.ContainsKey ("y") && data ["y"] != null) {
                string y_st = data ["y"].ToString ();
                Int64.TryParse (y_st, out y);
            }
            if (x > -1 && y > -1) {
                
                // The target always uses the player's own world id, so the check decides whether
                // that world can be reached from where the player is now.
                if (MapUtils.CanGotoTarget(PlayerData.inst.userData.world_id))
                {
                    // The pending request is stored before the world map loads, and the map is
                    // loaded only when the game is not already in PVP mode.
                    PVPMap.PendingGotoRequest = new Coordinate(PlayerData.inst.userData.world_id, x, y);
                	if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode) {
                		CitadelSystem.inst.OnLoadWorldMap();
                	}
                    UIManager.inst.CloseDlg();
                }
                else
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_kingdom_target_different_kingdom"));
                    return;
                }
            }
        }
    }

    private void OnCheckDetailBtnClicked() {
        CloseCurrentPopup();
        UIManager.inst.OpenDlg("Anniversary/AnniversaryMainDlg", new AnniversaryMainDlg.Parameter() { catalogType = AnniversaryCatalog.CatalogType.IAP_PACKAGE });
    }

    private void CloseCurrentPopup() {
        UIManager.inst.ClosePopup(ID);
    }

    private void RegistEventHandler() {
        // The delegates are cleared first so reopening the popup does not stack handlers from an
        // earlier mail type.
        actionButton.onClick.Clear();
        switch (maildata.type) {
            case MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_KINGS_START:
                EventDelegate.Add(actionButton.onClick, OnKingArenaBtnClicked);
                break;
            case MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_START:
                EventDelegate.Add(actionButton.onClick, OnCheckDetailBtnClicked);
                break;
            case MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_END:
                EventDelegate.Add(actionButton.onClick, OnFinalKingBtnClicked);
                break;
            case MailType.MAIL_TYPE_WORLD_BOSS_START:
                EventDelegate.Add(actionButton.onClick, OnGotoViewBoss);
                break;
        }
    }
    #region BaseReportPopup implementations
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
		// systemMessage stays null when the parameter is not a BaseReportPopup.Parameter or its
		// mail is not a SystemMessage; the boss button then only closes the popup.
		BaseReportPopup.Parameter p = orgParam as BaseReportPopup.Parameter;
        if (p != null) {
			systemMessage = p.mail as SystemMessage;
        }
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        CancelInvoke();
    }
    #endregion

    #endregion

    #region private members
    private SystemMessage systemMessage;
    #endregion
}
