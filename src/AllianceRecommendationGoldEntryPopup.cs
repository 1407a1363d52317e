/*
 * Offers one recommended alliance with a gold reward for joining. OnCreate reads the reward amount
 * from the "join_alliance_reward_gold" game config, and OnShow fills the labels from the
 * AllianceSearchItemData in its Parameter. Joining first requests the alliance's detail info, then
 * sends the join through AllianceManager and closes the popup; the success toast comes later from
 * the join callback.
 */
using UnityEngine;
using UI;
using DB;
using System.Collections;

public class AllianceRecommendationGoldEntryPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public AllianceSearchItemData allianceSearchItemData;
    }

    private AllianceSearchItemData allianceData;
    /// <summary>
    /// Kept as the config's string value; when the config entry is missing it stays null and the
    /// gold labels read "+" alone.
    /// </summary>
    private string entryGold;
    public UILabel m_TagAndName;
    public UILabel m_Language;
    public AllianceSymbol m_AllianceSymbol;
    private UILabel[] goldCountGroup;
    public UILabel m_GoldCount1;
    public UILabel m_GoldCount2;
    public UILabel m_Ad;

    public override void OnCreate(UIControler.UIParameter orgParam)
    {
        base.OnCreate(orgParam);
        GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("join_alliance_reward_gold");
        if (data != null)
            entryGold = data.ValueString;
        // Both reward labels are grouped so OnShow can set them in one loop.
        goldCountGroup = new UILabel[2];
        goldCountGroup[0] = m_GoldCount1;
        goldCountGroup[1] = m_GoldCount2;

    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Without a parameter there is no alliance to show, so the popup hides itself.
        if (param == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        allianceData = param.allianceSearchItemData;
        var langPara = new System.Collections.Generic.Dictionary<string, string>();
        // The localized strings take their single value under the key "0".
        langPara.Add("0", Language.Instance.GetLanguageName(allianceData.language));
        m_Language.text = I2.Loc.ScriptLocalization.GetWithPara("id_language_lang", langPara, true);
        m_TagAndName.text = string.Format("[{0}]{1}", allianceData.tag,allianceData.name);
        m_AllianceSymbol.SetSymbols(allianceData.symbolCode);
        foreach (var label in goldCountGroup)
        {
            label.text = string.Format("+{0}", entryGold);
        }
        langPara.Clear();
        langPara.Add("0", entryGold);
        m_Ad.text = I2.Loc.ScriptLocalization.GetWithPara("alliance_system_invite_popup_one_liner", langPara, true);
    }

    public void OnJoinPressed()
    {
         
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data["alliance_id"] = allianceData.allianceID;
        // The join is sent after this reply whatever its result, and the popup closes right after
        // sending rather than waiting for the join outcome.
        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(data, (ret, _) =>
        {
            SendJoinRequest();
                    UIManager.inst.ClosePopup(ID, null);
                    
        }, true);
    }

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

    private void SendJoinRequest()
    {
        AllianceManager.Instance.JoinAlliance(allianceData.allianceID, (result, data) =>
            {
                if (result)
                {
                    
                    // The toast names the alliance in PlayerData.inst.allianceId, read after the
                    // join has succeeded.
                    var alliance = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
                    var p = new System.Collections.Generic.Dictionary<string, string>();
                    p["Alliance_Name"] = alliance.allianceName;
                    var toastData = ConfigManager.inst.DB_Toast.GetData("toast_alliance_join");
                    ToastArgs args = new ToastArgs(toastData, p);
                    ToastManager.Instance.AddToast("BASIC_TOAST", args);
                }
            });
    }
}
