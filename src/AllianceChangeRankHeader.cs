/*
 * Rank title editor with five rows, bound to title values 6, 4, 3, 2 and 1 in row order.
 * OnChangeRank sends, for each row, the entered name or, when the row is blank, the alliance's
 * existing title name, each passed through IllegalWordsUtils.Filter. Success rebuilds the rows and
 * shows a toast, and Update enables the change button only while every row is valid.
 */
using UnityEngine;
using DB;
using UI;

public class AllianceChangeRankHeader : AllianceCustomizeHeader
{
	public AllianceChangeRankItemRenderer[] m_Items;
	public UIButton m_ChangeButton;

	protected override void UpdateUI()
	{
		base.UpdateUI ();
		// Row order determines which title each input edits, and OnChangeRank reads the rows back
		// in the same order.
		m_Items [0].SetData(this.allianceData, 6);
		m_Items [1].SetData(this.allianceData, 4);
		m_Items [2].SetData(this.allianceData, 3);
		m_Items [3].SetData(this.allianceData, 2);
		m_Items [4].SetData(this.allianceData, 1);
	}

	public void OnChangeRank()
	{
		var r5 = string.IsNullOrEmpty (m_Items [0].Name) ? allianceData.GetTitleName (6) : m_Items [0].Name;
		var r4 = string.IsNullOrEmpty (m_Items [1].Name) ? allianceData.GetTitleName (4) : m_Items [1].Name;
		var r3 = string.IsNullOrEmpty (m_Items [2].Name) ? allianceData.GetTitleName (3) : m_Items [2].Name;
		var r2 = string.IsNullOrEmpty (m_Items [3].Name) ? allianceData.GetTitleName (2) : m_Items [3].Name;
		var r1 = string.IsNullOrEmpty (m_Items [4].Name) ? allianceData.GetTitleName (1) : m_Items [4].Name;
        AllianceManager.Instance.ChangeRosterNames(IllegalWordsUtils.Filter(r5), IllegalWordsUtils.Filter(r4), IllegalWordsUtils.Filter(r3), IllegalWordsUtils.Filter(r2), IllegalWordsUtils.Filter(r1), SetupAllianceCallback);
	}

	private void SetupAllianceCallback(bool ret, object data)
	{
		if (ret) {
			UpdateUI();
			UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_rank_titles_changed"));
		}
	}

	/// <summary>
	/// A blank row counts as valid, so the button is enabled even when no row has been edited.
	/// </summary>
	private bool IsOkay
	{
		get
		{
			bool result = true;
			for (int i = 0; i < m_Items.Length; ++i)
			{
				result &= m_Items[i].isOkay;
			}
			return result;
		}
	}

	private void Update()
	{
		m_ChangeButton.isEnabled = IsOkay;
	}
}
