/*
 * Search result row. SetData stores the record and fills the labels. Clicking requests this
 * alliance's detail info; on success, it opens the join-and-apply dialog with the alliance read
 * from DB_Alliance by the same id.
 */
using System.Collections;
using UI;
using UnityEngine;

public class AllianceSearchItemRenderer : MonoBehaviour
{
	public AllianceSymbol m_AllianceSymbol;
	public UILabel m_AllianceName;
    public UILabel m_LeaderName;
	public UILabel m_AllianceMembers;
	public UILabel m_AlliancePower;
	public UILabel m_AllianceLanguage;
    public GameObject m_ApplyTip;

	private AllianceSearchItemData m_ItemData;

	public void SetData(AllianceSearchItemData itemData)
	{
		m_ItemData = itemData;
		UpdateUI ();
	}

    public void OnItemClick()
    {
        var hashtable = new Hashtable();
        hashtable["alliance_id"] = m_ItemData.allianceID;
        MessageHub.inst.GetPortByAction("Alliance:getAllianceDetailInfo").SendRequest(hashtable, (bool ret, object data) =>
        {
            if (ret)
            {
                var parameter = new AllianceJoinAndApplyDialog.Parameter();
                parameter.allianceData = DB.DBManager.inst.DB_Alliance.Get(m_ItemData.allianceID);
                UIManager.inst.OpenDlg("Alliance/AllianceJoinAndApplyDialog", parameter, true, true, true);
            }
        });

    }
    
	public void UpdateUI()
	{
		m_AllianceSymbol.SetSymbols (m_ItemData.symbolCode);
		// The name is shown as "[tag]name", so tag ABC with name Wolves shows "[ABC]Wolves";
		// members appear as "count/limit", for example "12/50".
		m_AllianceName.text = string.Format("[{0}]{1}", m_ItemData.tag, m_ItemData.name);
		m_AlliancePower.text = Utils.FormatThousands(m_ItemData.power.ToString());
		m_AllianceMembers.text = m_ItemData.memberCount.ToString() + "/" + m_ItemData.memberLimit.ToString();
		m_AllianceLanguage.text = Language.Instance.GetLanguageName (m_ItemData.language);
        m_LeaderName.text = m_ItemData.creatorName;
        var isapplied = DB.DBManager.inst.DB_AllianceInviteApply.IsApplied(m_ItemData.allianceID);
        // The apply tip appears only when the alliance is private and the player has already
        // applied to it.
        m_ApplyTip.SetActive(m_ItemData.isPrivate && isapplied);
	}

	public bool IsApplied
	{
		// Reads the tip's active state, so the value reflects the last UpdateUI.
		get { return m_ApplyTip.gameObject.activeSelf; }
	}

	public string AllianceName
	{
		get { return m_ItemData.name; }
	}

	public string AllianceLanguage
	{
		get { return m_ItemData.language; }
	}
}
