/*
 * Lists the members of another alliance grouped by rank. On each opening it takes the alliance
 * from its Parameter, requests the member info from the server, and on the response builds one
 * rank header per title from the header prefab inside the table. Later shows, which bring no
 * Parameter, reuse those headers. A king appointment closes the dialog.
 */
using UnityEngine;
using DB;
using UI;
using System.Collections.Generic;

public class AllianceOtherMemberDialog : Dialog
{
	public UIViewport m_Viewport;
	public UIScrollView m_ScrollView;
	public UITable m_Table;
	public GameObject m_HeaderPrefab;

	private AllianceData m_AllianceData;
	private List<IAllianceRankHeader> m_HeaderList = new List<IAllianceRankHeader>();
	private bool m_Nominate;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

		// Only the opening's show, which brings the Parameter, loads; the request callback ignores
		// its result and builds the page.
		Parameter param = orgParam as Parameter;
		if (param != null)
		{
			m_AllianceData = param.allianceData;
			m_Nominate = param.nominate;

			System.Collections.Hashtable data = new System.Collections.Hashtable();
			data["alliance_id"] = m_AllianceData.allianceId;
			MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(data, (_, __) =>
				{
					InitializePage();
				}, true);
		}

        MessageHub.inst.GetPortByAction("wonder:appointKing").AddEvent(OnKingAppointed);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        MessageHub.inst.GetPortByAction("wonder:appointKing").RemoveEvent(OnKingAppointed);
    }

    void OnKingAppointed(object param)
    {
        UIManager.inst.CloseDlg();
    }

	void ClearData()
	{
		foreach (var header in m_HeaderList)
		{
			header.gameObject.transform.parent = null;
			Destroy(header.gameObject);
		}

		m_HeaderList.Clear();
	}

	void InitializePage()
	{
		// Earlier headers are destroyed first so a rebuild does not duplicate them.
		ClearData();

		m_Viewport.sourceCamera = UIManager.inst.ui2DCamera;
		m_Viewport.gameObject.SetActive(true);

		// Headers go in title order 6, 4, 3, 2, 1, and only the first starts expanded.
		AddRankHeader(m_AllianceData, 6, true);
		AddRankHeader(m_AllianceData, 4, false);
		AddRankHeader(m_AllianceData, 3, false);
		AddRankHeader(m_AllianceData, 2, false);
		AddRankHeader(m_AllianceData, 1, false);

		m_Table.Reposition();
		m_ScrollView.ResetPosition();
	}

	void AddRankHeader(AllianceData allianceData, int title, bool expand)
	{
		GameObject go = Utils.DuplicateGOB(m_HeaderPrefab, m_Table.transform);
		go.SetActive(true);
		var header = go.GetComponent(typeof(IAllianceRankHeader)) as IAllianceRankHeader; 
		header.SetNominate(m_Nominate);
		header.SetData(allianceData, title, expand, OnHeaderClicked);
		m_HeaderList.Add(header);
	}

	void OnHeaderClicked()
	{
		// Expanding or collapsing a header changes its height, so the table is laid out again.
		m_Table.Reposition();
	}

	new public class Parameter : Dialog.DialogParameter
	{
		public AllianceData allianceData;
		public bool nominate;
	}
}
