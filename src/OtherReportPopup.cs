/*
 * Shows a plain text report built from a mail's body, with a header chosen by mail type. For three
 * mail types it also shows a button that closes the popup and opens a related screen. Init picks
 * the header and the button's label and visibility, and OnBottomButtonClicked switches on the same
 * types to decide where the button leads. For alliance notices, the button appears only when the
 * mail's title key is one of four alliance warfare keys.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Other report popup.
/// </summary>
public class OtherReportPopup : BaseReportPopup
{
    public UILabel contentLabel;
    public UILabel bottomButtonLabel;
    public UIButton bottomButton;

    private List<GameObject> resourcesList = new List<GameObject>();

    private WarMessage message;
    /// <summary>
    /// Header textures by mail type; types not listed use the gather report header that Init starts
    /// with.
    /// </summary>
    private Dictionary<MailType, String> texturePath = new Dictionary<MailType, String>() 
    { 
        { MailType.MAIL_TYPE_PVP_BE_SCOUTED_REPORT, "Texture/GUI_Textures/mail_report_scoute" }
    };

    public OtherReportPopup()
    {

    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    private void Init()
    {
        string bgPath = "Texture/GUI_Textures/gather_report_header";
        if (this.texturePath.ContainsKey(this.maildata.type))
        {
            bgPath = this.texturePath[this.maildata.type];
        }
        BuilderFactory.Instance.HandyBuild(headerTexture, bgPath, null, false, false, string.Empty);
        contentLabel.text = maildata.GetBodyString();

        // The button is hidden first, so mail types without a case below show no button.
        bottomButton.gameObject.SetActive(false);
        switch (maildata.type)
        {
            case MailType.MAIL_TYPE_ALLIANCE_AC_NOTICE:
                bottomButtonLabel.text = Utils.XLAT("event_center_name");
                bottomButton.gameObject.SetActive(IsAllianceWarSpecialMail);
                break;
            
            case MailType.MAIL_TYPE_VALHALLA_ALLIANCE_CELEBRATION:
                bottomButtonLabel.text = Utils.XLAT("alliance_celebration_title");
                bottomButton.gameObject.SetActive(true);
                break;

            case MailType.MAIL_TYPE_DRAGON_PHANTOM_EXPIRED:
                bottomButtonLabel.text = Utils.XLAT("dragon_summon_shadow_name");
                bottomButton.gameObject.SetActive(true);
                break;

            default:
                break;
        }
    }

    public void OnBottomButtonClicked()
    {
        switch (maildata.type)
        {
            case MailType.MAIL_TYPE_ALLIANCE_AC_NOTICE:
                // Closes all popups first. If allianceWar is empty, the activity screen opens; if
                // the player has no alliance, a toast is shown; otherwise the current activity
                // info is fetched, and the war dialog opens only if that request succeeds.
                UIManager.inst.CloseAllPopup();
                if (ActivityManager.Intance.allianceWar.IsEmpty())
                {
                    UIManager.inst.publicHUD.OnActivityBtPressed();
                }
                else if(PlayerData.inst.allianceData == null)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_no_alliance"));
                }
				else 
				{
					MessageHub.inst.GetPortByAction("AC:getActivityInfo").SendRequest (null, 
					(bool ret, object data) => {
						if (ret)
						{
							// The reply is decoded into the shared allianceWar data before that
							// data is handed to the dialog.
							ActivityManager.Intance.allianceWar.Decode(data as Hashtable);
							AllianceWarMainDlg.Parameter parameter = new AllianceWarMainDlg.Parameter();
							parameter.allianceWarData = ActivityManager.Intance.allianceWar;
							UIManager.inst.OpenDlg("Alliance/AllianceWarDlg", parameter, true, true, true);
						}
					});
				}
                break;

            case MailType.MAIL_TYPE_VALHALLA_ALLIANCE_CELEBRATION:
                UIManager.inst.ClosePopup(this.ID);
                ValhallaPayload.Instance.OpenValhallaFunction("Valhalla/ValhallaAllianceCelebrationDlg", null);
                break;

            case MailType.MAIL_TYPE_DRAGON_PHANTOM_EXPIRED:
                OperationTrace.TraceClick(ClickArea.SummonDragonPhantom_Mail);
                UIManager.inst.ClosePopup(this.ID);
                UIManager.inst.OpenDlg("Dragon/DragonPhantomListDlg", null, true, true, true);
                break;

            default:
                break;
        }

    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(this.ID);
    }
    

    /// <summary>
    /// Raises the show event.
    /// </summary>
    /// <param name="orgParam">Org parameter.</param>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Init();
    }
    /// <summary>
    /// True only for the four alliance warfare title keys; a missing title, a missing key or a null
    /// value yields an empty key and false.
    /// </summary>
    private bool IsAllianceWarSpecialMail
    {
        get{
            string key = string.Empty;
            if (this.maildata.HtTitle != null
                && this.maildata.HtTitle.ContainsKey("key")
                && this.maildata.HtTitle["key"] != null)
            {
                key = this.maildata.HtTitle["key"].ToString();
            }
            if (key == "mail_title_alliance_warfare_registered" ||
                key == "mail_title_alliance_warfare_begun" ||
                key == "mail_title_alliance_warfare_opponents" ||
                key == "mail_title_alliance_warfare_finished"
                )
            {
                return true;
            }
            return false;
        }        
    }
}
